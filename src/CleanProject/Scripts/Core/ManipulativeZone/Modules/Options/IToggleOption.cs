/*
 * Option with an on/off state that can be set directly through SetToggle or changed by a toggle
 * click.
 */
namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public interface IToggleOption : IOption
    {
        void SetToggle(bool isOn);
        void OnClickToggle(bool isOn);
    }
}
