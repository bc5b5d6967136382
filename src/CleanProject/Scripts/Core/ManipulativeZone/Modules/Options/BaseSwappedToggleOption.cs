/*
 * Toggle option that shows its state by activating one of two GameObjects rather than tinting
 * colours. It replaces UpdateVisuals completely, so the image and text tints from its base
 * classes, including the disabled colour, are not applied.
 */
using UnityEngine;

namespace CleanProject.Scripts.Core.ManipulativeZone.Modules.Options
{
    public abstract class BaseSwappedToggleOption : BaseToggleOption
    {
        [Header("Swap gameobjects")]
        [SerializeField] private GameObject _toggleOnGameObject;
        [SerializeField] private GameObject _toggleOffGameObject;

        protected override void UpdateVisuals()
        {
            // If either object is unassigned, nothing changes visually for any state.
            if (_toggleOnGameObject != null && _toggleOffGameObject != null)
            {
                _toggleOnGameObject.SetActive(_isToggleOn);
                _toggleOffGameObject.SetActive(!_isToggleOn);
            }
        }
    }
}
