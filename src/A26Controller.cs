/*
 * Runs a two-step colouring exercise in which each part of a drawing shows a sum or difference,
 * and the learner drags a paint stain onto every part whose result matches the prompt's number.
 * LoadHyperStep picks the statement's drawing, computes each part's expected result into
 * _resultsSupposed and seeds _resultsActual, while Update makes the held stain follow the mouse.
 * Collider interceptors on the parts report overlaps through EntraTrigger and SurtTrigger. On
 * release, OnColorDeselected paints the overlapped matching parts and submits once all are painted
 * or a drop misses. Step 0 drags stain 0 and step 1 stain 2, while HelpAction paints the parts for
 * stains 1 and 3.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class A26Controller : Core.Contents.Applet
{
    /// <summary>
    /// The numeric value of each member indexes _drawings, so the array order must follow this
    /// enum.
    /// </summary>
    private enum StatementImages
    {
        PIG,
        CHICKEN,
        COW
    }

    /// <summary>
    /// Each value is the sign character itself, and GetResultOperation casts it to char to split a
    /// part's text.
    /// </summary>
    private enum StatementKind
    {
        ADDITION = '+',
        SUBSTRACTION = '-'
    }

    /// <summary>
    /// StainNumber and StainColor are parallel by stain index, _valorsPartsImatgeEnunciat is
    /// parallel with the drawing's Images and Texts, and StatementNumber is indexed by hyper step.
    /// </summary>
    [Serializable]
    private struct Statement
    {
        [SerializeField]
        private StatementKind _statementKind;
        [SerializeField]
        private int[] _stainNumber;
        [SerializeField]
        private Color[] _stainColor;
        [SerializeField]
        private StatementImages _statementImage;
        /// <summary>
        /// Holds one operation text per drawing part, such as "2+3"; an empty string marks a part
        /// that takes no paint and gets -1 in both result lists.
        /// </summary>
        public String[] _valorsPartsImatgeEnunciat;
        [SerializeField]
        private int[] _statementNumber;
        public int[] StainNumber => _stainNumber;
        public int[] StatementNumber => _statementNumber;

        public Color[] StainColor => _stainColor;

        public StatementKind StatementKind => _statementKind;

        public StatementImages StatementImage => _statementImage;
    }

    /// <summary>
    /// Images and Texts are parallel by part index, and a part only counts as hit when its collider
    /// interceptor sits on the same GameObject as its Image.
    /// </summary>
    [Serializable]
    private struct Drawing
    {
        [SerializeField]
        private String _identifier;
        [SerializeField]
        private StatementImages _drawing;
        [SerializeField]
        private GameObject _container;
        [SerializeField]
        private PolygonCollider2D[] _colliders;
        [SerializeField]
        private Image[] _images;
        [SerializeField]
        private TextMeshProUGUI[] _texts;
        public StatementImages StatementDrawing => _drawing;
        public GameObject Container => _container;
        public PolygonCollider2D[] Colliders => _colliders;
        public Image[] Images => _images;
        public TextMeshProUGUI[] Texts => _texts;
    }

    /// <summary>
    /// Holds the swatch image that is lit when the stain is active, its number text, and the copy
    /// that follows the mouse while the stain is held.
    /// </summary>
    [Serializable]
    private struct Stain
    {
        [SerializeField]
        private GameObject _container;
        [SerializeField]
        private TextMeshProUGUI _text;
        [SerializeField]
        private Image _image;
        [SerializeField]
        private Image _selectedStainImage;

        public GameObject Container => _container;
        public Image StainImage => _image;
        public Image StainSelectedImage => _selectedStainImage;
        public TextMeshProUGUI Text => _text;
    }
    
    /// <summary>
    /// Indices 0 and 2 are the stains dragged in steps 0 and 1, while indices 1 and 3 are only
    /// painted by HelpAction.
    /// </summary>
    [SerializeField]
    private Stain[] _stains;
    [SerializeField]
    private Drawing[] _drawings;

    [SerializeField]
    private Statement[] _statements;

    [SerializeField]
    private SoundTextTranslator _additionalSoundText;

    /// <summary>
    /// Cleared while a stain is held so a second selection can't start before OnColorDeselected
    /// sets it back.
    /// </summary>
    private bool _isDragAllowed = true;
    private bool _isReady = false;   
        /// <summary>
        /// Per controlar que s'ha acabat la correcció de la resposta
        /// </summary>
    private bool _submittingResult = false;
    /// <summary>
    /// A value of -1 means no stain is being dragged, and both Update and OnColorDeselected test
    /// for it.
    /// </summary>
    private int _selectedColor = -1;

    // Posicions
    private string _colliderActual = "";
    private string _colliderAnterior = "";

    private Vector2 _oldPosition = Vector2.zero;
    private Vector3 _position = Vector3.zero;
    private Vector3 _lastAnchoredPosition;
    private RectTransform _rectTransform;
    /// <summary>
    /// Counts the parts painted so far with stain 0 and stain 2; each part counts once because
    /// OnColorDeselected checks _resultsActual before adding.
    /// </summary>
    private int _countColor1;
    private int _countColor3;
    /// <summary>
    /// Counts the parts whose expected result equals stain 0's or stain 2's number, worked out in
    /// LoadHyperStep at step 0.
    /// </summary>
    private int _countColor1Max;
    private int _countColor3Max;
    /// <summary>
    /// Reset on every submit and incremented after a missed drop triggers a submit.
    /// </summary>
    private int _comptadorErrors;
    //Llista de diferents IDs de colliders que estan dins els contornos de les vaques.
     private List<GameObject> _collidersDinsActuals;

    [SerializeField]
    private string _statementIdAddition;
    
    [SerializeField]
    private string _statementIdSubstraction;
    
    //Llista del números resultants de cada vaca.
    private List<int> _resultsSupposed;
    /// <summary>
    /// Holds one entry per part: -1 for an empty part, -2 for a result no stain carries, 0 for a
    /// part still waiting for stain 0 or 2, otherwise the stain number painted or preset.
    /// </summary>
    private List<int> _resultsActual;
    
    /// <summary>
    /// Holds the indices of drawing parts that the dragged stain overlapped at release, rebuilt by
    /// IsGoalPositions.
    /// </summary>
    private List<int> _goalPositions;
    private Statement ActualStatement =>_statements[CurrentStatement];
    /// <summary>
    /// Chooses the drawing whose _drawings index equals the statement's image enum value.
    /// </summary>
    private Drawing CurrentDrawing => _drawings[(int)ActualStatement.StatementImage];
    private Camera _mainCamera;
    /// <summary>
    /// OnInit runs first, then the lists are created before LoadHyperStep fills them.
    /// </summary>
    new void Start()
    {
        OnInit();
        _isReady = true;
        _mainCamera = Camera.main;
        Cursor.visible = true;

        _resultsSupposed = new List<int>();
        _resultsActual = new List<int>();
        _collidersDinsActuals = new List<GameObject>();
        _goalPositions = new List<int>();

        LoadHyperStep();
    }

    /// <summary>
    /// Runs for each hyper step; step 0 rebuilds everything for the statement, while step 1 keeps
    /// step 0's results and only switches the active stain.
    /// </summary>
    protected override void LoadHyperStep()
    {
        base.LoadHyperStep();
        _submittingResult = false;
        _selectedColor = -1;
        _colliderActual = "";
        _colliderAnterior = "";
        _comptadorErrors = 0;

        // The prompt and the extra sound text both get this step's target number, under the
        // addition or subtraction message id.
        switch (ActualStatement.StatementKind)
        {
            case StatementKind.ADDITION:
                StatementTextComponent.Translator.SetImmediate(_statementIdAddition, new[] { TextTranslator.ValueToId(ActualStatement.StatementNumber[CurrentHyperStep]) });                
                _additionalSoundText.TextTranslator.SetImmediate(_statementIdAddition, new[] { TextTranslator.ValueToId(ActualStatement.StatementNumber[CurrentHyperStep]) });
                break;
            case StatementKind.SUBSTRACTION:
                StatementTextComponent.Translator.SetImmediate(_statementIdSubstraction, new[] { TextTranslator.ValueToId(ActualStatement.StatementNumber[CurrentHyperStep]) });
                _additionalSoundText.TextTranslator.SetImmediate(_statementIdSubstraction, new[] { TextTranslator.ValueToId(ActualStatement.StatementNumber[CurrentHyperStep]) });
                break;
        }

        if (CurrentHyperStep == 0)
        {
            // All swatches are greyed, then only stain 0 is lit as the one to drag.
            for (int i = 0; i < _stains.Length; i++)
            {
                _stains[i].StainImage.color = Color.grey;
                _stains[i].Text.text = ActualStatement.StainNumber[i].ToString();
                _stains[i].StainSelectedImage.color = ActualStatement.StainColor[i];
            }
            _stains[0].StainImage.color = ActualStatement.StainColor[0];

            // The counters restart only here, so their values carry over from step 0 into step 1.
            _countColor3Max = _countColor1Max = _countColor3 = _countColor1 = 0;
            for (int i = 0; i < _drawings.Length; i++)
            {
                _drawings[i].Container.SetActive(i == (int)CurrentDrawing.StatementDrawing);
            }

            _resultsActual.Clear();
            _resultsSupposed.Clear();
            
            for (int i = 0; i < CurrentDrawing.Images.Length; i++)
            {
                CurrentDrawing.Texts[i].text = ActualStatement._valorsPartsImatgeEnunciat[i];
                // An empty part adds -1 to each list so both stay aligned with the image indices.
                if (ActualStatement._valorsPartsImatgeEnunciat[i] == "")
                {
                    _resultsSupposed.Add(-1);
                    _resultsActual.Add(-1);
                    continue;
                }
                int result = GetResultOperation(i);
                _resultsSupposed.Add(result);
                // For example, stain numbers 5, 7, 9, 3 and parts "2+3", "4+3", "", "6+3" give
                // expected 5, 7, -1, 9 and actual 0, 7, -1, 0, with both maxima at 1.
                if (Array.IndexOf(ActualStatement.StainNumber, result) < 0)
                {
                    _resultsActual.Add(-2);
                }
                for (int j = 0; j < ActualStatement.StainNumber.Length; j++)
                {
                    
                    if (result == ActualStatement.StainNumber[j])
                    {
                        // Parts for stains 0 and 2 start at 0 and must be painted by the learner,
                        // while parts for stains 1 and 3 are preset with their number as already
                        // settled.
                        switch (j)
                        {
                            case 0:
                                _resultsActual.Add(0);
                                _countColor1Max++;
                                break;
                            case 1:
                                _resultsActual.Add(ActualStatement.StainNumber[1]);  
                                break;
                            case 2:
                                _resultsActual.Add(0);
                                _countColor3Max++;
                                break;
                            case 3:
                                _resultsActual.Add(ActualStatement.StainNumber[3]);  
                                break;
                            default:
                                _resultsActual.Add(-2);
                                break;
                        }   
                    }
                }
            }
                
            
            // Blanks every part and its ear for the new statement.
            foreach (Image img in CurrentDrawing.Images)
            {
                img.color = Color.white;
                GetCowEar(img, Color.white);
            }
        }
        else if (CurrentHyperStep == 1)
        {
            // If not every stain-0 part was painted in step 0, those whose result equals step 0's
            // target number are painted here with stain 0.
            if (_countColor1 != _countColor1Max)
            {
                for (int i = 0; i < _resultsSupposed.Count; i++)
                {
                    if (_resultsSupposed[i] == ActualStatement.StatementNumber[CurrentHyperStep - 1])
                    {
                        CurrentDrawing.Images[i].color = ActualStatement.StainColor[0];
                        GetCowEar(CurrentDrawing.Images[i], ActualStatement.StainColor[0]);
                    }
                }
            }
            for (int i = 0; i < _stains.Length; i++)
            {
                _stains[i].StainImage.color = Color.grey;
            }
            // Stain 2 becomes the only lit swatch for step 1.
            _stains[2].StainImage.color = ActualStatement.StainColor[2];
        }
        //Buidem les llistes
        _collidersDinsActuals.Clear();
        _goalPositions.Clear();
    }
    /// <summary>
    /// Splits the part's text on the statement's sign and applies it, so "12-5" gives 7; an operand
    /// that fails to parse counts as 0, and the text must contain the sign so that parts holds two
    /// entries.
    /// </summary>
    private int GetResultOperation(int position)
    {
        String[] parts;
        int smallA = 0;
        int smallB = 0;
        parts = ActualStatement._valorsPartsImatgeEnunciat[position].Split((char)ActualStatement.StatementKind);
        int.TryParse(parts[0], out smallA);
        int.TryParse(parts[1], out smallB);
        
        switch (ActualStatement.StatementKind)
        {
            case StatementKind.ADDITION:
                return smallA + smallB;
            case StatementKind.SUBSTRACTION:
                return smallA - smallB;
            default:
                return -1;
        }
    }
    /// <summary>
    /// Called by the stain UI; only stain 0 in step 0 or stain 2 in step 1 is picked up, so any
    /// other choice leaves _selectedColor at -1 and the next deselect just re-enables dragging.
    /// </summary>
    public void OnColorSelected(int colorID)
    {
        if (!_isDragAllowed || _submittingResult)
        {
            return;
        }
            
        _isDragAllowed = false;

        if (CurrentHyperStep == 0 && colorID == 0)
        {
            _selectedColor = colorID;
            // The starting position is kept so OnColorDeselected can put the dragged copy back.
            _oldPosition = _stains[_selectedColor].StainSelectedImage.gameObject.transform.position;
        }
        else if (CurrentHyperStep == 1 && colorID == 2)
        {
            _selectedColor = colorID;
            _oldPosition = _stains[_selectedColor].StainSelectedImage.gameObject.transform.position;
        }
    
    }
    
    /// <summary>
    /// Handles the drop by painting the overlapped matching parts, then decides whether to submit.
    /// </summary>
    public void OnColorDeselected()
    {
        // While a result is shown the drop is ignored, but dragging is re-enabled so the next
        // selection isn't blocked.
        if (_submittingResult)
        {
            _isDragAllowed = true;
            return;
        }

        if (_selectedColor == -1)
        {
            _isDragAllowed = true;
            return;
        }
        // Overlaps are turned into part indices before painting.
        IsGoalPositions();

        bool res = false;
        // Only the pass where j equals the selected stain can paint, and only when the part's
        // expected result is that stain's number.
        for (int i = 0; i < _goalPositions.Count; i++)
        {
            for (int j = 0; j < _stains.Length; j++)
            {
                if (_selectedColor == j)
                {
                    if (_resultsSupposed[_goalPositions[i]] == ActualStatement.StainNumber[j])
                    {
                        CurrentDrawing.Images[_goalPositions[i]].color = ActualStatement.StainColor[j];
                        GetCowEar(CurrentDrawing.Images[_goalPositions[i]], ActualStatement.StainColor[j]);
                        if (j == 0)
                        {
                            
                            // The counter grows only the first time a part gets this stain, so
                            // dropping twice on the same part doesn't count it again.
                            if (_resultsActual[_goalPositions[i]] != ActualStatement.StainNumber[0])
                            { 
                                _countColor1++;
                            }
                        }
                        else if (j == 2)
                        {
                            if (_resultsActual[_goalPositions[i]] != ActualStatement.StainNumber[2])
                            {
                                _countColor3++;
                            }
                        }
                           
                        // Marking the part with the stain number is what IsInputOk later checks.
                        _resultsActual[_goalPositions[i]] = ActualStatement.StainNumber[j];
                        StartCoroutine(PositionedPaintAnimation(true));
                        res = true;
                        
                    }
                }
            }
        }

        // Counts the target parts already wearing the active colour; reaching the maximum submits
        // automatically.
        int count = 0;

        //Sense aquest switch, la segona vegada que es pintin les vaques i en el cas de que els números que sobran
        // fossin 1 i 3 es tindria que El codi a puntuat
        switch (CurrentHyperStep)
        {
            case 0:
                for (int i = 0; i < CurrentDrawing.Images.Length; i++)
                {
                    
                    
                    if (_resultsSupposed[i] == ActualStatement.StatementNumber[CurrentHyperStep])
                    {
                        if (CurrentDrawing.Images[i].color == ActualStatement.StainColor[0])
                        {
                            count++;
                        }
                    }
                }
                if (count == _countColor1Max) {OnSubmitButtonClick();}
                break;
            case 1:
                for (int i = 0; i < CurrentDrawing.Images.Length; i++)
                {
                    if (_resultsSupposed[i] == ActualStatement.StatementNumber[CurrentHyperStep])
                    {
                        if (CurrentDrawing.Images[i].color == ActualStatement.StainColor[2])
                        {
                            count++;
                        }
                    }
                }
                if (count == _countColor3Max) {OnSubmitButtonClick();}

                break;
        }
        // A drop over at least one part with nothing matched submits the current state, while a
        // drop over empty space submits nothing.
        if (!res)
        {
            if (_goalPositions.Count != 0)
            {
                OnSubmitButtonClick();
                _comptadorErrors++;
            }
        }
        // The dragged copy returns to its swatch and the overlap list is cleared so the next drag
        // starts empty.
        _stains[_selectedColor].StainSelectedImage.transform.position = _oldPosition;
        _selectedColor = -1;
        _collidersDinsActuals.Clear();
        _isDragAllowed = true;
    }
    /// <summary>
    /// Colours the ear, the part's first child, when that child has an Image.
    /// </summary>
    private void GetCowEar(Image img, Color color)
    {
        Image orella = img.transform.GetChild(0).GetComponent<Image>();
        if (orella)
        {
          orella.color = color;   
        }
    }

/// <summary>
/// Called by ColliderInterceptorPaint when the dragged stain enters a part; the part is stored once
/// even if entered repeatedly.
/// </summary>
public void EntraTrigger(GameObject other)
    {
        _colliderAnterior = _colliderActual;
        _colliderActual = other.name;

        if (!_collidersDinsActuals.Contains(other)) _collidersDinsActuals.Add(other);
    }

    /// <summary>
    /// Removes the part again when the stain leaves it, and clears the stored names that match it.
    /// </summary>
    public void SurtTrigger(GameObject other)
    {
        if (other.name == _colliderActual) _colliderActual = "";
        if (other.name == _colliderAnterior) _colliderAnterior = "";
        if (_collidersDinsActuals.Contains(other)) _collidersDinsActuals.Remove(other);
    }
    
    /// <summary>
    /// Maps the overlapped GameObjects to indices of CurrentDrawing.Images, in image order.
    /// </summary>
    private void IsGoalPositions()
    {
        _goalPositions.Clear();
        for(int i = 0; i < CurrentDrawing.Images.Length; i++)
        {
            if (_collidersDinsActuals.Contains(CurrentDrawing.Images[i].gameObject)) _goalPositions.Add(i);
        }
    }

    // Update is called once per frame
    void Update()
    {
        // While a stain is held, its dragged copy follows the mouse in world space.
        if (_selectedColor != -1)
        {
            _position = _mainCamera.ScreenToWorldPoint(Input.mousePosition);
            _position.z = 0;
            _stains[_selectedColor].StainSelectedImage.transform.position = _position;
            // Zeroing the anchored z keeps the UI image on the canvas plane after the world-space
            // move.
            _rectTransform = _stains[_selectedColor].StainSelectedImage.transform.GetComponent<RectTransform>();
            _lastAnchoredPosition = _rectTransform.anchoredPosition3D;
            _lastAnchoredPosition.z = 0;
            _rectTransform.anchoredPosition3D = _lastAnchoredPosition;
        }
    }

    /// <summary>
    /// Ignored before Start has finished or while a previous result is still being shown.
    /// </summary>
    public override void OnSubmitButtonClick()
    {
        if (!_isReady || _submittingResult)
        {
            return;
        }
        
        //Ja que compta el nombre de vegades que submeteix la resposta
        _comptadorErrors = 0;

        bool result = IsInputOk();
        
        StartCoroutine(ResultAnimation(result));
    }

    /// <summary>
    /// Blocks drops and submits for 2.5 seconds while the result is handed to the base class
    /// through LastResult.
    /// </summary>
    private IEnumerator ResultAnimation(bool result)
    {
        _submittingResult = true;
        
        // On a correct second step, every part is coloured with the stain whose number matches its
        // result, revealing the whole picture.
        if (CurrentHyperStep == 1)
        {
            
            if (result == true)
            {
                for(int i=0;i<CurrentDrawing.Images.Length; i++)
                {
                    for (int j = 0; j < ActualStatement.StainNumber.Length; j++)
                    {
                        if (_resultsSupposed[i] == ActualStatement.StainNumber[j])
                        {   
        
                            CurrentDrawing.Images[i].color = ActualStatement.StainColor[j];
                        }
                    }
                }
            }
      
            
        }
        
        LastResult = result;
        
        base.OnSubmitButtonClick();
        yield return new WaitForSeconds(2.5f);
        
        _submittingResult = false;
    }

    /// <summary>
    /// Waits a single frame and has no other effect.
    /// </summary>
    private IEnumerator PositionedPaintAnimation(bool result)
    {
        yield return null;
    }

    /// <summary>
    /// Step 0 fails if any part meant for stain 0 hasn't been marked with that number, and step 1
    /// does the same for stain 2; other parts never affect the answer.
    /// </summary>
    private bool IsInputOk()
    {
        bool res = true;
    
        for (int i = 0; i < _resultsSupposed.Count; i++)
        {
            if (CurrentHyperStep == 0)
            {
                if (_resultsSupposed[i] == ActualStatement.StainNumber[0] && _resultsSupposed[i] != _resultsActual[i])
                {
            
                    res = false;
                }
            }
            else
            {
                if (_resultsSupposed[i] == ActualStatement.StainNumber[2] && _resultsSupposed[i] != _resultsActual[i])
                {
           
                    res = false;
                }
            }
        }
        return res;
    }
    
    /// <summary>
    /// Paints the parts for the stain the learner doesn't drag in this step, 1 in step 0 and 3 in
    /// step 1, and lights that swatch.
    /// </summary>
    protected override void HelpAction(bool calledByHelper)
    {
        if (CurrentHyperStep == 0)
        {
            for (int i = 0; i < _resultsSupposed.Count; i++)
            {
                if (_resultsSupposed[i] == ActualStatement.StainNumber[1])
                {
                    CurrentDrawing.Images[i].color = _statements[CurrentStatement].StainColor[1];
                    GetCowEar(CurrentDrawing.Images[i], _statements[CurrentStatement].StainColor[1]);
                }
            }
            _stains[1].StainImage.color = ActualStatement.StainColor[1];
        }
        else
        {
            for (int i = 0; i < _resultsSupposed.Count; i++)
            {
                if (_resultsSupposed[i] == ActualStatement.StainNumber[3])
                {
                    CurrentDrawing.Images[i].color = _statements[CurrentStatement].StainColor[3];
                    GetCowEar(CurrentDrawing.Images[i], _statements[CurrentStatement].StainColor[3]);
                }
            }
            _stains[3].StainImage.color = ActualStatement.StainColor[3];
        }
    }
    
	/// <summary>
	/// Plays the extra sound text after the base sound.
	/// </summary>
	protected override void OnSoundButtonClick()
	{
		base.OnSoundButtonClick();
		_additionalSoundText.Play();
	}
}
