/*
 * Shows and hides a trash area through its Animator's Show bool. Start hides it, ShowTrash and
 * EnableTrash both set Show true, and HideTrash sets it false. DragRemoveSelectedComponents
 * destroys the base-ten gadget's reglets and deletes the vertical operation, passing true.
 */
using UnityEngine;
using UnityEngine.Events;
using OperacionsVerticals;
using Contents.Widgets.Base10;
using Core.ManipulativeZone;

public class DragTrashElementsUI : MonoBehaviour
{
    private Animator _animator;
    [SerializeField] private UIWidgetsComponent _widgetsComponent;
    [SerializeField] private Base10Gadget _base10;
    [SerializeField] private OperacionsVeticalsGlobal_Controller _operacioVertical;

    private BoxCollider2D _collider;

    private void Start()
    {
        InitVariables();
    }

    private void InitVariables()
    {
        _animator = GetComponent<Animator>();
        _collider = GetComponent<BoxCollider2D>();
        // Starting hidden means ShowTrash or EnableTrash must be called before the area appears.
        _animator.SetBool("Show", false);
    }
    public void ShowTrash()
    {
        _animator.SetBool("Show", true);
    }

    public void HideTrash()
    {
        _animator.SetBool("Show", false);
    }

    public void EnableTrash()
    {
        _animator.SetBool("Show", true);
    }

    private void DragRemoveSelectedComponents()
    {
        _base10.DestroyReglets();
        _operacioVertical.DeleteOperation(true);
    }
}
