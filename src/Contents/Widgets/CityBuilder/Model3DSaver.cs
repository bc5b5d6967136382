/*
 * Writes a Model3D as an asset through ScriptableObjectSaver. When path or assetName is null, it
 * uses the class's default folder or asset name.
 */
using UnityEngine;
using Utils;

namespace Contents.Widgets.CityBuilder
{
    public class Model3DSaver
    {
        private const string ASSET_PATH = "Assets/CleanProject/ScriptableObjects/CityBuilder/Models/C13/";
        private const string ASSET_NAME = "model3D";

        public void SaveModel(Model3D model3d, string path = null, string assetName = null)
        {
            if (path == null)
            {
                path = ASSET_PATH;
            }
            if (assetName == null)
            {
                assetName = ASSET_NAME;
            }

            ScriptableObjectSaver.Save(assetName, path, model3d);
        }
    }
}
