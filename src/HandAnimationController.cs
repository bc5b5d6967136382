/*
 * Moves a tutorial hand to the thousands, hundreds, tens or ones position and shows the matching
 * reglet, choosing by the current pack's settings on the A40_Controller. ActivateReglet reads the
 * controller's Result rather than a passed value, and DeactivateReglet hides all four.
 */
using UnityEngine;

public class HandAnimationController : MonoBehaviour
{
    [SerializeField] private A40_Controller _a40Controller;
    [SerializeField] private GameObject _reglet1000, _reglet100, _reglet10, _reglet1;
    [SerializeField] private Transform _position1000, _position100, _position10, _position1;
    private Vector3 _currentPosition;

    public void LoadTutorialHand(int result)
    {
        print($"CurrentReesult: {result}");
        if (_a40Controller._packInfo[_a40Controller.CurrentPack]._isThousands)
        {
            _currentPosition = _position1000.position;
        }
        else if (_a40Controller._packInfo[_a40Controller.CurrentPack]._minRndNumber >= 100)
        {
            _currentPosition = _position100.position;
        }
        else if (result / 10f >= 1)
        {
            _currentPosition = _position10.position;
        }
        else
        {
            _currentPosition = _position1.position;
        }

        // Moves the parent, so everything under it moves with the hand.
        transform.parent.position = _currentPosition;
    }

    public void DeactivateReglet()
    {
        _reglet1.SetActive(false);
        _reglet10.SetActive(false);
        _reglet100.SetActive(false);
        _reglet1000.SetActive(false);
    }

    public void ActivateReglet()
    {
        // Only the first matching reglet is turned on; ones shown earlier stay active unless
        // DeactivateReglet runs first.
        if (_a40Controller._packInfo[_a40Controller.CurrentPack]._isThousands) _reglet1000.SetActive(true);
        else if (_a40Controller.Result >= 100) _reglet100.SetActive(true);
        else if (_a40Controller.Result >= 10) _reglet10.SetActive(true);
        else _reglet1.SetActive(true);
    }
}
