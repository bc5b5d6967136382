/*
 * Keeps the drag button hidden until Event_faseOne, which shows it and raises OnFaseOne for
 * A27Controller to advance the tutorial.
 */
using UnityEngine;

public class MelonTutorialController : MonoBehaviour
{
    [SerializeField]
    private GameObject _draggButton;
    private void Start()
    {
        _draggButton.SetActive(false);
    }
    public void Event_faseOne()
    {
        _draggButton.SetActive(true);
        OnFaseOne.Invoke();
    }

    public delegate void MelonFaseOne();
    public event MelonFaseOne OnFaseOne;
}
