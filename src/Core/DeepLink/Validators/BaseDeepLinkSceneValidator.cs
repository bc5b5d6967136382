/*
 * Rejects every scene, so links using it never execute their action.
 */
namespace Core.DeepLink.Validators
{
    using UnityEngine.SceneManagement;

    public class BaseDeepLinkSceneValidator : ISceneValidable
    {
        public bool IsValidScene(Scene scene)
        {
            return false;
        }
    }
}
