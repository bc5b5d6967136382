/*
 * Runs a tour as an ordered list of pages. EnableTour initializes every page once with shared
 * callbacks, waits the given delay, shows the tour object and opens page zero. Pages report
 * completion through OnCompletedCurrentPage, which resets the current page and opens the next one,
 * or ends the tour after the last page; the exit callback ends it at once. Ending resets all
 * pages, hides the tour and invokes the caller's end callback once.
 */
using Core.EventManager;
using Core.Threedium;
using Allera.CleanProject.Scripts.Core.Game.Tour;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Core.Game.Tour
{
    [HelpURL("https://docs.example/tour#controller")]
    [RequireComponent(typeof(TourPageResources))]
    public class TourController : MonoBehaviour
    {
        public const string TOUR_CANVAS_LAYER = "Tour";

        [SerializeField]
        private TourPageResources _tourPageResources;
        [SerializeField]
        private GameObject _tourObject;
        [SerializeField]
        private TourPage[] _tourPages;

        private int _currentPage;
        private bool _initialized;
        public bool IsActive { get { return _initialized; } }

        private UnityAction _onEndCallback;

        /// <summary>
        /// Ignored while a tour is running; IsActive turns true immediately, before the delay has
        /// passed.
        /// </summary>
        public void EnableTour(float time = 0.0f, UnityAction onEndCallback = null)
        {
            if (!_initialized)
            {
                _onEndCallback = onEndCallback;

                InitializeTourPagesAndValues();
                StartCoroutine(EnableTourCoroutine(time));
            }
        }

        private System.Collections.IEnumerator EnableTourCoroutine(float time)
        {
            yield return new WaitForSeconds(time);
            _tourObject.SetActive(true);
            OpenFirstTourPage();
        }

        private void OnTourExit()
        {
            for (int i = 0; i < _tourPages.Length; i++)
            {
                _tourPages[i].ResetPage();
            }

            _tourObject.SetActive(false);
            _initialized = false;
            // The callback is cleared after use, so a later tour started without one does not
            // invoke it again.
            _onEndCallback?.Invoke();
            _onEndCallback = null;
        }

        private void OpenFirstTourPage()
        {
            _currentPage = 0;
            _tourPages[_currentPage].EnablePage();
        }

        private void OnCompletedCurrentPage()
        {
            _tourPages[_currentPage].ResetPage();
            if (_currentPage + 1 < _tourPages.Length)
            {
                _currentPage++;
                _tourPages[_currentPage].EnablePage();
            }
            else
            {
                //Last page completed
                OnTourExit();
            }
        }

        private void InitializeTourPagesAndValues()
        {
            _currentPage = 0;
            TourPageParameters pageParameters = new TourPageParameters(_tourPageResources, OnCompletedCurrentPage, OnTourExit, _tourPages.Length, _currentPage);
            TourEventsTranslator tourEventsTranslator = new TourEventsTranslator(pageParameters.OnPageCompleted);

            for (int i = 0; i < _tourPages.Length; i++)
            {
                // The shared parameters carry each page's own index while that page initializes,
                // which is how page i highlights the i-th progress indicator.
                pageParameters.CurrentPage = _currentPage = i;
                _tourPages[i].Init(pageParameters, tourEventsTranslator);
            }

            _initialized = true;
        }
    }
}
