/*
 * Opens and closes the student password panel. OpenPasswordPanel hands the success callback to the
 * year entry controller and then plays the Show trigger; HidePasswordPanel plays Hide.
 */
using UnityEngine;

public class StudentPasswordMediator : MonoBehaviour
{
    [SerializeField] private MultipleTextController _multipleTextController = null;
    [SerializeField] private Animator _studentPasswordAnimator = default;

    private int _showAnimationHash = default;
    private int _hideAnimationHash = default;

    private void Start()
    {
        _showAnimationHash = Animator.StringToHash("Show");
        _hideAnimationHash = Animator.StringToHash("Hide");
    }

    public void OpenPasswordPanel(System.Action passwordValidCallback = null)
    {
        // A null callback makes the controller load the settings scene after a valid year.
        _multipleTextController.SetCallback(passwordValidCallback);
        _studentPasswordAnimator.SetTrigger(_showAnimationHash);
    }

    public void HidePasswordPanel()
    {
        _studentPasswordAnimator.SetTrigger(_hideAnimationHash);
    }
}
