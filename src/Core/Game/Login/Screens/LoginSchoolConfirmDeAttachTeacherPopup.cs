/*
 * Confirmation popup for detaching a teacher: ShowPopup stores the teacher and activates the
 * object. Confirm hides the popup and then raises OnConfirm with that teacher, while Cancel only
 * hides it.
 */
#region
using System;
using Core.Game.Entities.UserManagement;
using UnityEngine;
using UnityEngine.UI;
#endregion

namespace Core.Game.Login.Screens
{
  public class LoginSchoolConfirmDeAttachTeacherPopup : MonoBehaviour
  {
    [SerializeField]
    private Button ConfirmDeAttachButton;

    [SerializeField]
    private Button CancelDeAttachButton;

    private Teacher _teacher;

    public event Action<Teacher> OnConfirm;

    public void ShowPopup( Teacher teacher )
    {
      _teacher = teacher;
      gameObject.SetActive( true );
    }

    private void OnEnable()
    {
      // Removing before adding avoids stacking a second handler on a button; both handlers
      // unregister again when the popup closes, and the next ShowPopup re-enables and re-registers
      // them.
      ConfirmDeAttachButton.onClick.RemoveListener( ConfirmDeAttach );
      CancelDeAttachButton.onClick.RemoveListener( CancelDeAttach );
      ConfirmDeAttachButton.onClick.AddListener( ConfirmDeAttach );
      CancelDeAttachButton.onClick.AddListener( CancelDeAttach );
    }

    private void ConfirmDeAttach()
    {
      ConfirmDeAttachButton.onClick.RemoveListener( ConfirmDeAttach );
      CancelDeAttachButton.onClick.RemoveListener( CancelDeAttach );
      gameObject.SetActive( false );
      OnConfirm?.Invoke( _teacher );
    }

    private void CancelDeAttach()
    {
      ConfirmDeAttachButton.onClick.RemoveListener( ConfirmDeAttach );
      CancelDeAttachButton.onClick.RemoveListener( CancelDeAttach );
      gameObject.SetActive( false );
    }
  }
}
