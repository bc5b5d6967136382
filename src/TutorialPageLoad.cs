/*
 * Fills one tutorial page. SetPageValues instantiates an optional page prefab as an active child
 * at the content holder's position and shows an optional image. It then passes the main text and
 * its optional parameters to the TextTranslator.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.TranslationModule.Components;

public class TutorialPageLoad : MonoBehaviour
{
    [SerializeField] private Image _pageImage;
    [SerializeField] private GameObject _pageContent;
    [SerializeField] private TextTranslator _pageMainText;
    private bool _characterTextEnabled;

    public void SetPageValues(Sprite image, GameObject page, string mainText, bool character = false, string characterText = null, string[] textParams = null)
    {
        if (page != null)
        {
            // Each call adds a new instance under the content holder without removing earlier
            // ones.
            GameObject tuto = Instantiate(page, _pageContent.transform.position, Quaternion.identity, _pageContent.transform);
            tuto.SetActive(value: true);
        }
        if (image != null)
        {
            // A null image keeps the sprite already shown.
            _pageImage.sprite = image;
        }

        if(image!=null)
        {
            _pageImage.sprite = image;
        }

        if(image!=null)
        {
            _pageImage.sprite = image;
        }

        if(image !=null)
        {
            _pageImage.sprite = image;
        }

        // The main text is always sent, with textParams possibly null.
        _pageMainText.SetImmediate(textParams == null ? mainText : mainText, textParams);
    }
}
