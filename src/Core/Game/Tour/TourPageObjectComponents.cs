/*
 * Added to one tour object to lift it above the rest. It records the object's Canvas, CanvasGroup
 * and GraphicRaycaster state, adds a Canvas and a GraphicRaycaster when they are missing, and
 * applies sorting layer, order and clickability through TourPageSceneObjects copies.
 * ResetComponents writes the recorded values back, destroys the components it added and marks
 * itself uninitialized, so the next CheckComponents captures the object again. Init must come
 * before any other call, because it creates _pageObjects.
 */
namespace Core.Game.Tour
{
    using UI.Components;
    using UnityEngine;
    using UnityEngine.UI;

    public class TourPageObjectComponents : MonoBehaviour
    {
        private TourPageSceneObjects _pageObjects;

        private GameObject     _gameObject;
        private Canvas         _sceneCanvas;
        private GraphicRaycaster _sceneRaycaster;
        private CanvasGroup    _sceneCanvasGroup;

        /// <summary>
        /// Becomes false after ResetComponents, which tells CheckComponents to capture and add
        /// components again.
        /// </summary>
        private bool _initializedComponents;

        public void Init(GameObject gameObject)
        {
            _gameObject = gameObject;

            _pageObjects = new TourPageSceneObjects();
            _pageObjects.Init();

            GetAndModifyObjectComponents();

            _initializedComponents = true;
        }

        public void CheckComponents()
        {
            if (_initializedComponents == false)
            {
                GetAndModifyObjectComponents();
            }
        }

        private void GetAndModifyObjectComponents()
        {
            // Canvases are handled first, so the Canvas a GraphicRaycaster needs is already in
            // place when one is added.
            HandleCanvases();
            HandleGraphicRaycaster();
        }

        public void ChangeCanvasLayer(string canvasLayer)
        {
            // The whole current copy is written to the scene Canvas, so its enabled and
            // override-sorting values are applied too, not only the layer.
            _pageObjects.CurrentCanvas.SortingLayerName = canvasLayer;
            _pageObjects.CurrentCanvasToScene(_sceneCanvas);
        }

        public void ChangeCanvasOrder(int order)
        {
            _pageObjects.CurrentCanvas.OverrideSorting = true;
            _pageObjects.CurrentCanvas.SortingOrder = order;
            _pageObjects.CurrentCanvasToScene(_sceneCanvas);
        }

        public void SetInteractability(bool interactability)
        {
            // An object that had its own CanvasGroup is toggled through that group; otherwise its
            // raycaster is turned on or off.
            if (_pageObjects.HadInitialCanvasGroup)
            {
                _pageObjects.CurrentCanvasGroup.Interactable = interactability;
                _pageObjects.CurrentCanvasGroupToScene(_sceneCanvasGroup);
            }
            else
            {
                _pageObjects.CurrentRaycaster.IsEnabled = interactability;
                _pageObjects.CurrentRaycasterToScene(_sceneRaycaster);
            }
        }

        public void ResetComponents()
        {
            if (_pageObjects.HadInitialCanvasGroup)
            {
                _pageObjects.InitialCanvasGroupToScene(_sceneCanvasGroup);
            }

            // The raycaster is handled before the Canvas it depends on.
            if (_pageObjects.HadInitialRaycaster)
                _pageObjects.InitialRaycasterToScene(_sceneRaycaster);
            else
                Destroy(_sceneRaycaster);


            if (_pageObjects.HadInitialCanvas)
                _pageObjects.InitialCanvasToScene(_sceneCanvas);
            else
                Destroy(_sceneCanvas);

            _initializedComponents = false;
        }

        #region Handle Components

        private void HandleCanvases()
        {
            _sceneCanvasGroup = _gameObject.GetComponent<CanvasGroup>();
            // Only a CanvasGroup that already exists is recorded; none is ever added.
            if (_sceneCanvasGroup != null)
            {
                _pageObjects.SetInitialObject(_sceneCanvasGroup);
            }
            
            _sceneCanvas = _gameObject.GetComponent<Canvas>();
            // A Canvas added here is not recorded, which is how ResetComponents knows to destroy
            // it.
            if (_sceneCanvas == null)
            {
                _sceneCanvas = _gameObject.AddComponent<Canvas>();
            }
            else
            {
                _pageObjects.SetInitialObject(_sceneCanvas);
            }
        }

        private void HandleGraphicRaycaster()
        {
            _sceneRaycaster = _gameObject.GetComponent<GraphicRaycaster>();
            if (_sceneRaycaster == null)
            {
                _sceneRaycaster = _gameObject.AddComponent<GraphicRaycaster>();
            }
            else
            {
                _pageObjects.SetInitialObject(_sceneRaycaster);
            }
        }

        #endregion
    }
}
