/*
 * Runs the pre-session mood check. Awake hides the content and wires two buttons, and Open shows
 * it. The first option clicked logs an analytics event and sends the feeling, then plays the
 * upward transition, whose completion stops the fair session timer and starts the current
 * activity.
 */
using Contents.UI.Others;
using Core.Game.Fair;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using FeelingsRequests = Core.Game.GameRequests.GameRequestsController.FeelingsRequests;

namespace Core.CityBuilder
{
	public class FeelingsPresessionUIController : MonoBehaviour
	{
		[SerializeField] private GameObject _content;
		[SerializeField] private Button _goodOptionButton;
		[SerializeField] private Button _badOptionButton;
		
		[SerializeField] private TransitionPanelController _transitionPanel;
		
		/// <summary>
		/// Set on the first click and never cleared, so later clicks on either button return early
		/// for the lifetime of this component, including clicks made while the transition is still
		/// playing.
		/// </summary>
		private bool _isInTransition;

		public void Open()
		{
			_content.SetActive(true);
		}
		
		private void Awake()
		{
			_content.SetActive(false);	
			
			_goodOptionButton.onClick.AddListener((() =>
			{
				OnClickedOption(FeelingsRequests.PreSessionFeelingsRequest.FeelingType.Happy);
			}));

			_badOptionButton.onClick.AddListener((() =>
			{
				OnClickedOption(FeelingsRequests.PreSessionFeelingsRequest.FeelingType.Sad);
			}));
		}
		
		private void OnClickedOption(FeelingsRequests.PreSessionFeelingsRequest.FeelingType feelingType)
		{
			if (_isInTransition)
			{
				return;
			}

			GameController.LogEvent(GameController.CityAnalyticsEventType.city_motivation);
			_isInTransition = true;
			FeelingsRequests.SendPreSessionFeelings(feelingType);

			_transitionPanel.StartAnimation(TransitionPanelController.Direction.up,
				(() =>
				{
					FairSessionTimerController.Instance.StopTimer(false);
					Others.SessionController.StartCurrentActivity();
				}));		
			
		}
	}
}
