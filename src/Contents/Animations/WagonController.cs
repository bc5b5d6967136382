/*
 * Drives a wagon that, once its world x reaches a reference point's x, plays a fill animation
 * chosen by the fruit count and then pulls every fruit object toward itself each frame. Enabling
 * starts a polling coroutine; on crossing it sets a flag that ends polling, starts the magnet
 * coroutine and raises OnMagnetStarted. SetFruits must run before crossing, because crossing reads
 * the list's Count. The magnet coroutine never ends on its own.
 */
using System.Collections;
using System.Collections.Generic;
using MyBox;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Animations
{
	public class WagonController : MonoBehaviour
	{
		public delegate void VoidDelegate();

		[SerializeField] private GameObject _imagesContainer;
		[SerializeField] private GameObject _startMagnetRefernecePoint;
		[SerializeField] private int _emptyAnimationAmount = 5;
		[SerializeField] private int _normalAnimationsAmount = 10;
		[SerializeField] private float _magnetEffectSpeed = 8;
		[SerializeField] private Animator _animator;
		private IEnumerator _wagonHasCrossTheLimit;
		private List<GameObject> _fruitsList;
		private bool _isWangonAcrossTheLimit;
		public event VoidDelegate OnMagnetStarted;

		private void OnEnable()
		{
			// Kept in a field so OnDestroy stops this same coroutine instance.
			_wagonHasCrossTheLimit = NotifyWagonHasCrossTheLimit();
			StartCoroutine(_wagonHasCrossTheLimit);
		}
		private void OnDestroy()
		{
			StopCoroutine(_wagonHasCrossTheLimit);
		}
		public void SetFruits(List<GameObject> fruitList, Sprite fruitType)
		{
			if (_fruitsList == null)
				_fruitsList = new List<GameObject>();

			_fruitsList = fruitList;

			SetWagonFruitSprite(fruitType);
		}
		public void Show()
		{
			gameObject.SetActive(true);
		}
		private void SetWagonFruitSprite(Sprite fruitType)
		{
			for (int i = 0, childCount = _imagesContainer.transform.childCount; i < childCount; i++)
			{
				// Every child of the container is expected to have an Image, and all get the same
				// sprite.
				_imagesContainer.transform.GetChild(i).GetComponent<Image>().sprite = fruitType;
			}
		}
		/// <summary>
		/// With the defaults 5 and 10: 3 fruits trigger Empty, 7 trigger Normal, 10 or more trigger
		/// Full.
		/// </summary>
		private void FillWagonAnimation(int fruitNumber)
		{
			if (fruitNumber < _emptyAnimationAmount)
			{
				_animator.SetTrigger("Empty");
				return;
			}
			if (fruitNumber < _normalAnimationsAmount)
			{
				_animator.SetTrigger("Normal");
				return;
			}
			_animator.SetTrigger("Full");
		}
		private IEnumerator NotifyWagonHasCrossTheLimit()
		{
			while (!_isWangonAcrossTheLimit)
			{
				if (CheckIfWagonHasCrossTheLimit())
				{
					// The flag is never cleared, so the trigger, magnet and event happen once, and
					// a later re-enable exits the loop at once.
					_isWangonAcrossTheLimit = true;
					FillWagonAnimation(_fruitsList.Count);
					StartCoroutine(MagnetFruitsToWagon());
					OnMagnetStarted?.Invoke();
				}
				yield return new WaitForEndOfFrame();
			}
		}
		private bool CheckIfWagonHasCrossTheLimit()
		{
			return gameObject.transform.position.x >= _startMagnetRefernecePoint.transform.position.x;
		}
		private IEnumerator MagnetFruitsToWagon()
		{
			while (true)
			{
				if (_fruitsList == null)
				{
					CrashlyticsHelper.LogException(new System.Exception("Hint for tractor magnet null: _fruitsList"));
					yield return null;
				}

				if (_fruitsList is not null)
				{
					for (int i = 0; i < _fruitsList.Count; i++)
					{
						var fruitTransform = _fruitsList[i].transform;
						// At speed 8 and 60 fps the factor is about 0.13, so each frame covers
						// about 13% of the remaining gap. Lerp clamps the factor to 1, and the
						// Vector2 result sets z to 0.
						fruitTransform.position = Vector2.Lerp(fruitTransform.position, this.gameObject.transform.position, _magnetEffectSpeed * Time.deltaTime);
					}
				}
				yield return new WaitForEndOfFrame();
			}				
		}
	}
}
