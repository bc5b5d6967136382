/*
 * Runs a sidebar of three renders of the current grid: a front view, a profile view and a fixed
 * top view. AttachToGrid, which Init subscribes to the manager's OnModelIsLoaded, points the
 * sidebar at a grid, resets front and profile to the Red and Yellow views, and schedules a render.
 * Each later grid change schedules another. A scheduled render waits FrameUpdateRatio frames, and
 * a new request cancels a pending one, while stepping a view with its swap button renders at once.
 * Init must run before AttachToGrid, which must run before the Next methods.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using Contents.Widgets.CityBuilder.Options;
using CleanProject.Scripts.Core;

using GridsManager = Contents.Widgets.CityBuilder.GridsManager;
using Grid = Contents.Widgets.CityBuilder.Grid;

namespace Contents.Widgets.CityBuilder.ViewSidebar
{
    public class ViewsSidebar : MonoBehaviour
    {
        [SerializeField] private Button  _closeBtn;
        [SerializeField] private GameObject _sidebar;

        [SerializeField] private Image _profileSwapBtnImage;
        [SerializeField] private Image _frontSwapBtnImage;

        [SerializeField] private ViewRender _profileRender;
        [SerializeField] private ViewRender _frontRender;
        [SerializeField] private ViewRender _topRender;

        [SerializeField] private ViewRenderer _viewRenderer;

        [SerializeField] private ModelViewCameraSetup[] _cameraViewsSetups;

        /// <summary>
        /// Filled in Init from _cameraViewsSetups; a second setup with the same View makes Add
        /// throw.
        /// </summary>
        private Dictionary<ModelViews, ModelViewCameraSetup> _cameraViews;
        private IEnumerator _updateViewsCoroutine;

        private ModelViewCameraSetup _currentProfile;
        private ModelViewCameraSetup _currentFront;

        private Grid _currentGrid;

        private OptionsBar _optionsBar;

        public event UnityAction OnProfileViewSwitched;
        public event UnityAction OnFrontViewSwitched;

        public GameObject Sidebar => _sidebar;

        private const ModelViews INITIAL_PROFILE = ModelViews.Yellow;
        private const ModelViews INITIAL_FRONT = ModelViews.Red;

        private void UpdateViews()
        {
            // activeSelf checks only this object; the coroutine starts only if the object is also
            // active in the hierarchy.
            if (!gameObject.activeSelf)
            {
                return;
            }

            // Cancelling a pending update means several grid changes within the wait produce a
            // single render.
            if (_updateViewsCoroutine != null)
            {
                StopCoroutine( _updateViewsCoroutine );

                _updateViewsCoroutine = null;
            }

            _updateViewsCoroutine = UpdateViewsCoroutine();

            if (gameObject.activeInHierarchy)
            {
                StartCoroutine( _updateViewsCoroutine );
            }            
        }

        private IEnumerator UpdateViewsCoroutine() 
        {
            // With the default ratio of 5, the renders happen after five end-of-frame waits;
            // UpdateSpeeds.SeeShadowOnViews shortens this to 4.
            for (int i = 0; i < W8Utils.FrameUpdateRatio; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            _viewRenderer.RenderView( _currentFront, _frontRender, _currentGrid.CameraLocations );

            _viewRenderer.RenderView( _currentProfile, _profileRender, _currentGrid.CameraLocations );

            // The top render always uses the Top setup, which is never cycled.
            _viewRenderer.RenderView(_cameraViews[ModelViews.Top], _topRender, _currentGrid.CameraLocations);

            _updateViewsCoroutine = null;

            Debug.Log("Views updated");
        }

        private IEnumerator StartViewsBarCoroutine( Grid activeGrid )
        {
            // Waits five frames before attaching to the grid.
            for(int i = 0; i < 5; i++) 
            {
                yield return null;
            }

            AttachToGrid(activeGrid);
        }

        #region LOGIC


        public void Init(GridsManager modelsManager, OptionsBar optionsBar)
        {
            _optionsBar = optionsBar;

            _cameraViews = new Dictionary<ModelViews, ModelViewCameraSetup>();

            foreach (ModelViewCameraSetup config in _cameraViewsSetups)
            {
                _cameraViews.Add( config.View, config );
            }

            modelsManager.OnModelIsLoaded += AttachToGrid;
        }

        public void StartViewsSidebar( Grid activeGrid )
        {
            if (gameObject.activeSelf)
            {
                StartCoroutine( StartViewsBarCoroutine( activeGrid ) );
            }
        }

        public void AttachToGrid(Grid grid) 
        {
            if (_currentGrid != null)
            {
                // Unsubscribing the old grid stops its later changes from re-rendering the
                // sidebar.
                _currentGrid.OnGridIsModified -= UpdateViews;
            }

            _currentGrid = grid;

            //Main View
            _viewRenderer.Init(grid.Type);

            // Front and profile restart at Red and Yellow on every attach, discarding earlier
            // swaps.
            _currentFront = _cameraViews[ModelViews.Red];
            _currentProfile = _cameraViews[ModelViews.Yellow];

            // Each swap button shows the colour of the view the next click will switch to.
            _frontSwapBtnImage.color = W8Utils.ColoursByView[_currentFront.NextView.View];
            _profileSwapBtnImage.color = W8Utils.ColoursByView[_currentProfile.NextView.View];

            UpdateViews();

            grid.OnGridIsModified += UpdateViews;
        }

        //Called by View rendering buttons OnClick()
        public void NextProfileView()
        {
            _currentProfile = _currentProfile.NextView;
            // Renders immediately rather than through UpdateViews, with no check that the sidebar
            // is active.
            _viewRenderer.RenderView(_cameraViews[_currentProfile.View], _profileRender, _currentGrid.CameraLocations);

            _profileSwapBtnImage.color = W8Utils.ColoursByView[_currentProfile.NextView.View];

            OnProfileViewSwitched?.Invoke();
        }

        //Called by View rendering buttons OnClick()
        public void NextFrontView()
        {
            _currentFront = _currentFront.NextView;
            _viewRenderer.RenderView(_cameraViews[_currentFront.View], _frontRender, _currentGrid.CameraLocations);

            _frontSwapBtnImage.color = W8Utils.ColoursByView[_currentFront.NextView.View];

            OnFrontViewSwitched?.Invoke();
        }

        public void OptionsBar_OnSwitchSidebarView()
        {
            // Flips the sidebar's visibility on each call, so two calls restore it.
            Sidebar.SetActive(!Sidebar.activeSelf);
        }

        //Called by this buttons close OnClick()
        public void OnClickClose()
        {
            // Going through OptionsBar raises OnSwitchSidebarView, so SideViewOption's toggle
            // stays in step with the close.
            _optionsBar.SwitchViewsSidebar();
        }

        #endregion
    }
}
