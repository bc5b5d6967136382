/*
 * Deep link record with its type, a validator for the scene, and the action to execute.
 */
using Core.DeepLink.Actions.Interfaces;
using Core.DeepLink.Validators;

namespace Core.DeepLink.Data.Interfaces
{
    public interface IDeepLink
    {
        DeepLinkType DeepLinkType { get; set; }
        ISceneValidable SceneValidator { get; set; }
        IExecutable Action { get; set; }
    }
}
