/*
 * Premium-popup button for curriculum activities. A click plays the injected press animation, logs
 * a locked-activity analytics event, and then runs the base popup behaviour.
 */
using System;
using Contents.AppletSelector;
using Core.Analytics;
using Core.Game.Data;
using Core.Premium.Popup;
using UnityEngine;
using Utils;

namespace Core.Curriculum
{
    public class ActivityItemButtonBehaviour : ShowPremiumPopUpSettingsButtonBehaviour
    {
        private Action _buttonAnimationAction;

        public void SetButtonAnimationAction(Action buttonAnimationAction)
        {
            _buttonAnimationAction = buttonAnimationAction;
        }

        protected override void OnButtonClicked()
        {
            // SetButtonAnimationAction must be called before the first click, because the delegate
            // is invoked without a null check.
            _buttonAnimationAction();
            AnalyticsHelper.LogEvent(TrackEventServicesType.Everything,
                AnalyticsHelper.EventType.family_programme_Section_Activity_Locked);
            base.OnButtonClicked();
        }
    }
}
