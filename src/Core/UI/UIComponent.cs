/*
 * Base for UI controls. It forwards pointer down, up, click, enter and exit as events, which are
 * suppressed while the control is locked. Locking is counted: the first Lock fades child images
 * and texts to 0.4 alpha and disables their raycasts, and the final Unlock restores full alpha.
 * Subclasses react to new Inputs by overriding OnInputsAreSet.
 */
using static Definitions.General;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.UI;

namespace Core.UI
{
	public class UIComponent : MonoBehaviour, 	IPointerDownHandler, 
	                                       		IPointerClickHandler, 
												IPointerUpHandler, 
												IPointerEnterHandler,
	                                       		IPointerExitHandler
	{
		/// <summary>
		/// Private and fixed to true, so whether locking changes the visuals depends only on
		/// _disableLockTransparency.
		/// </summary>
		private bool ManageLockOnHover { get; } = true;
		/// <summary>
		/// Every assignment, including null or the same object, calls OnInputsAreSet.
		/// </summary>
		public object Inputs
		{
			get => _inputs;
			set
			{
				_inputs = value;
				OnInputsAreSet();
			}
		}

		object _inputs;
	
		public event VoidDelegate OnPointerClickEvent;
		public event VoidDelegate OnPointerDownEvent;
		public event VoidDelegate OnPointerUpEvent;
		public event VoidDelegate OnPointerEnterEvent;
		public event VoidDelegate OnPointerExitEvent;

		protected int LockingUsers { get; set; }
		public bool IsLocked => LockingUsers != 0;

		[SerializeField]
		bool _disableLockTransparency;

		public virtual void Lock()
		{
			LockingUsers++;
			if (LockingUsers == 1 && ManageLockOnHover && !_disableLockTransparency)
			{
				Image[] images = GetComponentsInChildren<Image>();
				TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();

				for (int i = 0; i < images.Length; i++)
				{
					// Stops at the first image tagged Button Shadow. That image, and all images
					// after it in GetComponentsInChildren order, keep their colour and raycast
					// state.
					if(images[i].transform.CompareTag("Button Shadow"))
						break;
					
					var col = images[i].color; 
					col.a = 0.4f;
					
					images[i].color = col;
					images[i].raycastTarget = false;
				}

				for (int i = 0; i < texts.Length; i++)
				{
                    var col = texts[i].color;
                    col.a = 0.4f;
					texts[i].color = col;
					texts[i].raycastTarget = false;
				}
			}
		}

		public virtual void Unlock()
		{
			// Restores alpha to 1, not to each graphic's alpha from before locking, so graphics
			// that started translucent end up opaque.
			LockingUsers--;
			if (LockingUsers == 0 && ManageLockOnHover && !_disableLockTransparency)
			{
				Image[] images = GetComponentsInChildren<Image>();
				TextMeshProUGUI[] texts = GetComponentsInChildren<TextMeshProUGUI>();
				for (int i = 0; i < images.Length; i++)
				{
					if(images[i].transform.CompareTag("Button Shadow"))
						break;
					
					var col = images[i].color;
					col.a = 1f;
					
					images[i].color = col;
					images[i].raycastTarget = true;
				}

				for (int i = 0; i < texts.Length; i++)
				{
					var col = texts[i].color;
					col.a = 1f;
					texts[i].color = col;
					texts[i].raycastTarget = true;
				}
			}
		}
	
		public void OnPointerClick(PointerEventData eventData)
		{
			// A locked control drops pointer events even when subscribers exist.
			if (OnPointerClickEvent != null && !IsLocked)
				OnPointerClickEvent();
		}
	
		public void OnPointerDown(PointerEventData eventData)
		{
			if (OnPointerDownEvent != null && !IsLocked)
				OnPointerDownEvent();
		}
	
		public void OnPointerEnter(PointerEventData eventData)
		{
			if (OnPointerEnterEvent != null && !IsLocked)
				OnPointerEnterEvent();
		}
	
		public void OnPointerExit(PointerEventData eventData)
		{
			if (OnPointerExitEvent != null && !IsLocked)
				OnPointerExitEvent();
		}
	
		public void OnPointerUp(PointerEventData eventData)
		{
			if (OnPointerUpEvent != null && !IsLocked)
				OnPointerUpEvent();
		}
	
		protected virtual void OnInputsAreSet() { }
	}
}
