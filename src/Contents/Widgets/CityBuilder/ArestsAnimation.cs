/*
 * Shows two renderers and scrolls their main texture every frame, one vertically and one
 * horizontally, until stopped. The running coroutine is kept in a field so that StopEffect can
 * halt it, hide both renderers and raise OnEffectEnds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class ArestsAnimation : MonoBehaviour, IBrickEffect
    {
        [SerializeField] private bool _verticalAnimation;
        [SerializeField] private Renderer _vrtRenderer;
        [SerializeField] private Renderer _hztRenderer;

        private IEnumerator _arestsAnimation;
        private const float ANIMATION_SPEED = 0.5f;
        private const string TEXTURE = "_MainTex";

        public event UnityAction OnEffectEnds;

        /// <summary>
        /// Restarting goes through StopEffect, so calling this while the scroll is already running
        /// raises OnEffectEnds once before the new loop begins.
        /// </summary>
        public void StartEffect()
        {
            StopEffect();
            _arestsAnimation = ArestsMovingAnimation();
            StartCoroutine(_arestsAnimation);
        }

        private IEnumerator ArestsMovingAnimation()
        {
            _vrtRenderer.gameObject.SetActive(true);
            _hztRenderer.gameObject.SetActive(true);

            while (true)
            {
                // The offset follows global time, not time since start: at Time.time 10 it is 5,
                // so a restart resumes mid-scroll.
                var offset = Time.time * ANIMATION_SPEED;

                _vrtRenderer.material.SetTextureOffset(TEXTURE, new Vector2(0, offset));
                _hztRenderer.material.SetTextureOffset(TEXTURE, new Vector2(offset, 0));
                yield return null;
            }
        }

        public void StopEffect()
        {
            // OnEffectEnds fires only when a running scroll is actually stopped.
            if (_arestsAnimation == null) return;
            StopCoroutine(_arestsAnimation);
            _arestsAnimation = null;

            _vrtRenderer.gameObject.SetActive(false);
            _hztRenderer.gameObject.SetActive(false);

            OnEffectEnds?.Invoke();
        }
    }
}
