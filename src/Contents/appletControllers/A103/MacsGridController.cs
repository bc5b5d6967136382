/*
 * Spaces the row of Macs and relays their parent's move animation. StartAnimation passes a trigger
 * to MacsParentAnimationController, and the subscription made in Awake re-raises that controller's
 * end event here as OnMacParentAnimationEnds.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Definitions;

namespace Contents.AppletControllers.A103
{
    public class MacsGridController : MonoBehaviour
    {
        [SerializeField] private HorizontalLayoutGroup _gridlayout;

        [SerializeField] private MacsParentAnimationController _animatorController;

        /// <summary>
        /// This is an exact float comparison, so any x offset left by the animation, however small,
        /// counts as not the Mac view.
        /// </summary>
        public bool IsMacView => this.transform.position.x == 0;

        public event UnityAction OnMacParentAnimationEnds;

        private const float THREE_MACS_SPACING = 50;
        private const float FOUR_MACS_SPACING = 5;

        #region Unity Methods
        private void Awake()
        {
            _animatorController.OnMacParentAnimationEnds += OnMoveAnimationEnds;
        }

        #endregion

        /// <summary>
        /// Four Macs get the tight spacing; every other count, including zero, gets the wide one.
        /// </summary>
        public void AdaptMacsToScreen(int activeMacs)
        {
            if (activeMacs == 4)
            {
                _gridlayout.spacing = FOUR_MACS_SPACING;
            }
            else
            {
                _gridlayout.spacing = THREE_MACS_SPACING;
            }
        }

        private void OnMoveAnimationEnds()
        {
            OnMacParentAnimationEnds?.Invoke();
        }

        public void StartAnimation(MacsAnimations trigger)
        {
            _animatorController.StartAnimation(trigger);
        }
    }
}
