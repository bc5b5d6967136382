using System.Collections;
using UnityEngine;

namespace Contents.Tools
{
    /// <summary>
    /// A dashed line placed at its start point and turned towards a target; StartAnimation grows
    /// it until it reaches the target, then FinishedAnimation turns true.
    /// </summary>
    public class DashedLineController : MonoBehaviour
    {
        [SerializeField] private float _animationTime = 1f;

        private RectTransform _rectTransform;
        private bool _finishedAnimation;

        public bool FinishedAnimation => _finishedAnimation;

        private void Awake()
        {
            _rectTransform = GetComponent<RectTransform>();
        }

        public void StartAnimation(Transform target)
        {
            _finishedAnimation = false;
            StopAllCoroutines();
            StartCoroutine(GrowToTarget(target));
        }

        private IEnumerator GrowToTarget(Transform target)
        {
            // The length is taken in the line's parent space, where its width is measured.
            Vector3 start = transform.localPosition;
            Vector3 end = transform.parent != null ? transform.parent.InverseTransformPoint(target.position) : target.position;
            float length = ((Vector2)(end - start)).magnitude;
            for (float time = 0; time < _animationTime; time += Time.deltaTime)
            {
                SetLength(Mathf.Lerp(0, length, time / _animationTime));
                yield return null;
            }
            SetLength(length);
            _finishedAnimation = true;
        }

        private void SetLength(float length)
        {
            if (_rectTransform != null)
                _rectTransform.sizeDelta = new Vector2(length, _rectTransform.sizeDelta.y);
        }
    }
}
