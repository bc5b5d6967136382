/*
 * Plays a fixed-length flipbook on a renderer by swapping its main texture, then disables the
 * renderer and raises OnEffectEnds. DestroyAnimationCoroutine is non-null only while the flipbook
 * plays, and CubeView reads it to ignore clicks during destruction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class CubeDestroyer : MonoBehaviour, IBrickEffect
    {
        [SerializeField] private Renderer _renderer;
        [SerializeField] private Texture[] _textures;

        private const float ANIMATION_DURATION = 0.35f;
        public IEnumerator DestroyAnimationCoroutine { get; private set; }

        public event UnityAction OnEffectEnds;

        public void StartEffect()
        {
            // Resets to the first texture and cancels any running play, so a restart begins at
            // frame 0.
            StopEffect();
            DestroyAnimationCoroutine = DestroyAnimation();
            _renderer.gameObject.SetActive(true);
            _renderer.enabled = true;
            StartCoroutine(DestroyAnimationCoroutine);
        }

        private IEnumerator DestroyAnimation()
        {
            // Each texture gets an equal share of 0.35 s; with 7 textures each is shown for 0.05
            // s.
            var timeFraction = ANIMATION_DURATION / _textures.Length;
            var passedTime = 0f;
            var currentFrame = 0;

            // Float accumulation can leave passedTime just under the duration, so the frame index
            // also bounds the loop.
            while (passedTime < ANIMATION_DURATION && currentFrame < _textures.Length)
            {
                _renderer.material.mainTexture = _textures[currentFrame];
                yield return new WaitForSeconds(timeFraction);
                passedTime += timeFraction;
                currentFrame++;
            }
            _renderer.enabled = false;
            OnEffectEnds?.Invoke();
            DestroyAnimationCoroutine = null;
        }

        /// <summary>
        /// An early stop does not raise OnEffectEnds; only a completed play does.
        /// </summary>
        public void StopEffect()
        {
            _renderer.material.mainTexture = _textures[0];
            _renderer.gameObject.SetActive(false);

            if(DestroyAnimationCoroutine != null)
            {
                StopCoroutine(DestroyAnimationCoroutine);
                DestroyAnimationCoroutine = null;
            }
        }
    }
}
