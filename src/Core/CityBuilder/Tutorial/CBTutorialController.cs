/*
 * Runs the first-visit guidance for the city scene: an optional parents-zone tour, a city tutorial
 * that steers the player to the shop, and a fair tutorial shown while a fair session is active.
 * Init uses GetShouldStartTutorial to pick which to show, and the tour and city tutorial take
 * precedence over the fair one. While a flow runs, the camera and pickable system are locked. The
 * city and fair flows fade in a dimmed background before showing their first step. The city flow
 * ends through NextStep and then OnShopOpened, and the fair flow ends through FinishFairTutorial
 * or the fair timer event.
 */
using Core.Game.Data;
using Core.Game.Fair;
using Core.Game.GameRequests;
using Core.Game.Tour;
using Core.Others;
using Core.TranslationModule.Components;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Core.CityBuilder.Tutorial
{
    using EventManager = Core.EventManager.EventManager;

    public class CBTutorialController : MonoBehaviour
    {
        public enum TutorialType
        {
            City,
            Fair,
            ParentsZone
        }

        /// <summary>
        /// Combined with the user id so each account keeps its own fair-tutorial flag, for example
        /// hasPlayedFairTutorial_42 for user id 42.
        /// </summary>
        private const string PLAYED_FAIR_TUTORIAL_KEY = "hasPlayedFairTutorial";
        /// <summary>
        /// Read with a default of 1, so the tour stays pending until Init writes 0; the key carries
        /// no user id, so the tour plays once per device.
        /// </summary>
        private const string PARENTS_ZONE_TOUR_SHOULD_START = "PARENTS_ZONE_TOUR";
        
        [SerializeField] private GameObject _content;
        [SerializeField] private GameObject _fairContent;
        [SerializeField] private Image _backgroundImage;
        [SerializeField] private List<GameObject> _tutorialSteps;
        [SerializeField] private List<GameObject> _fairTutorialSteps;
        [SerializeField] private TextTranslator _composedTutorialText;
        [SerializeField] private TextTranslator _composedFairTutorialText;
        [SerializeField] private Button _nextStepButton;
        [SerializeField] private Button _nextFairStepButton;
        /// <summary>
        /// Seconds the background takes to go from fully opaque to half transparent in FadeIn.
        /// </summary>
        [SerializeField] private float _fadeInTime;

        [SerializeField] private Canvas _mapButtonCanvas;
        [SerializeField] private Canvas _shopButtonCanvas;

        [SerializeField] private Transform _fairTransform;
        
        [SerializeField] private TourController _parentsZoneTour;

        private int _currentStep;
        /// <summary>
        /// Set once FinishFairTutorial has run, so the timer-expiry handler does not finish the
        /// fair tutorial a second time.
        /// </summary>
        private bool _isClosedManualy;
        
        public void Init()
        {
            bool shouldStartCityTutorial = GetShouldStartTutorial(TutorialType.City);
            bool shouldStartFairTutorial = GetShouldStartTutorial(TutorialType.Fair);
            bool shouldStartParentsZoneTour = GetShouldStartTutorial(TutorialType.ParentsZone);
            

            // City tutorial and parents-zone tour are checked first, so the fair tutorial is only
            // considered when neither is due.
            if (shouldStartCityTutorial || shouldStartParentsZoneTour)
            {
                if (shouldStartParentsZoneTour)
                {
                    Debug.Log($"Initialized encrytped player prefs:{Utils.EncryptedPlayerPrefs.IsInitialized()}");
                    // Cleared before the tour plays, so leaving mid-tour still counts it as shown.
                    PlayerPrefs.SetInt(PARENTS_ZONE_TOUR_SHOULD_START, 0);
                    GameController.Instance.CameraController.LockCamera();
                    GameController.Instance.PickableSystem.Locked = true;
                    _parentsZoneTour.EnableTour(0f, () =>
                    {
                        GameController.Instance.PickableSystem.Locked = false;
                        GameController.Instance.CameraController.UnlockCamera();
                        // The city tutorial waits for the tour's completion callback so the two
                        // never overlap; the return below keeps it from also starting at once.
                        if (shouldStartCityTutorial)
                        {
                            ShowTutorialCity();
                        }
                    });
                    return;
                }
                ShowTutorialCity();
            }
            else if (shouldStartFairTutorial)
            {
                // Pans the camera toward the fair so the tutorial opens with it in view.
                GameController.Instance.CameraController.MoveTo(_fairTransform.position, 1, 1, null);
                // Lets the fair tutorial close itself if the fair session times out while it is
                // still on screen.
                EventManager.AddListener<FairSessionTimerExpired>(ForceFinishFairTutorial);
                // The flag is stored as soon as the tutorial starts, so it is not offered again
                // even if the player never finishes it.
                StoreHasPlayedTutorial();
                GameController.Instance.CameraController.LockCamera();
                GameController.Instance.PickableSystem.Locked = true;
                _fairContent.SetActive(true);
                // Both button canvases drop to order 0 while the overlay shows; the finish path
                // puts the map canvas back to 1.
                _shopButtonCanvas.sortingOrder = 0;
                _mapButtonCanvas.sortingOrder = 0;
                StartCoroutine(FadeIn(()=>
                {
                    _fairTutorialSteps[0].SetActive(true);
                    _composedFairTutorialText.Parameters = new[] { AccountData.User.name };
                    _nextFairStepButton.interactable = true;
                }));
            }
            else
            {
                // No tutorial is due: hide the content and set the canvases to their normal
                // orders, shop 0 and map 1.
                _content.SetActive(false);
                _shopButtonCanvas.sortingOrder = 0;
                _mapButtonCanvas.sortingOrder = 1;
            }
        }

        /// <summary>
        /// Moves the city tutorial from its first to its second step, so _tutorialSteps needs at
        /// least two entries. Raising the shop canvas to order 10 draws the shop button above
        /// lower-ordered canvases, and OnShopOpened then ends the tutorial.
        /// </summary>
        public void NextStep()
        {
            _tutorialSteps[0].SetActive(false);
            _tutorialSteps[1].SetActive(true);
            _nextStepButton.gameObject.SetActive(false);
            _shopButtonCanvas.sortingOrder = 10;
        }
        
        public void FinishFairTutorial()
        {
            _isClosedManualy = true;
            _fairTutorialSteps[0].SetActive(false);
            _fairContent.SetActive(false);
            GameController.Instance.CameraController.UnlockCamera();
            GameController.Instance.PickableSystem.Locked = false;
            _shopButtonCanvas.sortingOrder = 0;
            _mapButtonCanvas.sortingOrder = 1;
        }
        
        /// <summary>
        /// Unsubscribes on the first expiry event and only finishes the tutorial if the player has
        /// not already closed it.
        /// </summary>
        private void ForceFinishFairTutorial(FairSessionTimerExpired data)
        {
            EventManager.RemoveListener<FairSessionTimerExpired>(ForceFinishFairTutorial);
            if(!_isClosedManualy)
                FinishFairTutorial();
        }

        /// <summary>
        /// Ends the city tutorial when the shop opens, undoing the locks and canvas orders set by
        /// ShowTutorialCity.
        /// </summary>
        public void OnShopOpened()
        {
            GameController.Instance.CameraController.UnlockCamera();
            GameController.Instance.PickableSystem.Locked = false;
            _content.SetActive(false);
            _shopButtonCanvas.sortingOrder = 0;
            _mapButtonCanvas.sortingOrder = 1;
        }

        private void ShowTutorialCity()
        {
            GameController.Instance.CameraController.LockCamera();
            GameController.Instance.PickableSystem.Locked = true;
            _content.SetActive(true);
            _shopButtonCanvas.sortingOrder = 0;
            _mapButtonCanvas.sortingOrder = 0;
            StartCoroutine(FadeIn(() =>
            {
                FirstStep();
            }));
        }
        
        /// <summary>
        /// Lerps the background alpha from 1 to 0.5 and keeps its color, then invokes callback. The
        /// alpha is written before finished is tested, and Lerp clamps its factor, so the last pass
        /// lands at exactly 0.5. For example, with _fadeInTime of 2 the alpha is 0.75 after 1
        /// second. The callback runs one frame after that last write.
        /// </summary>
        private IEnumerator FadeIn(Action callback)
        {
            bool finished = false;
            
            float elapsedTime = 0;
            while (!finished)
            {
                _backgroundImage.color = new Color(_backgroundImage.color.r, _backgroundImage.color.g, _backgroundImage.color.b,
                    Mathf.Lerp(1, 0.5f, elapsedTime / _fadeInTime));
                finished = elapsedTime >= _fadeInTime;
                yield return null;
                elapsedTime += Time.deltaTime;
            }
            callback?.Invoke();
        }

        private void FirstStep()
        {
            _tutorialSteps[0].SetActive(true);
            // Passes the user's name as the parameter of the translated tutorial text.
            _composedTutorialText.Parameters = new[] { AccountData.User.name };
            _nextStepButton.interactable = true;
        }

        public bool GetShouldStartTutorial(TutorialType tutorialType)
        {
            // An enum value without a case keeps this false.
            var result = false;
            switch (tutorialType)
            {
                case TutorialType.City:
                    // The city tutorial is due only in the first session and only while no
                    // buildings are placed on the map.
                    result = SessionController.CurrentSession == 0 &&
                             GameController.Instance.MapController._mapBuildingsEntity.buildingEntities.Count == 0;
                    break;
                case TutorialType.Fair:
                    result = FairSession.IsFairSessionActive &&
                             !HasPlayedFairTutorialBefore();
                    break;
                case TutorialType.ParentsZone:
                    // Requires house data to exist and the tour flag to still be at its default of
                    // 1.
                    result = AccountData.HouseInformation != null &&
                             PlayerPrefs.GetInt(PARENTS_ZONE_TOUR_SHOULD_START, 1) == 1;
                    break;
            }

            return result;
        }

        private bool HasPlayedFairTutorialBefore()
        {
            return Utils.EncryptedPlayerPrefs.GetBool($"{PLAYED_FAIR_TUTORIAL_KEY}_{AccountData.UserId}", false);
        }

        private void StoreHasPlayedTutorial()
        {
            Utils.EncryptedPlayerPrefs.SetBool($"{PLAYED_FAIR_TUTORIAL_KEY}_{AccountData.UserId}", true);
        }
    }
}
