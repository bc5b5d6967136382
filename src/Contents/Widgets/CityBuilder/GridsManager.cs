/*
 * Keeps at most one Grid per ModelType and switches which one is shown. Loading a type hides the
 * active grid, then reactivates a cached grid or has the factory create one. It records the type
 * as ActiveModel and raises OnModelIsLoaded. Loading a Model3D also applies its saved brick set-up
 * to that grid. Saving takes a snapshot of the active grid into a Model3D. LoadedModel indexes the
 * dictionary with ActiveModel, so it throws while no model has been loaded.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class GridsManager
    {
        private Dictionary<ModelType, Grid> _grids;
        private GridFactory _gridFactory;
        private Model3DSaver _model3DSaver;
        private BrickMaterials _brickMaterials;
        private bool _autoInit;

        public ModelType ActiveModel { get; set; } = ModelType.None;

        public Grid LoadedModel => _grids[ActiveModel];

        public event UnityAction<Grid> OnModelIsLoaded;

        public GridsManager(GridFactory gridFactory, BrickMaterials brickMaterials)
        {
            _gridFactory = gridFactory;
            _model3DSaver = new Model3DSaver();
            _brickMaterials = brickMaterials;
            _grids = new Dictionary<ModelType, Grid>();
        }

        public void LoadModel(ModelType type)
        {
            LoadAskedModel(type);

            OnModelIsLoaded?.Invoke(LoadedModel);
        }

        public void LoadModel(Model3D model)
        {
            LoadAskedModel(model.Type);
            LoadedModel.LoadSetUp(model.BrickModelParams, _brickMaterials);

            OnModelIsLoaded?.Invoke(LoadedModel);
        }

        public void OptionsBar_OnSwitchCubesAppearance()
        {
            // Solid becomes Wireframe, and any other appearance becomes Solid.
            BrickAspects newAppearance = LoadedModel.CurrentAppearance == BrickAspects.Solid ?
                                         BrickAspects.Wireframe : BrickAspects.Solid;

            LoadedModel.ChangeModelAppearance(newAppearance);
        }

        /// <summary>
        /// The flag chooses between writing the new snapshot as an asset and re-initialising
        /// oldModel in place from the loaded grid. oldModel is read only when the flag is true.
        /// </summary>
        public void SaveModel(bool isRndColors, bool _updateCurrentLoadedModelOnSave, Model3D oldModel)
        {
            Model3D newModel = CreateModel3DFromCurrentModel(isRndColors);
            if (!_updateCurrentLoadedModelOnSave)
            {
                _model3DSaver.SaveModel(newModel);
            }
            else
            {
                oldModel.Init(LoadedModel.Type, LoadedModel.Bricks, isRndColors);
            }
        }

        public Model3D CreateModel3DFromCurrentModel(bool isRndColors = false)
        {
            // CreateInstance gives an in-memory ScriptableObject. Nothing is written to disk here.
            Model3D newModel3D = ScriptableObject.CreateInstance<Model3D>();
            newModel3D.Init(LoadedModel.Type, LoadedModel.Bricks, isRndColors);

            return newModel3D;
        }

        private void LoadAskedModel(ModelType type)
        {
            if (ActiveModel != ModelType.None)
            {
                _grids[ActiveModel].gameObject.SetActive(false);
            }

            if (_grids.ContainsKey(type))
            {
                _grids[type].gameObject.SetActive(true);
            }
            else
            {
                _grids.Add(type, _gridFactory.CreateGridModel(type));
            }

            ActiveModel = type;
        }
    }
}
