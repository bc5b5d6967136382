/*
 * Option contract combining interactivity, click handling, a root GameObject and widget linking,
 * where Init hands it its options controller, widget, option group, prefab and tool controller.
 */
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public interface IOption : IInteractable, IClickable, IHasRootGameObject, ILinksToWidget
    {
        IWidget Widget { get; }

        void Init(OptionsController optionsController, IWidget widget, OptionGroup optionGroup, BaseOption optionPrefab, ToolController toolController);
    }
}
