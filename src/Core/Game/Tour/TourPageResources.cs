/*
 * Inspector holder for shared tour page visuals: a progress indicator object, with one color for
 * the current page and one for all other pages, exposed read-only.
 */
namespace Core.Game.Tour
{
    using System;
    using UnityEngine;

    [HelpURL(
        "https://docs.example/tour/page-resources")]
    public class TourPageResources : MonoBehaviour
    {
        [System.Serializable]
        public struct ProgressIndicatorParameters
        {
            [SerializeField] private GameObject _gameObject;
            [SerializeField] private Color      _currentColor;
            [SerializeField] private Color      _nonCurrentColor;

            public GameObject Object       => _gameObject;
            public Color      CurrentColor => _currentColor;
            public Color      OtherColor   => _nonCurrentColor;
        }

        [Header("Progress indicator")]
        [SerializeField]
        private ProgressIndicatorParameters _progressIndicator;


        /// <summary>
        /// Returns a copy of the struct, so callers can't change the serialized settings through
        /// it.
        /// </summary>
        public ProgressIndicatorParameters ProgressIndicator => _progressIndicator;
    }
}
