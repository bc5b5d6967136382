/*
 * Animates a UI bar from its current size to a given percentage over a set time and writes the
 * rounded percentage into a text label each frame. It is a coroutine, meant to be run with
 * StartCoroutine.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.City
{
    public class CityLoader : MonoBehaviour
    {
        [SerializeField] private Image _barImage;
        [SerializeField] private TextMeshProUGUI _barTextField;

        public IEnumerator LoadBar(float percentage, float duration)
        {
            var t = 0f;
            float MIN_BAR_WIDTH = 74, MAX_BAR_WIDTH = 767.2f;
            RectTransform targetRectTransform = _barImage.rectTransform;
            // The bar's length is read from and written to the y component of sizeDelta, so every
            // "width" value here refers to that axis.
            var initialWidth = targetRectTransform.sizeDelta.y;
            Vector2 barSize = targetRectTransform.sizeDelta;
            // The percentage is taken of MAX_BAR_WIDTH, so 50 gives 383.6 units.
            var targetWidth = percentage * MAX_BAR_WIDTH / 100;
            while (t <= duration)
            {
                // During the animation the value is clamped to 74..767.2, so a target below 74
                // shows as 74 until the loop ends.
                barSize.y = Mathf.Clamp(Mathf.Lerp(initialWidth, targetWidth, t / duration), MIN_BAR_WIDTH, MAX_BAR_WIDTH);
                _barTextField.text = Mathf.Round((barSize.y / MAX_BAR_WIDTH) * 100) + "%";
                targetRectTransform.sizeDelta = barSize;
                t += Time.deltaTime;
                yield return null;
            }
            // After the last frame the exact target is applied, without the clamp.
            barSize.y = targetWidth;
            _barTextField.text = Mathf.Round((barSize.y / MAX_BAR_WIDTH) * 100) + "%";
            targetRectTransform.sizeDelta = barSize;
        }
    }
}
