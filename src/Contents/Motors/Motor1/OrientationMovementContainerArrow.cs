/*
 * Colours an arrow's background image by its state, green when highlighted and pale cream when
 * regular, using a fixed table. Both enum values have an entry, so the lookup in SetArrowState
 * finds a colour for either state.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class OrientationMovementContainerArrow : MonoBehaviour
    {
        public enum ArrowStateType { Hilighted, Regular }
        [SerializeField] private Image _backgroundImage;
        private Dictionary<ArrowStateType, Color> ARROW_STATE_COLORS = new Dictionary<ArrowStateType, Color>() {
                { ArrowStateType.Hilighted, new Color(0.1f, 1f, 0.1f) },
                { ArrowStateType.Regular, new Color(1f, 0.96f, 0.83f) },
        };

        public void SetArrowState(ArrowStateType arrowStateType) => _backgroundImage.color = ARROW_STATE_COLORS[arrowStateType];
    }
}
