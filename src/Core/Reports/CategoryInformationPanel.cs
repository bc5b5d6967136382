/*
 * Shows one category row of a report: a translated name, then a bar of images that are first all
 * painted in the background colour of `CurrentCategory`. After waiting for the end of the frame,
 * the first value × 10 images turn to the highlight colour, one every 0.2 seconds.
 * `CurrentCategory` must be assigned before `SetPanelInformation`, because both colour passes read
 * from it.
 */
using System.Collections;
using Core.TranslationModule.Components;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Reports
{
    public class CategoryInformationPanel : MonoBehaviour
    {
        [SerializeField] 
        private TextMeshProUGUI _text;
        [SerializeField] 
        private Image[] _images;
        private EvolutionPanel _currentCategory;

        public EvolutionPanel CurrentCategory
        {
            get => _currentCategory;
            set => _currentCategory = value;
        }

        public void SetPanelInformation(string id, float value)
        {
            this.gameObject.SetActive(true);
            // If the id has no translation, the raw id is shown instead.
            var textNotFound = TextTranslator.GetCurrentLanguageValue(id, 2, out var succeed, false);
            
            if (succeed) _text.text = textNotFound;
            else _text.text = id;

            for (int i = 0; i < _images.Length; i++)
            {
                _images[i].color = _currentCategory.AestheticsValues.BackgroundColor;
            }
            
            StartCoroutine(WaitUntilActive(value));
        }
        
        private IEnumerator WaitUntilActive(float value)
        {
            yield return new WaitForEndOfFrame();
            // The 0–1 grade becomes a count of images to highlight, truncated toward zero. For
            // example, 0.75 gives 7.5, which becomes 7.
            StartCoroutine(FillImagesCoroutine((int)System.Math.Truncate(value * 10)));
        }

        private IEnumerator FillImagesCoroutine(int value)
        {
            for (int i = 0; i < value; i++)
            {
                _images[i].color = _currentCategory.AestheticsValues.HighlightColor;
                yield return new WaitForSeconds(0.2f);
            }
        }
    }
}
