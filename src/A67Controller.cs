/*
 * Runs a grid puzzle: a snake of cells is drawn on the shared numeric grid, and the answer is the
 * head cell's value minus the tail cell's value. Start loads either the fixed tutorial statement
 * or a random snake. FixedUpdate keeps the head and tail stickers on their cells. HelpAction
 * chooses between tutorial help, stepped statement help and moving on, and submit checks the typed
 * number. Most animation coroutines share the _corroutineRunning counter, and the five-second idle
 * pulse of the stickers fires only while that counter is zero.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Core.Contents;
using Contents.Widgets.NumericGrid;
using Utils;

public class A67Controller : Applet
{
	[SerializeField]
	private bool _forceTutorialAsFirstStatement = true;
	[SerializeField]
	private Vector2 _minMaxLength = Vector2.zero;
	[SerializeField]
	private TutorialStatement _tutorialStatement;

	[SerializeField]
	private Color _snakeColor;
	[SerializeField]
	private Color _snakeHighlightColor;
	[SerializeField]
	private SnakeCreationAlgorythm _snakeCreation;
	[SerializeField]
	private Image _helpCounterImage;
	[SerializeField]
	private TextMeshProUGUI _helpCounterText;

	/// <summary>
	/// Cell values of the tail and head ends, one above their grid index (index = value - 1); -1
	/// means no snake yet, which FixedUpdate checks before touching the grid.
	/// </summary>
	[SerializeField]
	private int _snakeTail = -1;
	[SerializeField]
	private int _snakeHead = -1;
	/// <summary>
	/// Number of animation coroutines in flight; each raises it on entry and lowers it at its end,
	/// and CellBlinkingOnDelay pulses the stickers only while it is zero or below.
	/// </summary>
	[SerializeField]
	private int _corroutineRunning = 0;

	[SerializeField]
	private SnakeSticker _tailSticker;
	[SerializeField]
	private SnakeSticker _headSticker;

	[SerializeField]
	private GameObject _targetBoxPosition;
	[SerializeField]
	private GameObject _originBoxPosition;

	[SerializeField]
	private Image _inputFieldImage;

	private char[,] _snakeMatrix;
	private List<Vector2> _snakeCreated;
	/// <summary>
	/// Expected answer: head value minus tail value, or the tutorial's fixed solution.
	/// </summary>
	private int _targetSnakeWeight;
	private bool _didTriggerAutomaticly = false;
	/// <summary>
	/// True when the first entry of _snakeCreated is the head rather than the tail; the orientation
	/// methods use it to pick which end's neighbour is index 1.
	/// </summary>
	private bool _invertedSnake = false;
	private bool _inputDone = false;
	private bool _tutorialMode = false;
	private int _tutorialSteps = 0;
	private bool _stopBlinkingInfinite = false;

	private bool _triggerAutoHelp = true;
	private bool _triggerInfiniteBlinking = true;

	/// <summary>
	/// Enumerators are kept in fields so the same instance can be passed to both StartCoroutine and
	/// StopCoroutine.
	/// </summary>
	private System.Collections.IEnumerator _infiniteBlinkingCorroutine;
	private System.Collections.IEnumerator _tailStickerBlinkingCorroutine;
	private System.Collections.IEnumerator _headStickerBlinkingCorroutine;

	/// <summary>
	/// Empty input is ignored without counting as an attempt. LastResult is set and blinking
	/// stopped before base.OnSubmitButtonClick runs; a wrong answer on the last step also flashes
	/// the counter box.
	/// </summary>
	public override void OnSubmitButtonClick() {
		if (InputField.Text == string.Empty)
		{
			return;
		}

		_inputDone = true;
		LastResult = IsResultOk();
		ResetInfiniteBlinking();
		base.OnSubmitButtonClick();
		if (!LastResult)
		{
			_inputFieldImage.color = Color.red;
			StartCoroutine(ResetInputFieldColorCoroutine());
			if (CurrentStep == MaxSteps)
			{
				StartCoroutine(HihglightBoxCorroutine());
			}

			return;
		}

		_inputFieldImage.color = Color.green;
		StartCoroutine(ResetInputFieldColorCoroutine());
	}

	private void Awake() {
		_tutorialSteps = 0;
		_snakeCreated = new List<Vector2>();
		// Auto-help is armed only when the tutorial opens the session; ResetStatement clears it
		// for later statements.
		_triggerAutoHelp = _forceTutorialAsFirstStatement;
		_didTriggerAutomaticly = false;
		// Built here because ResetInfiniteBlinking and the help coroutines start and stop these
		// exact instances.
		_infiniteBlinkingCorroutine = CellBlinkingOnDelay();
		_headStickerBlinkingCorroutine = SizeCoroutine(_headSticker.gameObject, 1.2f, 15f);
		_tailStickerBlinkingCorroutine = SizeCoroutine(_tailSticker.gameObject, 1.2f, 15f);
	}

	private void Start() {
		OnInit();

		if(!_forceTutorialAsFirstStatement)
		{
			LoadStatement();
		}
		else
		{
			LoadTutorialStatement();
		}
	}

	/// <summary>
	/// Each physics tick, once tail and head are set and the snake list is filled, the stickers sit
	/// on their cells, show those cells' values and face away from the body. The orientation calls
	/// read _snakeCreated[1] and [Count - 2], so the list needs at least two entries.
	/// </summary>
	private void FixedUpdate() {
		if (_headSticker.gameObject.activeSelf &&
		   _snakeHead - 1 >= 0 &&
		   _snakeTail - 1 >= 0 &&
		   _snakeCreated.Count > 0)
		{
			_headSticker.gameObject.transform.position = NumericGridLayoutController.Instance.GridCells[_snakeHead - 1].transform.position;
			_tailSticker.gameObject.transform.position = NumericGridLayoutController.Instance.GridCells[_snakeTail - 1].transform.position;
			_headSticker.Text.text = NumericGridLayoutController.Instance.GridCells[_snakeHead - 1]._targetValue.ToString();
			_tailSticker.Text.text = NumericGridLayoutController.Instance.GridCells[_snakeTail - 1]._targetValue.ToString();
			ComputeTailOrientation(_snakeTail - 1);
			ComputeHeadOrientation(_snakeHead - 1);
		}
	}

	protected override void LoadStatement() {
		ResetStatement();
		base.LoadStatement();
		NewStatement();
	}

	private void LoadTutorialStatement() {
		_tutorialMode = true;
		// The tutorial snake is a fixed list of cell indices on a 10-column grid, tail first; head
		// and tail are stored one above their indices to match the value convention.
		NumericGridLayoutController.Instance.ApplySnake(_tutorialStatement.snakeCells, _snakeColor);
		StatementTextComponent.Translator.SetImmediate("S638");
		_targetSnakeWeight = _tutorialStatement.solution;
		_forceTutorialAsFirstStatement = false;
		_snakeHead = _tutorialStatement.snakeCells[_tutorialStatement.snakeCells.Length - 1] + 1;
		_snakeTail = _tutorialStatement.snakeCells[0] + 1;
		_snakeCreated.Clear();
		for (int i = 0; i < _tutorialStatement.snakeCells.Length; i++)
		{
			_snakeCreated.Add(_tutorialStatement.snakeCells[i].Convert1Dto2D(10));
		}

		_headSticker.gameObject.SetActive(true);
		_tailSticker.gameObject.SetActive(true);
		StartCoroutine(TutorialStatementCorroutine());
	}

	private void ResetStatement() {
		_triggerAutoHelp = false;
		_tutorialSteps = 0;
		_inputDone = false;
		_tutorialMode = false;
		_stopBlinkingInfinite = false;
		// Puts help and step composition back to 3, hides the counter box and returns it to its
		// start position, undoing what the last help run moved or showed.
		ChangeHelpsComposition(3);
		ChangeStepComposition(3);
		_helpCounterImage.gameObject.SetActive(false);
		_helpCounterImage.transform.position = _originBoxPosition.transform.position;
		InputField.Text = string.Empty;
		for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
		{
			NumericGridLayoutController.Instance.GridCells[i].ArrowsManager.ResetArrows();
			NumericGridLayoutController.Instance.GridCells[i].ArrowsManager.gameObject.SetActive(false);
		}
	}

	private void NewStatement() {
		StatementTextComponent.Translator.SetImmediate("S638");
		_helpCounterImage.gameObject.SetActive(false);
		int cols = NumericGridLayoutController.Instance.GridCollumns;
		// Snake length is a float drawn between _minMaxLength.x and .y, truncated to int; the
		// column count comes from the grid.
		_snakeMatrix = _snakeCreation.CreateRandomSnake2((int)Random.Range(_minMaxLength.x, _minMaxLength.y), cols);
		_snakeCreated = _snakeCreation.SnakeCreated;
		// Sets _snakeTail and _snakeHead from the two ends of the generated snake, with the lower
		// value as tail, and returns their difference.
		_targetSnakeWeight = ComputeHeadTailDifference(_snakeCreated, cols);
		// The generated snake is replaced by the straight path from tail to head, vertical steps
		// first, so the drawing, sticker orientation and help walk all use the same cells; because
		// that list starts at the tail, _invertedSnake is reset below.
		int[] snakeCreatedArray = ComputeHelpSnake(_snakeTail - 1, _snakeHead - 1).ToArray();
		_snakeCreated.Clear();
		for (int i = 0; i < snakeCreatedArray.Length; i++)
		{
			_snakeCreated.Add(snakeCreatedArray[i].Convert1Dto2D(cols));
		}
		_invertedSnake = false;
		NumericGridLayoutController.Instance.ApplySnake(snakeCreatedArray, _snakeColor);
		_stopBlinkingInfinite = false;
		// _stopBlinkingInfinite must be false here, or CellBlinkingOnDelay's loop would exit at
		// once.
		StartCoroutine(_infiniteBlinkingCorroutine);
	}

	/// <summary>
	/// Branch order matters: after an automatic help or the second tutorial help, the next press
	/// advances to a new statement; otherwise regular statements get the stepped help while
	/// CurrentStep is within MaxSteps, and the tutorial or a pending auto-help gets the next
	/// tutorial help step.
	/// </summary>
	protected override void HelpAction(bool calledByHelper) {
		InputField.Text = "";
		if(_didTriggerAutomaticly || _tutorialSteps == 2)
		{
			_didTriggerAutomaticly = false;
			NextStatement();
		}
		else if(!_triggerAutoHelp && CurrentStep <= MaxSteps && !_tutorialMode)
		{
			StartCoroutine(StatementHelpCorroutine());
			_inputDone = false;
		}
		else if(_tutorialMode || _triggerAutoHelp)
		{
			_triggerAutoHelp = false;
			StartCoroutine(TutorialHelpCorroutine());
		}
			
		base.HelpAction(calledByHelper);
	}

	protected override void OnSoundButtonClick() {
		base.OnSoundButtonClick();	
	}

	/// <summary>
	/// Non-numeric input fails to parse and counts as wrong; only an exact match with
	/// _targetSnakeWeight passes.
	/// </summary>
	private bool IsResultOk() {
		int sum = -1;
		if (int.TryParse(InputField.Text, out sum))
		{
			if (_targetSnakeWeight == sum)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// Stops the idle pulse and any sticker pulses it started. A stopped SizeCoroutine never
	/// reaches its decrement, so when the counter sits at exactly 2 it is lowered by hand. Fresh
	/// enumerators replace the stopped ones, so a later StartCoroutine begins from the top.
	/// </summary>
	private void ResetInfiniteBlinking() {
		_stopBlinkingInfinite = true;
		StopCoroutine(_infiniteBlinkingCorroutine);
		StopCoroutine(_tailStickerBlinkingCorroutine);
		StopCoroutine(_headStickerBlinkingCorroutine);
		if(_corroutineRunning == 2)
		{
			_corroutineRunning -= 2;
		}
		_infiniteBlinkingCorroutine = CellBlinkingOnDelay();
		_headStickerBlinkingCorroutine = SizeCoroutine(_headSticker.gameObject, 1.2f, 15f);
		_tailStickerBlinkingCorroutine = SizeCoroutine(_tailSticker.gameObject, 1.2f, 15f);
		_headSticker.ResetSticker();
		_tailSticker.ResetSticker();
	}

	/// <summary>
	/// Converts both end coordinates to grid indices, stores the smaller cell value as tail and the
	/// larger as head, and returns head minus tail.
	/// </summary>
	private int ComputeHeadTailDifference(Vector2 coordEdge1, Vector2 coordEdge2, int cols) {
		int index1D = Convert2Dto1D(coordEdge1, cols);
		int index1D_2 = Convert2Dto1D(coordEdge2, cols);
		NumericGridCell e1 = NumericGridLayoutController.Instance.GridCells[index1D];
		NumericGridCell e2 = NumericGridLayoutController.Instance.GridCells[index1D_2];
		if (e1._targetValue > e2._targetValue)
		{
			_snakeTail = e2._targetValue;
			_snakeHead = e1._targetValue;
			_invertedSnake = true;
		}
		else
		{
			_snakeTail = e1._targetValue;
			_snakeHead = e2._targetValue;
			_invertedSnake = false;
		}

		return _snakeHead - _snakeTail;
	}

	/// <summary>
	/// Compares the first and last snake cells; if the first has the larger value, the snake runs
	/// backwards and _invertedSnake is set. Example: values 47 then 12 give tail 12, head 47,
	/// inverted, result 35.
	/// </summary>
	private int ComputeHeadTailDifference(List<Vector2> snakeCreated, int cols) {
		int index1D = Convert2Dto1D(snakeCreated[0], cols);
		int index1D_2 = Convert2Dto1D(snakeCreated[snakeCreated.Count - 1], cols);
		NumericGridCell e1 = NumericGridLayoutController.Instance.GridCells[index1D];
		NumericGridCell e2 = NumericGridLayoutController.Instance.GridCells[index1D_2];
		if (e1._targetValue > e2._targetValue)
		{
			_snakeTail = e2._targetValue;
			_snakeHead = e1._targetValue;
			_invertedSnake = true;
		}
		else
		{
			_snakeTail = e1._targetValue;
			_snakeHead = e2._targetValue;
			_invertedSnake = false;
		}

		return _snakeHead - _snakeTail;
	}

	/// <summary>
	/// Row-major index: (x 3, y 2) with 10 columns gives 23.
	/// </summary>
	private int Convert2Dto1D(Vector2 coord, int cols) {
		return (int)(coord.y * cols + coord.x);
	}

	/// <summary>
	/// Takes the tail's neighbour (second cell, or second to last when inverted) and the vector
	/// from the tail to it, then turns the sticker away from it. A neighbour to the right gives
	/// LookLeft and 0, to the left 1, at positive y LookDown and 2, at negative y 3; the result is
	/// -1 if the positions coincide. Uses a fixed 10-column conversion.
	/// </summary>
	private int ComputeTailOrientation(int indexSnakeTail) {
		int orientation = -1;
		Vector3 sideCoordinate = NumericGridLayoutController.Instance.GridCells[indexSnakeTail].gameObject.transform.position;
		Vector3 previousElementCoordinate = NumericGridLayoutController.Instance.GridCells[_invertedSnake ? Convert2Dto1D(_snakeCreated[_snakeCreated.Count - 2], 10) : Convert2Dto1D(_snakeCreated[1], 10)].gameObject.transform.position;
		Vector3 orientationVector = previousElementCoordinate - sideCoordinate;
		if (orientationVector.x > 0)
		{
			orientation = 0;
			_tailSticker.LookLeft();
		}
		else if (orientationVector.x < 0)
		{
			orientation = 1;
			_tailSticker.LookRight();
		}
		else if (orientationVector.y > 0)
		{
			orientation = 2;
			_tailSticker.LookDown();
		}
		else if (orientationVector.y < 0)
		{
			orientation = 3;
			_tailSticker.LookUp();
		}

		return orientation;
	}

	/// <summary>
	/// Mirror of the tail case, with the neighbour taken from the other end of the list.
	/// </summary>
	private int ComputeHeadOrientation(int indexSnakeHead) {
		int orientation = -1;
		Vector3 sideCoordinate = NumericGridLayoutController.Instance.GridCells[indexSnakeHead].gameObject.transform.position;
		Vector3 previousElementCoordinate = NumericGridLayoutController.Instance.GridCells[_invertedSnake ? Convert2Dto1D(_snakeCreated[1], 10) : Convert2Dto1D(_snakeCreated[_snakeCreated.Count - 2], 10)].gameObject.transform.position;
		Vector3 orientationVector = previousElementCoordinate - sideCoordinate;
		if (orientationVector.x > 0)
		{
			orientation = 0;
			_headSticker.LookLeft();
		}
		else if (orientationVector.x < 0)
		{
			orientation = 1;
			_headSticker.LookRight();
		}
		else if (orientationVector.y > 0)
		{
			orientation = 2;
			_headSticker.LookDown();
		}
		else if (orientationVector.y < 0)
		{
			orientation = 3;
			_headSticker.LookUp();
		}

		return orientation;
	}

	/// <summary>
	/// Counts itself in _corroutineRunning, so the idle pulse stays off during the scripted intro.
	/// The head and then the tail sticker zoom after their configured delays, unless an answer was
	/// given or the tutorial ended. If auto-help is still armed, ten more seconds pass before the
	/// first tutorial help starts on its own.
	/// </summary>
	private System.Collections.IEnumerator TutorialStatementCorroutine() {
		_corroutineRunning++;
		yield return new WaitForSeconds(_tutorialStatement.timeUntilHeadAudio);
		if (!_inputDone && _tutorialMode)
		{
            _headSticker.StartZoomAnimation();
        }

		yield return new WaitForSeconds(_tutorialStatement.timeUntilTailAudio);
		if (!_inputDone && _tutorialMode)
		{
            _tailSticker.StartZoomAnimation();
        }

		if (_triggerAutoHelp && !_inputDone && _tutorialMode)
		{
			yield return new WaitForSeconds(10f);
		}

		if (_triggerAutoHelp && !_inputDone)
		{
			_didTriggerAutomaticly = false;
			StartCoroutine(TutorialHelpCorroutine());
			_triggerAutoHelp = false;
		}
		_corroutineRunning--;
		yield return null;
	}

	/// <summary>
	/// Each call advances _tutorialSteps. Step 1 shows a hint and zooms both stickers; step 2 shows
	/// the counter box and clears old arrows. Both steps grey the grid and walk the path one cell
	/// every 1.75 s with the UI locked. On step 2, the running sum is also updated and pulsed, and
	/// the box then slides to its target position.
	/// </summary>
	private System.Collections.IEnumerator TutorialHelpCorroutine() {
		_corroutineRunning++;
		LockUI();
		_tutorialSteps++;
		if(!_didTriggerAutomaticly)
		{
			ChangeHelpsComposition(2);
			ChangeStepComposition(2);
		}

		if (_tutorialSteps == 1)
		{
			HelpComponent.ShowHelpText("S639");
			_tailSticker.StartZoomAnimation();
			_headSticker.StartZoomAnimation();
		}
		else if(_tutorialSteps == 2)
		{
			_helpCounterImage.gameObject.SetActive(true);
			//Resetta le arrow
			for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
			{
				NumericGridLayoutController.Instance.GridCells[i].ArrowsManager.ResetArrows();
				NumericGridLayoutController.Instance.GridCells[i].ArrowsManager.gameObject.SetActive(false);
			}
			HelpComponent.ShowHelpText("S1692");
		}

		for (int j = 0; j < NumericGridLayoutController.Instance.GridCells.Length; j++)
		{
			NumericGridLayoutController.Instance.GridCells[j].ChangeState(NumericGridCell.CellState.ForceSquare, null, Color.grey, true);
		}
		int progressiveSolution = 0;
		// The path is rebuilt from the tutorial's first and last cells, vertical moves first.
		List<int> pathForHelp = ComputeHelpSnake(_tutorialStatement.snakeCells[0], _tutorialStatement.snakeCells[_tutorialStatement.snakeCells.Length - 1]);
		if (_tutorialSteps == 2)
		{
			_helpCounterImage.gameObject.SetActive(true);
		}

		for (int i = 0; i < pathForHelp.Count; i++)
		{
			progressiveSolution = HelpLogic(i, pathForHelp, progressiveSolution);
			if(_tutorialSteps == 2)
			{
				_helpCounterText.text = progressiveSolution.ToString();
				StartCoroutine(SizeCoroutine(_helpCounterText.gameObject, 1.2f, 5f));
				StartCoroutine(SizeCoroutine(_helpCounterImage.gameObject, 1.2f, 5f));
			}
			yield return new WaitForSeconds(1.75f);
		}

		if (_tutorialSteps == 2)
		{
			StartCoroutine(MoveCoroutine(_helpCounterImage.gameObject, _targetBoxPosition.transform.position));
		}

		UnLockUI();
		_corroutineRunning--;
		InputField.ManualSelect();
		yield return null;
	}

	private System.Collections.IEnumerator StatementHelpCorroutine() {
		_corroutineRunning++;
		LockUI();
		// The first help only zooms the stickers and shows a hint, then restarts the idle pulse
		// and ends early.
		if(CurrentStep == 1)
		{
            _tailSticker.StartZoomAnimation();
            _headSticker.StartZoomAnimation();
			HelpComponent.ShowHelpText("S1693");
			UnLockUI();
			_corroutineRunning--;
			_stopBlinkingInfinite = false;
			StartCoroutine(_infiniteBlinkingCorroutine);
			yield break;
		}
		if(CurrentStep == 2)
		{
			HelpComponent.ShowHelpText("S1800");
		}
		int progressiveSolution = 0;
		_helpCounterText.text = progressiveSolution.ToString();
		for (int i = 0; i < NumericGridLayoutController.Instance.GridCells.Length; i++)
		{
			NumericGridLayoutController.Instance.GridCells[i].ChangeState(NumericGridCell.CellState.ForceSquare, null, Color.grey, true);
			NumericGridLayoutController.Instance.
				GridCells[_snakeTail - 1].ChangeState(NumericGridCell.CellState.Neutral);
		}
		// Tail and head stay highlighted over the greyed grid.
		NumericGridLayoutController.Instance.GridCells[_snakeTail - 1].ChangeState(NumericGridCell.CellState.Correct, null, _snakeHighlightColor);
		NumericGridLayoutController.Instance.GridCells[_snakeHead - 1].ChangeState(NumericGridCell.CellState.Correct, null, _snakeHighlightColor);
		List<int> pathForHelp = ComputeHelpSnake(_snakeTail - 1, _snakeHead - 1);
		// On the last step the path is walked with arrows and a running sum that ends at the
		// answer; earlier steps only colour the path cells yellow, one every 0.75 s.
		if (CurrentStep == MaxSteps)
		{
			_helpCounterImage.gameObject.SetActive(true);
			HelpComponent.ShowHelpText("S1692");
			for (int i = 0; i < pathForHelp.Count; i++)
			{
				progressiveSolution = HelpLogic(i, pathForHelp, progressiveSolution);
				_helpCounterText.text = progressiveSolution.ToString();
				yield return new WaitForSeconds(0.75f);
			}
		}
		else
		{
			for (int i = 0; i < pathForHelp.Count; i++)
			{
				NumericGridLayoutController.Instance.GridCells[pathForHelp[i]].ChangeState(NumericGridCell.CellState.ForceSquare, 
																						   null, 
																						   Color.yellow, 
																						   true);
				yield return new WaitForSeconds(0.75f);
			}
		}
		UnLockUI();
		_stopBlinkingInfinite = false;
		StartCoroutine(_infiniteBlinkingCorroutine);
		_corroutineRunning--;
		InputField.ManualSelect();
		yield return null;
	}

	/// <summary>
	/// Flashes the counter box three times between the highlight colour and white, 0.25 s each.
	/// </summary>
	private System.Collections.IEnumerator HihglightBoxCorroutine() {
		_corroutineRunning++;
		_helpCounterImage.gameObject.SetActive(true);
		_helpCounterImage.color = _snakeHighlightColor;
		yield return new WaitForSeconds(0.25f);
		_helpCounterImage.color = Color.white;
		yield return new WaitForSeconds(0.25f);
		_helpCounterImage.color = _snakeHighlightColor;
		yield return new WaitForSeconds(0.25f);
		_helpCounterImage.color = Color.white;
		yield return new WaitForSeconds(0.25f);
		_helpCounterImage.color = _snakeHighlightColor;
		yield return new WaitForSeconds(0.25f);
		_helpCounterImage.color = Color.white;
		_corroutineRunning--;
		yield return null;
	}

	/// <summary>
	/// Clears the red or green feedback after 1.5 s.
	/// </summary>
	private System.Collections.IEnumerator ResetInputFieldColorCoroutine() {
		yield return new WaitForSeconds(1.5f);
		_inputFieldImage.color = Color.white;
	}

	/// <summary>
	/// Pulses an object: scales toward sizeMultiplier times its current scale, then toward
	/// Vector3.one, and finally snaps to exactly one. The lerp factor is elapsedTime / speed and
	/// grows every frame, so a larger speed gives a slower pulse. Each phase ends once every axis
	/// is within 0.01 of its target.
	/// </summary>
	private System.Collections.IEnumerator SizeCoroutine(GameObject goToApply, float sizeMultiplier = 1.2f, float speed = 20f) {
		_corroutineRunning++;
		Vector3 newSize = goToApply.transform.localScale * sizeMultiplier;
		float elapsedTime = 0f;
		while (Mathf.Abs(goToApply.transform.localScale.x - newSize.x) > 0.01 ||
			   Mathf.Abs(goToApply.transform.localScale.y - newSize.y) > 0.01 ||
			   Mathf.Abs(goToApply.transform.localScale.z - newSize.z) > 0.01)
		{
			goToApply.transform.localScale = Vector3.Lerp(goToApply.transform.localScale, newSize, elapsedTime / speed);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		while (Mathf.Abs(goToApply.transform.localScale.x - Vector3.one.x) > 0.01 ||
			   Mathf.Abs(goToApply.transform.localScale.y - Vector3.one.y) > 0.01 ||
			   Mathf.Abs(goToApply.transform.localScale.z - Vector3.one.z) > 0.01)
		{
			goToApply.transform.localScale = Vector3.Lerp(goToApply.transform.localScale, Vector3.one, elapsedTime / speed);
			elapsedTime += Time.deltaTime;
			yield return new WaitForEndOfFrame();
		}
		goToApply.transform.localScale = Vector3.one;
		_corroutineRunning--;
	}

	/// <summary>
	/// Moves about 3 units per second: the fraction is elapsed time × 3 / total distance, and
	/// Vector3.Lerp clamps it at 1, so the object lands exactly on finalPosition and the loop ends.
	/// Example: a distance of 6 units takes 2 s. A zero distance skips the loop.
	/// </summary>
	private System.Collections.IEnumerator MoveCoroutine(GameObject target, Vector3 finalPosition) {
		_corroutineRunning++;
		float startTime = Time.time;
		Vector3 originPosition = target.transform.position;
		float totalDistance = Vector3.Distance(originPosition, finalPosition);
		while (target.transform.position != finalPosition)
		{
			float distanceMoved = (Time.time - startTime) * 3f / totalDistance;
			target.transform.position = Vector3.Lerp(originPosition, finalPosition, distanceMoved);
			yield return null;
		}
		_corroutineRunning--;
	}

	/// <summary>
	/// Every 5 s, if not stopped, no answer has been given and no other animation is running,
	/// starts fresh pulses on both stickers. It then waits for the counter to fall back to zero,
	/// its own pulses included, before the next 5 s wait. It ends once _stopBlinkingInfinite is
	/// true.
	/// </summary>
	private System.Collections.IEnumerator CellBlinkingOnDelay() {
		while(!_stopBlinkingInfinite)
		{
			yield return new WaitForSeconds(5f);
			if(!_stopBlinkingInfinite && !_inputDone && _corroutineRunning <= 0)
			{
				Debug.Log("Cell Blinking After 5 Seconds");
				_headStickerBlinkingCorroutine = SizeCoroutine(_headSticker.gameObject, 1.2f, 15f);
				_tailStickerBlinkingCorroutine = SizeCoroutine(_tailSticker.gameObject, 1.2f, 15f);
				_stopBlinkingInfinite = false;
				StartCoroutine(_tailStickerBlinkingCorroutine);
				StartCoroutine(_headStickerBlinkingCorroutine);
			}
			else
			{
				Debug.Log("NOT BLINKING");
			}
			while(_corroutineRunning > 0)
			{
				yield return null;
			}
		}
		yield return null;
	}

	/// <summary>
	/// Colours path cell i yellow and clears its arrows. Unless it is the last cell, shows the
	/// arrow toward the next cell and adds that step to the sum: +1 right, +10 down, -1 left, -10
	/// up, matching 10-column indices. Summed over the whole path, this gives the last index minus
	/// the first.
	/// </summary>
	public int HelpLogic(int i, List<int> pathForHelp, int progressiveSolution) {
		int currentCell = pathForHelp[i];
		NumericGridLayoutController.Instance.GridCells[currentCell].ChangeState(NumericGridCell.CellState.ForceSquare, null, Color.yellow, true);
		NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.ResetArrows();
		if (i + 1 < pathForHelp.Count)
		{
			NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.gameObject.SetActive(true);
			if (pathForHelp[i + 1] > currentCell)
			{
				if (pathForHelp[i + 1] - currentCell == 1)
				{
					NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.RightArrow.SetActive(true);
					progressiveSolution += 1;
				}
				else
				{
					// A downward step whose previous cell lies one to the right gets the inverted
					// down arrow.
					if (i - 1 >= 0 && pathForHelp[i - 1] - currentCell == 1)
					{
						NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.DownInvertedArrow.SetActive(true);
					}
					else
					{
						NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.DownArrow.SetActive(true);
					}
					progressiveSolution += 10;
				}
			}
			else
			{
				if (currentCell - pathForHelp[i + 1] == 1)
				{
					NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.LeftArrow.SetActive(true);
					progressiveSolution -= 1;
				}
				else
				{
					// An upward step followed by a step to the right gets the inverted up arrow.
					if (i + 2 < pathForHelp.Count && pathForHelp[i + 2] - pathForHelp[i + 1] == 1)
					{
						NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.UpInvertedArrow.SetActive(true);
					}
					else
					{
						NumericGridLayoutController.Instance.GridCells[currentCell].ArrowsManager.UpArrow.SetActive(true);
					}
					progressiveSolution -= 10;
				}
			}
		}

		return progressiveSolution;
	}

	/// <summary>
	/// Builds a path of 10-column indices from tail to head: first vertical steps of ±10, then
	/// horizontal steps of ±1. Example: tail 12 (x 2, y 1) and head 35 (x 5, y 3) give 12, 22, 32,
	/// 33, 34, 35. Equal ends give a one-cell list.
	/// </summary>
	public List<int> ComputeHelpSnake(int tail, int head) {
		List<int> pathForHelp = new List<int>();
		pathForHelp.Add(tail);
		// tail / 10 is integer division, so Floor only turns it into a float.
		float y = Mathf.Floor(tail / 10);
		Vector2 currentCoordTail = new Vector2(Mathf.Floor(tail - (y * 10)), y);
		y = Mathf.Floor(head / 10);
		Vector2 currentCoordHead = new Vector2(Mathf.Floor(head - (y * 10)), y);
		Vector2 actualMovement = new Vector2(currentCoordHead.x - currentCoordTail.x, currentCoordHead.y - currentCoordTail.y);
		if (actualMovement.y != 0)
		{
			for (int i = 1; i <= Mathf.Abs(actualMovement.y); i++)
			{
				pathForHelp.Add((int)(pathForHelp[pathForHelp.Count - 1] + 10 * Mathf.Sign(actualMovement.y)));
			}
		}

		if (actualMovement.x != 0)
		{
			for (int i = 1; i <= Mathf.Abs(actualMovement.x); i++)
			{
				pathForHelp.Add((int)(pathForHelp[pathForHelp.Count - 1] + 1 * Mathf.Sign(actualMovement.x)));
			}
		}

		return pathForHelp;
	}

	/// <summary>
	/// Inspector data for the fixed tutorial: snakeCells are 10-column grid indices listed tail to
	/// head, the two times are seconds waited before each sticker zoom, and solution is the
	/// expected answer.
	/// </summary>
	[System.Serializable]
	public struct TutorialStatement
	{
		public int[] snakeCells;
		public float timeUntilHeadAudio;
		public float timeUntilTailAudio;
		public int solution;
	}
}
