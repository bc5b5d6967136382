/*
 * Shows a C41StatementManager's movement list as a vertical column of arrow prefabs, one per move,
 * between start and end labels written as "(x,y) direction". SetUp builds the arrows and,
 * depending on the direction, fills one label and sets the other to "?". It stores the hidden
 * position so EnableHelp can reveal it later. HighlightArrow moves a highlight down the column.
 * SetUp appends without clearing, so Clear must run before the object is reused, or the old arrows
 * stay.
 */
using System.Collections.Generic;
using Contents.Motors.Motor1;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utils;

namespace Contents.Motors.Motor1
{
    public class OrientationMovementContainer : MonoBehaviour
    {
        /// <summary>
        /// Each arrow is treated as 100 units tall, with a gap of 10 units between arrows, when the
        /// container height is computed.
        /// </summary>
        private readonly int ARROW_SIZE = 100;
        private const int LAYOUT_OFFSET = 10;
        [SerializeField] private TextMeshProUGUI _startText;
        [SerializeField] private TextMeshProUGUI _endText;
        [SerializeField] private RectTransform _containerTransform;
        [SerializeField] private RectTransform _layoutGroupTransform;
        [SerializeField] private GameObject _upArrowPrefab;
        [SerializeField] private GameObject _downArrowPrefab;
        [SerializeField] private GameObject _leftTurnArrowPrefab;
        [SerializeField] private GameObject _rightTurnArrowPrefab;
        [SerializeField] private Image _topArrowHead;
        [SerializeField] private Image _bottomArrowHead;
        private List<OrientationMovementContainerArrow> _arrows = new List<OrientationMovementContainerArrow>();

        private C41StatementManager.BeePosition _helpPosition;
        private Direction _helpDirection;

        public enum Direction { Forward, Backward }

        public void SetUp(C41StatementManager statementData, Direction direction)
        {
            _helpDirection = direction;
            // The object is hidden when there are no movements. The labels are still written.
            gameObject.SetActive(statementData.Movements.Length != 0);
            foreach (var movment in statementData.Movements)
            {
                AddNode(movment);
            }
            switch (direction)
            {
                // Forward shows the start and asks for the end. Backward does the reverse. Only
                // the arrowhead at the unknown end is shown.
                case Direction.Forward:
                    _endText.text = "?";
                    UpdateText(_startText, statementData.StartBeePosition);
                    _helpPosition = statementData.EndBeePosition;
                    _topArrowHead.enabled = false;
                    _bottomArrowHead.enabled = true;
                    break;
                case Direction.Backward:
                    _startText.text = "?";
                    UpdateText(_endText, statementData.EndBeePosition);
                    _helpPosition = statementData.StartBeePosition;
                    _topArrowHead.enabled = true;
                    _bottomArrowHead.enabled = false;
                    break;
            }
        }

        public void Clear()
        {
            foreach (var arrow in _arrows)
            {
                Destroy(arrow.gameObject);
            }
            // Emptying the list resets the indices used by HighlightArrow and the arrow count used
            // for the container height.
            _arrows.Clear();
        }

        public void EnableHelp()
        {
            switch (_helpDirection)
            {
                case Direction.Forward:
                    UpdateText(_endText, _helpPosition);
                    break;
                case Direction.Backward:
                    UpdateText(_startText, _helpPosition);
                    break;
            }
        }

        /// <summary>
        /// This lights the arrow at arrowIndex and resets the one before it, so it is meant to be
        /// called with 0, 1, 2, and so on. An index equal to Count lights nothing and only resets
        /// the last arrow.
        /// </summary>
        public void HighlightArrow(int arrowIndex)
        {
            if (arrowIndex < _arrows.Count)
            {
                _arrows[arrowIndex].SetArrowState(OrientationMovementContainerArrow.ArrowStateType.Hilighted);
            }
            if (arrowIndex - 1 >= 0)
            {
                _arrows[arrowIndex - 1].SetArrowState(OrientationMovementContainerArrow.ArrowStateType.Regular);
            }
        }

        private void AddNode(C41StatementManager.Movement movement)
        {
            switch (movement)
            {
                case C41StatementManager.Movement.Forward:
                    _arrows.Add(Instantiate(_upArrowPrefab, _layoutGroupTransform).GetComponent<OrientationMovementContainerArrow>());
                    break;
                case C41StatementManager.Movement.Backwards:
                    _arrows.Add(Instantiate(_downArrowPrefab, _layoutGroupTransform).GetComponent<OrientationMovementContainerArrow>());
                    break;
                case C41StatementManager.Movement.RotationLeft:
                    _arrows.Add(Instantiate(_leftTurnArrowPrefab, _layoutGroupTransform).GetComponent<OrientationMovementContainerArrow>());
                    break;
                case C41StatementManager.Movement.RotationRight:
                    _arrows.Add(Instantiate(_rightTurnArrowPrefab, _layoutGroupTransform).GetComponent<OrientationMovementContainerArrow>());
                    break;
            }
            UpdateLayoutGroup();
        }

        private void UpdateLayoutGroup()
        {
            // The height is 100 + (n−1) × 110. For example, 3 arrows give 320. It is recomputed
            // after every arrow is added.
            _containerTransform.sizeDelta = new Vector2(
                _containerTransform.sizeDelta.x,
                ARROW_SIZE + ((_arrows.Count - 1) * (ARROW_SIZE + LAYOUT_OFFSET))
                );
        }

        private void UpdateText(TextMeshProUGUI textMeshPro, C41StatementManager.BeePosition position)
        {
            bool hasFoundLanguageValue;
            // The direction word comes from the translator for the current language.
            textMeshPro.text = "(" + $"{position.Position.x}" + "," + $"{position.Position.y}"
            + $") {TextTranslator.GetCurrentLanguageValue(UtilFunctions.GetCardinalDirectionTranslation(position.CardinalDirection), 0, out hasFoundLanguageValue)}";
        }

    }
}
