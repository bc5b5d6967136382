/*
 * Moves an object toward a target point on a repeating loop and puts it back where it started when
 * the object is disabled. LerpToPosition activates the object and starts the Lerp coroutine, which
 * eases toward the target, pauses for one second, snaps back to its starting point and then
 * repeats. OnDisable restores the position and clears the stored coroutine, so the next call
 * builds a fresh coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Contents.AppletControllers.A65;

namespace Contents.Widgets.LNBLocation
{
	public class HelpHandController : MonoBehaviour
	{
		[SerializeField] private A65Controller _a65Controller;

		/// <summary>
		/// Captured on the first step of Lerp and restored by OnDisable and by each loop restart.
		/// </summary>
		private Vector3 _helphandInitialPos;
		private Vector3 _finalPos;
		/// <summary>
		/// Kept between calls so a repeat call resumes the same enumerator instead of making a new
		/// one.
		/// </summary>
		IEnumerator _coroutine;

		public void LerpToPosition(Vector3 pos, bool back = false)
		{
			gameObject.SetActive(true);

			// When back is true the previous target is kept, so the pos argument is ignored.
			if (!back)
				_finalPos = pos;

			if (_coroutine == null)
				_coroutine = Lerp(_finalPos);
			
			StartCoroutine(_coroutine);
		}

		private void OnDisable()
		{
			transform.position = _helphandInitialPos;
			StopCoroutine(_coroutine);
			_coroutine = null;
		}

		IEnumerator Lerp(Vector3 position)
		{
			_helphandInitialPos = transform.position;
			float elapsedTime = 0;

			// Any point within 0.01 is also within 0.03, so the inner branch resets first and the
			// loop keeps going until OnDisable stops it, unless the start point itself lies within
			// 0.01 of the target.
			while (Mathf.Abs(transform.position.x - position.x) > 0.01f || Mathf.Abs(transform.position.y - position.y) > 0.01f)
			{
				// The step is taken from the current position, so the motion eases: at 1 s, t is
				// 0.1 and each frame covers a tenth of the gap that is left.
				transform.position = Vector3.Lerp(transform.position, position, elapsedTime / 10f);
				elapsedTime += Time.deltaTime;

				if (Mathf.Abs(transform.position.x - position.x) < 0.03f && Mathf.Abs(transform.position.y - position.y) < 0.03f)
				{
					yield return new WaitForSeconds(1f);
					transform.position = _helphandInitialPos;
					elapsedTime = 0;
				}
				yield return null;
			}
		}
	}
}
