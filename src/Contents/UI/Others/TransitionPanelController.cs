/*
 * Plays a two-part screen transition. StartAnimation activates the up or down animator and stores
 * an optional callback. OnAnimationEnd, OnAnimationPreEnds and the PlaySound methods are public
 * hooks that raise events, run that callback or play clips through SoundManager.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.UI.Others
{
    public class TransitionPanelController : MonoBehaviour
    {
        [SerializeField]
        private Animator _upAnimator;
    
        [SerializeField]
        private Animator _downAnimator;

        [SerializeField]
        private AudioClip _sound_01;
        [SerializeField]
        private AudioClip _sound_02;
        [SerializeField]
        private AudioClip _sound_03;
        
        private UnityAction _lastCallback;

        public Animator DownAnimator => _downAnimator;

        public Animator UpAnimator => _upAnimator;

        public event Definitions.General.VoidDelegate OnAnimationEndEvent;
        public event UnityAction OnAnimationPreEndsEvent;

        public void StartAnimation(Direction direction, UnityAction callback = null)
        {
            if (direction == Direction.down)
            {
                DownAnimator.gameObject.SetActive(true);
            }
            else
            {
                // When the panel itself has to be switched on for an up transition, the down
                // animator is disabled so only the up animator plays.
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                    DownAnimator.enabled = false;
                }

                UpAnimator.gameObject.SetActive(true);
            }

            // Each call replaces the stored callback. OnAnimationEnd does not clear it, so a later
            // end without a new StartAnimation runs the same callback again.
            _lastCallback = callback;
        }

        public void OnAnimationEnd()
        {
            OnAnimationEndEvent?.Invoke();
            if (_lastCallback != null)
            {
                _lastCallback?.Invoke();
            }
        }

        public void OnAnimationPreEnds()
        {
            OnAnimationPreEndsEvent?.Invoke();
        }

        public void PlaySound_01()
        {
            if (_sound_01 != null)
            {
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySoundEffect(_sound_01,1);
                }
            }           
        }
        
        public void PlaySound_02()
        {
            if (_sound_02 != null)
            {
                if (SoundManager.Instance != null)
                {
                    // Unlike PlaySound_01, this uses SoundManager's default volume.
                    SoundManager.Instance.PlaySoundEffect(_sound_02);
                }
            }           
        }
        
        public void PlaySound_03()
        {
            if (_sound_03 != null)
            {
                if (SoundManager.Instance != null)
                {
                    SoundManager.Instance.PlaySoundEffect(_sound_03);
                }
            }           
        }
        
        public enum Direction
        {
            up,
            down
        }
    }
}
