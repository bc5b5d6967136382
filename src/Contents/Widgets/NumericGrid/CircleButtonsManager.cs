/*
 * Drives the numeric grid's row of circle buttons. Taps are forwarded to
 * NumericGridLayoutController, one circle can be given an enlarged, outlined look, and the
 * buttons' interactivity is switched on and off. Locks are counted, so nested LockAllButtons and
 * UnlockAllButtons pairs re-enable the buttons only after every lock is released. ResetButtons and
 * ForceUnlock drop the count straight to zero. Awake stores the component in a static field, and
 * Instance returns whichever instance awoke last.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.NumericGrid
{
    public class CircleButtonsManager : MonoBehaviour
    {
        #region PROPERTIES

        [SerializeField] private Image[] _circleImages;
        [SerializeField] private Button[] _circleButtons;

        private static CircleButtonsManager _instance;

        /// <summary>
        /// Number of outstanding LockAllButtons calls; the buttons become interactable again only
        /// when it returns to zero.
        /// </summary>
        private int _locks;
        
        [SerializeField] private Image[] _circleOutlines;
        [SerializeField] private RectTransform[] _circleRectTrans;

        public static CircleButtonsManager Instance { get { return _instance; } }

        public Image[] CircleImages { get { return _circleImages; } }

        #endregion PROPERTIES

        #region PUBLIC METHODS

        //Assinged by the inspector, must be public
        public void SelectCircle(int index)
        {
            if (NumericGridLayoutController.Instance != null)
            {
                NumericGridLayoutController.Instance.SelectCircle(index);
            }
        }

        public void ResetButtons()
        {
            for (int i = 0; i < _circleRectTrans.Length; i++)
            {
                // Every circle returns to 60 by 60 (120 / 2), a little smaller than the 65 by 65
                // from SelectEffect. Each index is also used on _circleOutlines, so that array
                // must be at least as long as _circleRectTrans.
                _circleRectTrans[i].sizeDelta = new Vector2(120f / 2f, 120f / 2f);
                _circleOutlines[i].enabled = false;
            }

            ForceUnlock();
        }

        public void SelectEffect(int index)
        {
            // index must be valid for both arrays; there is no bounds check, so an out-of-range
            // index throws.
            _circleRectTrans[index].sizeDelta = new Vector2(65f, 65f);
            _circleOutlines[index].enabled = true;
        }

        public void LockAllButtons()
        {
            // Each call adds a lock. After two LockAllButtons calls, one UnlockAllButtons leaves
            // the count at 1 and the buttons stay disabled.
            _locks++;
            for (int i = 0; i < _circleButtons.Length; i++)
            {
                _circleButtons[i].interactable = false;
            }
        }

        public void UnlockAllButtons()
        {
            _locks--;

            // The clamp stops surplus unlocks from pushing the count negative, which would make
            // later locks release early.
            if (_locks < 0)
                _locks = 0;

            if (_locks <= 0)
            {
                for (int i = 0; i < _circleButtons.Length; i++)
                {
                    _circleButtons[i].interactable = true;
                }
            }
        }

        public void ForceUnlock()
        {
            _locks = 0;
            for (int i = 0; i < _circleButtons.Length; i++)
            {
                _circleButtons[i].interactable = true;
            }
        }

        #endregion PUBLIC METHODS

        #region INTERNAL METHODS

        private void Awake()
        {
            _instance = this;
        }

        #endregion INTERNAL METHODS
    }
}
