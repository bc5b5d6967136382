/*
 * Screen behaviour that returns to the last loaded scene or opens the web link held by its
 * translator button.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Others;
using Core.Others;

public class IAPUnableToPurchase : MonoBehaviour
{
    [SerializeField] private TextTranslatorButton _goToWeb;

    public void Back()
    {
        SceneLoader.LoadScene(SceneLoader.LastScene);
    }

    public void GoToWeb()
    {
        _goToWeb.OpenUrl();
    }
}
