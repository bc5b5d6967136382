/*
 * Holds the question rows shown at the end of an activity and reports on them as a group.
 * SetQuestionParameters hands one parameter set to each row, and Open and Close drive the Show
 * animator bool. The two properties scan every row for empty inputs or wrong answers.
 */
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    public class A70QuestionsPanel : MonoBehaviour
    {
        [Header("Panel components")] 
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Animator _animator;
        [SerializeField] private A70Question[] _questionPanels;
        
        [Header("Others")] 
        [SerializeField] private Canvas _canvas;
        [SerializeField] private Canvas _backgroundCanvas;
        
        /// <summary>
        /// Index of the QuestionType that every generated pair includes; in the enum's order, 0 is
        /// TotalDistributedElements.
        /// </summary>
        public const int REQUIRED_FINAL_QUESTION_INDEX = 0;
        
        private readonly int _showTrigger = Animator.StringToHash("Show");
        /// <summary>
        /// True only when no row has an empty input; with no rows it is true.
        /// </summary>
        public bool AreInputsFilled
        {
            get
            {
                foreach (var questions in _questionPanels)
                {
                    if (questions.IsInputEmpty)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        /// <summary>
        /// Stops at the first row that is not correct. A row revealed by Solve counts as correct.
        /// </summary>
        public bool AreAllResultsCorrect
        {
            get
            {
                foreach (var panel in _questionPanels)
                {
                    if (!panel.IsResultCorrect)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public int SortingOrderCanvas => _canvas.sortingOrder;
        public int SortingLayerId => _canvas.sortingLayerID;
        public A70Question[] Panels => _questionPanels;

        public void SetQuestionParameters(QuestionParameters[] parameters)
        {
            // The counts must match exactly; otherwise an error is logged and no row is changed.
            if (_questionPanels.Length != parameters.Length)
            {
                Debug.LogError("Parameters length does not equal panels length");
                return;
            }

            for (var index = 0; index < parameters.Length; index++)
            {
                _questionPanels[index].SetComponents(parameters[index]);
            }
        }

        public void Open()
        {
            if (!_gameObject.activeSelf)
            {
                _gameObject.SetActive(true);
            }
            _animator.SetBool(_showTrigger, true);
        }

        public void Close()
        {
            _animator.SetBool(_showTrigger, false);
        }

        private void Start()
        {
            // The background canvas shares the panel's sorting layer one order below it; for
            // example, order 20 gives 19.
            _backgroundCanvas.sortingLayerID = _canvas.sortingLayerID;
            _backgroundCanvas.sortingOrder = _canvas.sortingOrder - 1;
        }
        
        /// <summary>
        /// Immutable expected answer, question text and type, built once per row by the question
        /// state.
        /// </summary>
        public readonly struct QuestionParameters
        {
            public QuestionParameters(int result, string text, QuestionType questionType)
            {
                Result = result;
                Text = text;
                QuestionType = questionType;
            }

            public int Result { get; }
            public string Text { get; }
            public QuestionType QuestionType { get; }
        }

        public enum QuestionType
        {
            TotalDistributedElements,
            Remainder,
            ElementsPerRobot,
        }
    }
}
