using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// The angle marker placed on the rotation pin: its arc fills up to the rotated angle (a full
    /// turn fills it whole), clockwise for negative angles.
    /// </summary>
    public class AngleRepresentationController : MonoBehaviour
    {
        [SerializeField] private Image _arc;
        [SerializeField] private float _duration = 1f;

        public void StartAnimation(float rotationAngle)
        {
            gameObject.SetActive(true);
            StartCoroutine(FillArc(rotationAngle));
        }

        private IEnumerator FillArc(float rotationAngle)
        {
            if (_arc == null)
            {
                yield break;
            }

            var target = Mathf.Abs(rotationAngle) / 360f;
            _arc.fillClockwise = rotationAngle < 0;
            for (float t = 0; t < _duration; t += Time.deltaTime)
            {
                _arc.fillAmount = Mathf.Lerp(0, target, t / _duration);
                yield return null;
            }

            _arc.fillAmount = target;
        }
    }
}
