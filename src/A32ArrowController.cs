/*
 * Forwards pick-up and drop events from this arrow to _scriptActivitat32, passing its own
 * GameObject and number on pick-up.
 */
using Contents.AppletControllers.A32;
using UnityEngine;

public class A32ArrowController : MonoBehaviour
{
    [SerializeField] private A32Controller _scriptActivitat32;
    public void OnArrowSelectedGO(int num)
    {
        _scriptActivitat32.OnArrowSelectedGO(gameObject, num);
    }

    public void OnArrowDeselected()
    {
        _scriptActivitat32.OnArrowDeselected();
    }
}
