/*
 * Shows the post-session feedback panel. Open shows the content and stores a callback. Each of the
 * three option buttons, wired once in Awake, logs an analytics event, sends its feeling through
 * FeelingsRequests and then runs the stored callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using FeelingsRequests = Core.Game.GameRequests.GameRequestsController.FeelingsRequests;

namespace Core.CityBuilder
{
	public class FeelingsPostsessionUIController : MonoBehaviour
	{
		[SerializeField] private GameObject _content;
		[SerializeField] private Button _goodOptionButton;
		[SerializeField] private Button _badTooEasyOptionButton;
		[SerializeField] private Button _badTooHardOptionButton;

		/// <summary>
		/// Set only by Open. OnClickedOption invokes it without a null check, so Open must run
		/// before any option is clicked.
		/// </summary>
		private Action _callback;

		public void Open(Action callback)
		{
			_content.SetActive(true);
			_callback = callback;
		}
		private void Awake()
		{
			_goodOptionButton.onClick.AddListener((() =>
			{
				OnClickedOption(FeelingsRequests.PostSessionFeelingsRequest.FeelingType.Happy);
			}));

			_badTooEasyOptionButton.onClick.AddListener((() =>
			{
				OnClickedOption(FeelingsRequests.PostSessionFeelingsRequest.FeelingType.TooEasy);
			}));

			_badTooHardOptionButton.onClick.AddListener((() =>
			{
				OnClickedOption(FeelingsRequests.PostSessionFeelingsRequest.FeelingType.TooHard);
			}));
		}

		

		/// <summary>
		/// The order is analytics first, then the request, then the caller's continuation; the
		/// content is not hidden here.
		/// </summary>
		private void OnClickedOption(FeelingsRequests.PostSessionFeelingsRequest.FeelingType feelingType)
		{
			GameController.LogEvent(GameController.CityAnalyticsEventType.activity_motivation2);
			FeelingsRequests.SendPostSessionFeelings(feelingType);
			_callback();
		}
	}
}
