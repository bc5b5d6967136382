/*
 * Asset describing one problem: a translation id for the question, how the answer is checked, the
 * operation asset that draws the numbers, the answer options and the help hints shown on the
 * sticky note.
 */
using UnityEngine;
using MyBox;

namespace Contents.Motors.PAES
{
    [CreateAssetMenu(fileName = "-Statement", menuName = "PAES/Statement")]
    public class SerializedStatement : ScriptableObject
    {
        /// <summary>
        /// Ids starting with 'C' get operand values inserted into the question text.
        /// </summary>
        [SerializeField] private string _questionId;
        [SerializeField] private ProblemsMotor.AnswerMethod _answerMethod;
        
        //Operation Type
        [SerializeField, DisplayInspector] private ScriptableOperation _operation;


        [Separator("Operation Creation")]
        [SerializeField, ConditionalField(nameof(_operation), true)] private Types.OperationType _type;
        [SerializeField, ConditionalField(nameof(_operation), true)] private bool _decimals;

        //Operators random parameters
        [SerializeField] private Types.Answer[] _answersOrder = new[] { Types.Answer.A, Types.Answer.B };

        //Wich operator is relevant in the Statement Question
        [SerializeField] private Types.Answer _valueAsking;
        //Text question options
        [SerializeField] private string[] _options = new string[4];
        //Wich option is correct
        [SerializeField] private int _correctOption;
        [SerializeField] private Sprite _sprite;

        //Help Data
        [SerializeField] private Types.Help _helpData;

        public string QuestionId => _questionId;
        public ProblemsMotor.AnswerMethod AnswerMethod => _answerMethod;
        public ScriptableOperation Operation => _operation;
        public Types.Answer ValueAsking => _valueAsking;
        public string[] Options => _options;
        /// <summary>
        /// Index into Options, passed to the option selector's correctness check.
        /// </summary>
        public int CorrectOption => _correctOption;
        public Sprite Sprite => _sprite;
        public Types.Help HelpData => _helpData;
        /// <summary>
        /// The first two entries fill a 'C' question text, and division help uses the first entry
        /// that isn't C as the divisor.
        /// </summary>
        public Types.Answer[] AnswerOrder => _answersOrder;
    }
}
