/*
 * Ties a horizontal ScrollRect's normalized position to a parallax panel's x offset and width and
 * to a background material's texture offset. Each frame, Update mirrors the scroll position. After
 * Refresh sets the flag and _timeToRefresh seconds pass, ResetParallaxPanel instead eases the
 * scroll back to zero, updating the parallax as it goes, then clears the flag and counter.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Utils
{
    public class TilParallaxMovement : MonoBehaviour
    {
        #region Fields

        [SerializeField]
        private Image _background;
        [SerializeField]
        private Material _backgroundMat;
        [SerializeField]
        private RectTransform _parallaxElements;
        [SerializeField]
        private ScrollRect _scrollRect;
        [SerializeField]
        private float _timeToRefresh = 0.5f;
        [SerializeField]
        private float _scrollMultiplier = 1.2f;

        private Vector2 _anchoredPosition;
        private Vector2 _parallaxSize;
        private float _parallaxWidth;
        private float _counter =  0f;
        private bool _refresh = false;


        #endregion

        #region Methods

        /// <summary>
        /// While the flag is set but the delay has not yet elapsed, neither branch runs, so the
        /// panel stays frozen and only the counter advances.
        /// </summary>
        private void Update()
        {
            if (!_refresh)
            {
                ManageParallax();
            }
            else if (_refresh && _counter > _timeToRefresh)
            {
                ResetParallaxPanel();
            }

            if (_refresh)
            {
                _counter += Time.deltaTime;
            }
        }

        public void ResetParallaxPanel()
        {
            if (_scrollRect.horizontalNormalizedPosition > 0f)
            {
                _scrollRect.horizontalNormalizedPosition -= Time.deltaTime * 1.5f;
                ManageParallax();
            }
            else
            {
                _refresh = false;
                _counter = 0f;
            }
        }

        public void Refresh()
        {
            _refresh = true;
        }

        private void ManageParallax()
        {
            // For example, a position of 0.5 with multiplier 1.2 gives 600, so the panel moves to
            // x 600, widens to 1200, and the texture shifts by 600 / 20000 = 0.03.
            _parallaxWidth = _scrollRect.horizontalNormalizedPosition * _scrollMultiplier * 1000f;
            _anchoredPosition = _parallaxElements.anchoredPosition;
            _parallaxSize = _parallaxElements.sizeDelta;
            _anchoredPosition.x = Mathf.Max(_parallaxWidth, 0f);
            _parallaxSize.x = Mathf.Max(_parallaxWidth * 2, 0f);
            _parallaxElements.anchoredPosition = _anchoredPosition;
            _parallaxElements.sizeDelta = _parallaxSize;

            _backgroundMat.mainTextureOffset = new Vector2(_parallaxWidth/20000, 0f);
        }

        #endregion
    }
}
