using System.IO;
using UnityEngine;

namespace Utils
{
    /// <summary>
    /// Keeps a scriptable object as an asset file (its serialized fields as JSON) under the given
    /// folder.
    /// </summary>
    public static class ScriptableObjectSaver
    {
        public static void Save(string assetName, string path, ScriptableObject asset)
        {
            Directory.CreateDirectory(path);
            File.WriteAllText(Path.Combine(path, assetName + ".asset"), JsonUtility.ToJson(asset, true));
        }
    }
}
