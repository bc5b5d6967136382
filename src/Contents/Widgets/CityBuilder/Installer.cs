/*
 * Sets up the city builder widget. Each of the three public entry points runs Install. Install
 * initialises the camera, materials, minimap and 3D render, and builds the grid factory and
 * GridsManager. It then loads a first model if one is given and wires the options bar events to
 * the manager, the sidebar and the camera. A Model3D passed in wins over _initialModelType, and
 * with neither, no grid is loaded. Reset clears the scene through the options bar.
 */
using Contents.Widgets.CityBuilder.MiniMap;
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.CityBuilder.MainCamera;
using UnityEngine.UI;
using Contents.Widgets.CityBuilder.ViewSidebar;
using Utils;
using Contents.Widgets.CityBuilder.Options;
using Core.ManipulativeZone;

namespace Contents.Widgets.CityBuilder
{
    public class Installer : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        [SerializeField] private Minimap _minimap = null;
        [SerializeField] private ViewsSidebar _viewsSidebar = null;
        [SerializeField] private Transform _cameraController = null;
        [SerializeField] private CityBuilderCamera _mainCameraController = null;
        [SerializeField] private OptionsBar _optionsBar = null;
        [SerializeField] private BuildBar _buildBar = null;
        [SerializeField] private Transform _gridsParent = null;
        [SerializeField] private Model3DRender _3DRender = null;
        [SerializeField] private BrickColoursOptions[] _colorOptions = null;
        [SerializeField] private BrickColorSetUp[] _colorMaterials = null;
        [SerializeField] private List<Grid> _gridPrefabs = null;
        [SerializeField] private WidgetConfiguration _widgetConfiguration = null;
        [SerializeField] private ModelType _initialModelType = ModelType.None;
        [SerializeField] private GameObject _rootGameObject;

        /// <summary>
        /// One starting view shared by the camera, the minimap and the reset-view handler, so all
        /// three agree.
        /// </summary>
        private const ModelViews INITIAL_MODEL_VIEW = ModelViews.YellowRedPerspective;

        public OptionsBar OptionsBar => _optionsBar;
        public ViewsSidebar ViewsSidebar => _viewsSidebar;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        public GameObject RootGameObject => _rootGameObject;
        public GridsManager ModelsManager { get; private set; }
        public BrickMaterials BrickMaterials { get; private set; }
        public BuildBar BuildBar => _buildBar;

        public void InstallWithModel(Model3D initialModelToLoad)
        {
            Install(initialModelToLoad);
        }

        public void InstallEmptyModel(ModelType initialEmptyModelType)
        {
            // Overrides the serialized type. InstallEmpty keeps the serialized value instead,
            // which still loads a grid when it is not None.
            _initialModelType = initialEmptyModelType;
            Install();
        }

        public void InstallEmpty()
        {
            Install();
        }

        private void Install(Model3D initialModelToLoad = null)
        {
            // The camera controller is initialised before the minimap, the 3D render and the
            // factory receive it.
            _mainCameraController.Init();
            _mainCameraController.Minimap_OnMinimapCameraRotationUpdates(INITIAL_MODEL_VIEW);
            BrickMaterials = new BrickMaterials(_colorMaterials);
            _minimap.Init(_mainCameraController, INITIAL_MODEL_VIEW);
            // From here on, minimap rotations are pushed to the main camera.
            _minimap.OnMinimapCameraRotationUpdates += _mainCameraController.Minimap_OnMinimapCameraRotationUpdates;
            _3DRender.Init(_mainCameraController);
            GridFactory gridFactory = new GridFactory(_gridPrefabs, _gridsParent, _buildBar, _mainCameraController);
            ModelsManager = new GridsManager(gridFactory, BrickMaterials);

            if (initialModelToLoad != null)
            {
                ModelsManager.LoadModel(initialModelToLoad);
            }
            else if (_initialModelType != ModelType.None)
            {
                ModelsManager.LoadModel(_initialModelType);
            }

            // Bar listen this events and the logic in the models controller
            _optionsBar.OnShowModel += ModelsManager.LoadModel;
            _optionsBar.OnSaveActiveModel += ModelsManager.SaveModel;
            // As with OnShowModel, C# binds this to the LoadModel overload whose parameter type
            // matches the event's delegate.
            _optionsBar.OnLoadModel += ModelsManager.LoadModel;
            _optionsBar.OnSwitchSidebarView += _viewsSidebar.OptionsBar_OnSwitchSidebarView;
            _optionsBar.OnSwitchCubesAppearance += ModelsManager.OptionsBar_OnSwitchCubesAppearance;
            _optionsBar.OnShowModelToResetCameraView += () => { _mainCameraController.SetCameraRotation(INITIAL_MODEL_VIEW); };
            // The trash button forces every brick of the loaded grid back to broken and deletable.
            _optionsBar.OnTrashButtonSelectd += () => { if (ModelsManager.LoadedModel != null) ModelsManager.LoadedModel.ResetAllBricks(); };

            _buildBar.Init(_mainCameraController, BrickMaterials, _colorOptions);

            // The sidebar is initialised after the first load, so it is started explicitly with
            // the loaded grid when one exists.
            _viewsSidebar.Init(ModelsManager, _optionsBar);

            if (initialModelToLoad != null || _initialModelType != ModelType.None)
            {
                _viewsSidebar.StartViewsSidebar(ModelsManager.LoadedModel);
            }
        }

        /// <summary>
        /// IResettable entry point. It only asks the options bar to delete its cubes.
        /// </summary>
        public void Reset()
        {
            _optionsBar.DeleteCubes();
        }
    }
}
