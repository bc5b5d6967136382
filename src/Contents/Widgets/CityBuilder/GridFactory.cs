/*
 * Creates grid models from prefabs. Each ModelType maps to one prefab, and CreateGridModel clones
 * it under a shared parent, places it, and initialises it with the build bar and camera passed in.
 */
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.CityBuilder.MainCamera;

namespace Contents.Widgets.CityBuilder
{
    public class GridFactory
    {
        private Dictionary<ModelType, Grid> _gridsPrefabs;
        private readonly BuildBar BUILD_BAR;
        private readonly CityBuilderCamera MAIN_CAMERA;
        private Transform _gridsParent;
        public readonly Vector3 GRID_MODEL_INIT_POSITION = new Vector3(1.5f, 1f, 1.5f);

        public GridFactory(List<Grid> gridPrefabs, Transform gridsParent, BuildBar buildBar, CityBuilderCamera camera)
        {
            _gridsParent = gridsParent;
            BUILD_BAR = buildBar;
            MAIN_CAMERA = camera;

            // gridPrefabs must hold at least four entries, in the order T4x4, T3x3, T2x2, T1x4.
            // Any other type, None included, has no entry and makes CreateGridModel throw.
            _gridsPrefabs = new Dictionary<ModelType, Grid>()
            {
                [ModelType.T4x4] = gridPrefabs[0],
                [ModelType.T3x3] = gridPrefabs[1],
                [ModelType.T2x2] = gridPrefabs[2],
                [ModelType.T1x4] = gridPrefabs[3],
            };
        }

        public Grid CreateGridModel(ModelType type)
        {
            Grid model = GameObject.Instantiate(_gridsPrefabs[type], _gridsParent);
            model.transform.localPosition = GRID_MODEL_INIT_POSITION;
            model.transform.rotation = Quaternion.identity;
            model.Init(BUILD_BAR, MAIN_CAMERA);

            return model;
        }
    }
}
