/*
 * Holds the shared enums and serializable help structs; the class itself adds no behaviour beyond
 * being a MonoBehaviour.
 */
using System;
using UnityEngine;

namespace Contents.Motors.PAES
{
    public class Types : MonoBehaviour
    {
        //IMPORTANT: THIS ENUM NUMBERS CANNOT BE CHANGED AS PROBLEM MOTOR USE THIS NUMBERS TOO
        public enum OperationType
        {
            Addition = 0, Subtraction = 1, Multiplication = 2, Division = 3
        }

        public enum Answer
        {
            /// <summary>
            /// Generation fills members in declaration order up to NONE, so NONE must stay last for
            /// the other members to get values.
            /// </summary>
            A, B, C, R, NONE
        }

        [Serializable]
        public struct Help
        {
            /// <summary>
            /// The sticky note reads the first two entries.
            /// </summary>
            [SerializeField] private HelpHint[] _helpHints;    
            [SerializeField] private string _helpQuestion;
            
            public HelpHint[] HelpHints => _helpHints; 
            public string HelpQuestion => _helpQuestion; 
        }

        [Serializable]
        public struct HelpHint
        {
            [SerializeField] private Answer _answerHint;
            [SerializeField] private string _hint;
            
            public Answer AnswerHint => _answerHint;
            public string Hint => _hint;
        }
    }
}
