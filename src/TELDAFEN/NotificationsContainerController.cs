/*
 * Holds one container, with Instance set in Awake, that creates each notification from the prefab
 * as its own first child and starts its drop animation, using either a text with parameters or
 * plain text.
 */
using UnityEngine;
using TMPro;

namespace TELDAFEN
{
	public class NotificationsContainerController : MonoBehaviour
	{
		//Prefab to instantiate

		[SerializeField]
		private GameObject _notificationPrefab;
		
		//Singleton
		public static NotificationsContainerController Instance { get; private set; }
		private void Awake()
		{
			Instance = this;
		}
		//Called from other controllers (PictogramContainer, AnswerContainer) to launch a notification
		public void NewNotification(string newText, string[] parameters=null)
		{
			GameObject notification = Instantiate(_notificationPrefab,transform);
			// As the first sibling, the newest notification comes before older ones in the
			// container's child order, for example at the top of a vertical layout.
			notification.transform.SetAsFirstSibling();
			notification.GetComponent<NotificationMessageController>().PlayDownAnimation(newText, parameters);
		}
		
		public void NewSimpleTextNotification(string text)
		{
			GameObject notification = Instantiate(_notificationPrefab,transform);
			notification.transform.SetAsFirstSibling();
			notification.GetComponent<NotificationMessageController>().PlaySimpleTextDownAnimation(text);
		}
	}

}
