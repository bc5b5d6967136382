/*
 * Decides whether a given Unity scene passes this validator's check.
 */
namespace Core.DeepLink.Validators
{
    using UnityEngine.SceneManagement;

    public interface ISceneValidable
    {
        bool IsValidScene(Scene scene);
    }
}
