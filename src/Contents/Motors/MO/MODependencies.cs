/*
 * Scene component that holds Inspector-assigned references for the MO motor and exposes them
 * read-only. MOController reads the answer box, title box, tutorial hand and card prefab from it.
 */
using Core.UI.TutorialHand;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MODependencies : MonoBehaviour
    {
        [SerializeField] private MOController _motorController;
        [SerializeField] private AnswerBoxHandler _answerBoxHandler;
        [SerializeField] private TitleBoxHandler _titleBoxHandler;

        [SerializeField] private TutorialHandController _tutorialHandController;
        /// <summary>
        /// Prefab that CardsDeckHandler instantiates once per card.
        /// </summary>
        [SerializeField] private GameObject _cardModel;

        public AnswerBoxHandler AnswerBoxHandler => _answerBoxHandler;
        public TitleBoxHandler TitleBoxHandler => _titleBoxHandler;
        public TutorialHandController TutorialHandController => _tutorialHandController;
        public GameObject CardModel => _cardModel;
    }
}
