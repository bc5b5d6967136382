/*
 * Keeps a scrollbar in step with a dropdown's option list and can play a sound whenever the bar
 * moves.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
namespace Contents.UI
{
    public class UIScrollSnap : MonoBehaviour
    {
        [SerializeField] private Scrollbar _scrollBar;
        [SerializeField] private ScrollRect _scrollRect;

        [SerializeField] private bool _enableScrollSound;
        [SerializeField] private AudioClip _scrollSound;
        [SerializeField] private TMP_Dropdown _dropDown;

        private int _lastSteps;

        private float _lastValue = 1;

        // Update is called once per frame
        void Update()
        {
            if (_lastValue != _scrollBar.value)
            {
                _lastValue = _scrollBar.value;
                if (_enableScrollSound)
                {
                    SoundManager.Instance.PlaySoundEffect(_scrollSound,1);
                }
            }
        }

        private void LateUpdate()
        {
            // The step count follows the option count, so the bar snaps once per option; the count
            // is compared every frame so changes are picked up.
            if (_dropDown.options.Count != _lastSteps)
            {
                _lastSteps = _dropDown.options.Count;
                _scrollBar.numberOfSteps = _lastSteps;
            }
        }


        public void ForceValueShow(float value)
        {
            // Callers pass 0 for the top, while the scroll rect's vertical position is 1 at the
            // top, so 0.25 becomes 0.75.
            _scrollRect.verticalNormalizedPosition = 1 - value;
        }
    }
}
