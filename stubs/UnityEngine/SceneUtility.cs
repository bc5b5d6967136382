// Stands in for UnityEngine.SceneManagement.SceneUtility: paths of the scenes in SceneManager.BuildScenes.
namespace UnityEngine.SceneManagement
{
    public static class SceneUtility
    {
        /// <summary>"Assets/Scenes/Name.unity" for a build index, empty when out of range (as Unity).</summary>
        public static string GetScenePathByBuildIndex(int buildIndex)
        {
            if (buildIndex < 0 || buildIndex >= SceneManager.BuildScenes.Count) return string.Empty;
            return "Assets/Scenes/" + SceneManager.BuildScenes[buildIndex] + ".unity";
        }
    }
}
