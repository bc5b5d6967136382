/*
 * Base for fair activity scenes: it shows the time-up panel when the fair session is not, or is no
 * longer, running. It also sends a finished activity's score to the server and opens the
 * completion panel with a star and gem value chosen from the reply. OnInit wires the completion
 * panel and its Back, Repeat and Next buttons, then either shows the finish panel at once or
 * subscribes to FairSessionTimerExpired. Callers report a result through ManageFairActivityResult,
 * and the score is kept in _activityScore until the asynchronous CompleteFairLevel callback reads
 * it. The buttons go through an up transition to FairSession, which loads the fair home, the same
 * activity or the next pack.
 */
namespace Core.Game.Fair
{
    using Contents;
    using global::Contents.UI.Others;
    using Data;
    using EventManager;
    using UnityEngine;
    using GameRequests;

    public abstract class FairApplet : Applet
    {
        [Header("Fair components")]
        [SerializeField]
        private FairCompletionPanel _fairCompletionPanel;

        [SerializeField]
        private UI.Components.UITransitionPanelComponent UITransitionPanelComponent;

        [SerializeField]
        private FairStartSessionController _fairStartSessionController;

        public FairStartSessionController FairStartSessionController => _fairStartSessionController;

        /// <summary>
        /// Score from the last ManageFairActivityResult call, held so that CompleteFairLevel can
        /// pick the panel value when the server answers.
        /// </summary>
        private ActivityScore _activityScore;
        /// <summary>
        /// These values reach the completion panel as ints. The gem cases are negative, so they
        /// never overlap the plain ActivityScore values 1 to 3.
        /// </summary>
        private enum CompletePanelStatus
        {
            TwoStarsAndGem = -2,
            OneStarAndGem = -1,
            OneStar = 1,
            TwoStars = 2,
            TwoStarsNewGem = 3,
        }
        
        /// <summary>
        /// When no gem was held before, these values are cast to int and sent to the panel
        /// unchanged, so Perfect (3) lands on CompletePanelStatus.TwoStarsNewGem.
        /// </summary>
        public enum ActivityScore
        {
            Lowest = 1,
            Medium = 2,
            Perfect = 3,
        }
        
        protected override void OnInit()
        {
            base.OnInit();
            
            _fairCompletionPanel.Init(this);
            OverrideCompletionPanelButtons();

            // When the session has already ended, no listener is added, so this instance reacts to
            // no later expiry event.
            if (FairSession.IsFairSessionActive == false)
            {
                // We trigger the OnFairSessionTimerExpired immediately so the time is up screen appears
                OnFairSessionTimerExpired(null);
                return;
            }

            // We listen to the event that gets triggered when the fair session time is up
            EventManager.AddListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            // Unsubscribes so that a later expiry event does not call the handler of a destroyed
            // applet.
            EventManager.RemoveListener<FairSessionTimerExpired>(OnFairSessionTimerExpired);
        }

        protected override void LogAnalyticsActivityStart()
        {
            Home.FairHomeController.LogEvent(FairSession.FairGeneralEventTypes.levelPlay_, FairSession.CurrentFairSession.GroupId);
        }


        /// <summary>
        /// OnInit calls this with null, so the event argument must not be read here. Init must come
        /// before OpenFinishSessionPanel so that the panel's enter button already returns to the
        /// city when the panel is shown.
        /// </summary>
        private void OnFairSessionTimerExpired(FairSessionTimerExpired e)
        {
            _fairStartSessionController.Init();
            _fairStartSessionController.OpenFinishSessionPanel();
        }

        /// <summary>
        /// The pack number goes back to the server in the API's 1-based form: a stored
        /// FirstPackInList of 4 is sent as 5. Only Perfect is flagged as perfect, and the reply
        /// arrives in CompleteFairLevel.
        /// </summary>
        public void ManageFairActivityResult(ActivityScore score)
        {
            _activityScore = score;
            GameRequestsController.FairRequests.CompleteFairLevel(
                FairSession.CurrentFairSession.GroupId,
                FairSession.CurrentFairSession.FirstPackInList + 1,
                _activityScore == ActivityScore.Perfect,
                CompleteFairLevel);
        }

        private void CompleteFairLevel(CompleteFairLevelResponseStatus responseStatus, GameRequestsController.FairRequests.CompleteFairLevelResponseData responseData)
        {
            // Only Ok and KnownError are handled; any other general code leaves the panel closed.
            switch (responseStatus.GeneralStatusCode)
            {
                case BaseResponseStatus.GeneralStatusCodes.Ok:
                {
                    // The specific code is read as the OK enum only because the general code is
                    // Ok.
                    CompleteFairLevelResponseStatus.OkStatusCodes okStatus = (CompleteFairLevelResponseStatus.OkStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();

                    // Clearing and re-adding the listeners keeps repeated completions from
                    // stacking handlers on the same buttons.
                    OverrideCompletionPanelButtons();

                    switch (okStatus)
                    {
                        // Only this code copies the server's gem and coin totals into the local
                        // account. Other OK codes are logged, and no panel opens for them.
                        case CompleteFairLevelResponseStatus.OkStatusCodes.ActivityCompleted:
                            AccountData.User.gems = responseData.currencyEntity.gems;
                            AccountData.User.coins = responseData.currencyEntity.coins;

                            // Example: Lowest with an already held gem gives -1, and Medium or
                            // Perfect gives -2. Without a held gem, Medium gives 2.
                            if (responseData.previouslyHadGem)
                            {
                                // Negative numbers mean duplicated gem, positive mean new gem char
                                int numberChar = _activityScore == ActivityScore.Lowest
                                    ? (int)CompletePanelStatus.OneStarAndGem
                                    : (int)CompletePanelStatus.TwoStarsAndGem;
                                _fairCompletionPanel.ActivatePanel(numberChar);
                            }
                            else
                            {
                                _fairCompletionPanel.ActivatePanel((int) _activityScore);
                            }

                            break;

                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                }
                    break;

                case BaseResponseStatus.GeneralStatusCodes.KnownError:

                    CompleteFairLevelResponseStatus.ErrorStatusCodes kStatus = (CompleteFairLevelResponseStatus.ErrorStatusCodes) responseStatus.GetSpecificStatusCodeAsEnum();
                    switch (kStatus)
                    {
                        case CompleteFairLevelResponseStatus.ErrorStatusCodes.ActivityNotUnlocked:
                            Debug.LogError("Tried to complete a Fair activity that was not unlocked");
                            break;

                        default:
                            GameRequestsController.LogUnhandledStatusCode(responseStatus);
                            break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Each button starts the up transition, and its scene load runs only in the transition's
        /// callback.
        /// </summary>
        private void OverrideCompletionPanelButtons()
        {
            _fairCompletionPanel.ClearButtonOnClickListeners();
            
            _fairCompletionPanel.BackButton.onClick.AddListener(() => UITransitionPanelComponent.StartAnimation(TransitionPanelController.Direction.up,
                () =>
                {
                    FairSession.ReturnToFairHome();
                }));

            _fairCompletionPanel.RepeatButton.onClick.AddListener(() => UITransitionPanelComponent.StartAnimation(TransitionPanelController.Direction.up,
                () =>
                {
                    FairSession.LoadCurrentFairActivity();
                }));

            _fairCompletionPanel.NextButton.onClick.AddListener(() => UITransitionPanelComponent.StartAnimation(TransitionPanelController.Direction.up,
                () =>
                {
                    // Next drops the current pack first and falls back to the fair home when no
                    // packs remain.
                    FairSession.LoadNextFairActivity();
                }));
        }
    }
}
