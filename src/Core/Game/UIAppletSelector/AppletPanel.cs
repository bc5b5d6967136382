/*
 * A UI panel that shows one activity: Set reparents a supplied composition under a fixed parent,
 * stretches it to fill, and shows the activity's codename, while Reboot destroys that composition
 * and clears the text and load effect. When AnimateOnceOnRefresh is set, OnRefreshEvent shrinks
 * the panel's width to zero over 0.4 seconds, then disables it and restores its size.
 */
using Core.Game.Entities.SessionsModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Core.Game.UIAppletSelector
{
	public class AppletPanel : MonoBehaviour
	{
		private const string REFRESH_ANIMATION_TRIGGER = "refresh";
		private const float SCALE_DOWN_ANIMATION_TOTAL_TIME = 0.4f;

		[SerializeField] private Transform _compositionParent;
		[SerializeField] private TextMeshProUGUI _nameField;
		[SerializeField] private GameObject _loadEffect;
		[SerializeField] private Animator _animator;

		private GameObject _composition;
		private Activity _activity;

		public Activity Activity => _activity;
		public bool AnimateOnceOnRefresh { get; set; }

		public void Reboot()
		{
			if (_composition != null)
			{
				Destroy(_composition);
			}
			_nameField.text = string.Empty;
			_activity = null;
			_loadEffect.SetActive(false);
		}

		/// <summary>
		/// A null composition is stored as is, but activity is read for its codename.
		/// </summary>
		public void Set(GameObject composition, Activity activity)
		{
			Enable();

			if (composition != null)
			{
				composition.transform.SetParent(_compositionParent);
				composition.transform.localScale = Vector3.one;
				var comPos = composition.transform.position;
				// Only depth is aligned to the panel; x and y are then fixed by the anchors below.
				comPos.z = transform.position.z;
				composition.transform.position = comPos;
				var rectTransform = composition.GetComponent<RectTransform>();
				// Anchors spanning 0 to 1 with zero position and size make the composition fill
				// the parent rect exactly.
				rectTransform.anchorMax = Vector2.one;
				rectTransform.anchorMin = Vector2.zero;
				rectTransform.anchoredPosition = Vector2.zero;
				rectTransform.sizeDelta = Vector2.zero;
				// As first sibling it is drawn before, so behind, the parent's other children.
				composition.transform.SetAsFirstSibling();
			}

			_composition = composition;
			_activity = activity;
			_nameField.text = activity.codename;
		}

		public void ManageLoadEffect(bool show)
		{
			_loadEffect.SetActive(show);
		}

		public void Enable()
		{
			gameObject.SetActive(true);
		}

		public void Disable()
		{
			gameObject.SetActive(false);
		}

		public void OnRefreshEvent()
		{
			if (AnimateOnceOnRefresh)
			{
				// Clearing the flag first makes later refresh events do nothing until it is set
				// again.
				AnimateOnceOnRefresh = false;
				StartCoroutine(ScaleDownAndDisableAnimation());
			}
		}

		private System.Collections.IEnumerator ScaleDownAndDisableAnimation()
		{
			var rectTransform = transform.GetComponent<RectTransform>();
			var layoutRectTransform = transform.parent.GetComponent<RectTransform>();
			var originalSizeDelta = rectTransform.sizeDelta;
			var initialWidth = rectTransform.sizeDelta.x;
			float timeFraction = 0;
			float elapsedTime = 0;
			while (timeFraction < 1)
			{
				// Example: at 0.2 s a 300-wide panel is 150 wide; the loop ends one frame after
				// the fraction reaches 1, when Lerp has clamped the width to 0.
				timeFraction = elapsedTime / SCALE_DOWN_ANIMATION_TOTAL_TIME;
				var newWidth = Mathf.Lerp(initialWidth, 0, timeFraction);
				rectTransform.sizeDelta = new Vector2(newWidth, rectTransform.sizeDelta.y);
				elapsedTime += Time.deltaTime;
				// Rebuilds the parent layout each frame so siblings move into the freed width.
				LayoutRebuilder.ForceRebuildLayoutImmediate(layoutRectTransform);
				yield return null;
			}
			Disable();
			// Restoring the width after disabling means the panel reappears at full size.
			rectTransform.sizeDelta = originalSizeDelta;
		}

		public void ShowRefreshAnimation()
		{
			_animator.SetTrigger(Animator.StringToHash(REFRESH_ANIMATION_TRIGGER));
		}
	}
}
