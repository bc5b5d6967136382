/*
 * Holds the answer-button prefabs assigned in the inspector and exposes them read-only.
 * MSUButtonHandler requires this component on its GameObject and hands it to each layout type it
 * builds in Init.
 */
using UnityEngine;

namespace Contents.Motors.MSU
{
    public class MSUButtonTemplates : MonoBehaviour
    {
        /// <summary>
        /// Any slot left empty in the inspector stays null, and the failure only appears when a
        /// layout picks that prefab to instantiate.
        /// </summary>
        [SerializeField] private GameObject _answerButtonTemplate01B;
        [SerializeField] private GameObject _answerButtonTemplate01S;
        [SerializeField] private GameObject _answerButtonTemplate02S;
        [SerializeField] private GameObject _answerLargePanelVrtTemplate;
        [SerializeField] private GameObject _answerButtonTemplate01Mini;
        [SerializeField] private GameObject _answerButtonTemplate03SImg01;
        [SerializeField] private GameObject _answerButtonTemplate03SImg02;
        [SerializeField] private GameObject _answerButtonTemplate01BBig;
        [SerializeField] private GameObject _answerButtonTemplate01BGiant;

        
        /// <summary>
        /// Getters only, so code can read the prefabs but cannot swap the inspector references at
        /// runtime.
        /// </summary>
        public GameObject AnswerLargePanelVrtTemplate => _answerLargePanelVrtTemplate;

        public GameObject AnswerButtonTemplate01B => _answerButtonTemplate01B;
        
        public GameObject AnswerButtonTemplate01S => _answerButtonTemplate01S;
        
        public GameObject AnswerButtonTemplate02S => _answerButtonTemplate02S;
        
        public GameObject AnswerButtonTemplate01Mini => _answerButtonTemplate01Mini;
        
        public GameObject AnswerButtonTemplate03SImg01 => _answerButtonTemplate03SImg01;
        
        public GameObject AnswerButtonTemplate03SImg02 => _answerButtonTemplate03SImg02;
        
        public GameObject AnswerButtonTemplate01BBig => _answerButtonTemplate01BBig;

        public GameObject AnswerButtonTemplate01BGiant => _answerButtonTemplate01BGiant;
    }
}
