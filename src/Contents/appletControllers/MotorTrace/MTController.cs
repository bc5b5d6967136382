/*
 * Runs one trace round per statement. It pulls the next statement from the pack controller, picks
 * the combination or composition rule by the statement's IsComposition flag, builds the figures,
 * and unlocks input once they have faded in. Figures report completion through the
 * OnFigureCompleted event, and the controller passes it to the rule object. When the rule says the
 * round is over, the controller waits for the closing animation and submits a positive result. The
 * figure list is shared by reference with the rule object, so both see the same additions and
 * clears.
 */
using System.Collections;
using System.Collections.Generic;
using Core.Contents;
using Core.EventManager;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.MotorTrace
{
    [RequireComponent(typeof(EventManager))]
    public class MTController : Applet
    {
        /// <summary>
        /// Matches the fade-in time used by MTFigure.ActivateAnimations, so input unlocks as the
        /// figures finish appearing.
        /// </summary>
        public const float IMAGE_APPEAR_TIME_SECONDS = 3f;
        public const float IMAGE_DISAPPEAR_TIME_SECONDS = 1f;
        public const float ANIMATION_END_DELAY_SECONDS = 0.5f;

        [Header("Trace Motor")]
        [SerializeField] private Image _background;
        [SerializeField] private Transform _instantiationParent;
        [SerializeField] private MTPackController _packController;

        private readonly WaitForSeconds _imageAppearTimeInSeconds = new WaitForSeconds(IMAGE_APPEAR_TIME_SECONDS);
        private List<MTFigure> _statementFigures = new List<MTFigure>();
        private MTStatement _currentTraceStatement;
        /// <summary>
        /// Keyed by IsComposition. The two rule objects are created once and reused for every
        /// statement, so their state carries over until UpdateStatementValues replaces it.
        /// </summary>
        private readonly Dictionary<bool, MTStatementType> _statementTypes = new Dictionary<bool, MTStatementType>
        {
            {true, new CompositionStatement()},
            {false, new CombinationStatement()},
        };
        private MTStatementType _statementType;

        // Main method to read from statements
        protected override void LoadStatement()
        {
            // Order matters here: the rule must be chosen before figures are built, because
            // InitializeAndSetFigure asks it whether correction applies.
            LockUI(); // Locking UI in the beginning

            ClearLastStatement(); // Clearing last statement before updating
            HandleStatement(); // First update all the useful variables
            UpdateStatementType(); // Based on the statement type give it the needed references
            SetBackgroundAndText(); // Setting background color and text
            InstantiateAndSetFigures(); // Instantiate all the figure templates
            WaitForAnimationsAndStartStatement(); // Wait for figure init to finish Then start the round

            base.LoadStatement(); //Must be called at the end of each statement loaded
        }

        private void ClearLastStatement()
        {
            DestroyFigures();
            DestroyInstantiatedObjects();
        }

        private void HandleStatement()
        {
            if (IsFirstStatement) // if its the first statement say the pack to shuffle if it has the ability to
                _packController.InitializePack(CurrentPack);

            _currentTraceStatement = _packController.GetNextStatement();
            _statementType = _statementTypes[_currentTraceStatement.IsComposition];
        }

        private void UpdateStatementType()
        {
            // Passes the controller's own list, so figures added afterwards in
            // InstantiateAndSetFigures are visible to the rule too.
            _statementType.UpdateStatementValues(_statementFigures, _currentTraceStatement.CompositionAnimation);
        }

        private void SetBackgroundAndText()
        {
            _background.color = _currentTraceStatement.BackgroundColor;
            if (string.IsNullOrEmpty(_currentTraceStatement.TextId))
                return;
            SetStatementText(_currentTraceStatement.TextId, null);
        }

        private void InstantiateAndSetFigures()
        {
            for (int i = 0, size = _currentTraceStatement.Figures.Length; i < size; i++)
            {
                ApplyComponentsToFigure(i);
            }
        }

        private void WaitForAnimationsAndStartStatement()
        {
            StartCoroutine(UnlockAfterImageAppears());
        }

        private void ApplyComponentsToFigure(int i)
        {
            var figureStatement = _currentTraceStatement.Figures[i];
            // Figures are parented to this controller. Each one's list position equals i, which is
            // the index the figure later sends back in OnFigureCompleted.
            var figure = Instantiate(figureStatement.FigureTemplate, transform).GetComponent<MTFigure>();
            figure.ApplyPositionValuesToFigure(figureStatement);
            InitializeAndSetFigure(figure , i);
            _statementFigures.Add(figure);
        }

        private void InitializeAndSetFigure(MTFigure figure , int index)
        {
            var correctionIsTakenIntoAccount = _statementType.ShouldCorrectionBeTakenIntoAccount();

            // A figure can trace to completion when the rule ignores correction or the figure is
            // not marked Incorrect. Otherwise it gets the incorrect sequence instead.
            figure.Initialize(index , !correctionIsTakenIntoAccount || _currentTraceStatement.Figures[index].IsCorrect);
            figure.UpdateSegmentsData();
            figure.ReInitializeRenderer();
            figure.SetInitialImages();
            figure.ActivateAnimations();
        }

        private IEnumerator UnlockAfterImageAppears()
        {
            yield return _imageAppearTimeInSeconds;
            _statementType.EnableFiguresAtStart();
            UnLockUI();
        }
        
        private IEnumerator FinishStatement(MTFigure figure)
        {
            LockUI();
            _statementType.FinishStatement(figure, _instantiationParent);

            var animationLength = _statementType.GetAnimationLengthWaitTime();
            // For example, a 2 second animation gives a 2.5 second wait before the result is
            // submitted.
            yield return new WaitForSeconds(animationLength + ANIMATION_END_DELAY_SECONDS);

            LastResult = true;
            UnLockUI();
            OnSubmitButtonClick();
        }

        private void DestroyFigures()
        {
            foreach (var figure in _statementFigures)
            {
                Destroy(figure.GameObject);
            }
            _statementFigures.Clear();
        }
        
        private void DestroyInstantiatedObjects()
        {
            // The child count is read once. Destroy takes effect after the frame, so GetChild(i)
            // still finds every child during the loop.
            for (int i = 0 , size = _instantiationParent.childCount ; i < size ; i++)
            {
                Destroy(_instantiationParent.GetChild(i).gameObject);
            }
        }

        private void Start()
        {
            OnInit();
            EventManager.AddListener<OnFigureCompleted>(OnAllGeometryFinishedListener);

            LoadStatement();
        }

        private void OnAllGeometryFinishedListener(OnFigureCompleted eventData)
        {
            // Looks up the figure by its index in the current list.
            var figure = _statementFigures[eventData.FigureIndex];
            
            _statementType.HandleFinishedFigure(figure);

            // For composition this stays false until the last figure finishes, while for
            // combination any finished figure ends the round.
            if (!_statementType.ShouldStatementFinish())
                return;

            StartCoroutine(FinishStatement(figure));
        }
    }
}
