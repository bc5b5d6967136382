/*
 * Shows one kind of trash at a time, chosen by the selected widget's configuration. Instances come
 * from a TrashFactory that creates each kind on its first request; switching hides every created
 * instance and then activates the requested one.
 */
using System.Collections.Generic;
using Core.ManipulativeZone.Selector;
using UnityEngine;

namespace Core.ManipulativeZone.Trash
{
    public class TrashController : MonoBehaviour
    {
        public enum TrashTypes
        {
            Trash,
            OldDraggableGameObjectTrash
        }

        private const TrashTypes DEFAULT_TRASH_TYPE = TrashTypes.Trash;
        public Definitions.General.VoidDelegate TrashClicked;

        [SerializeField] private GameObject _trashPrefab;
        [SerializeField] private GameObject _oldDraggableGameObjectTrashPrefab;

        [SerializeField] private Transform _trashParent;
        
        private WidgetSelectorController _widgetSelector;
        private TrashFactory _trashFactory;

        public void Initialize(WidgetSelectorController widgetSelectorController)
        {
            _widgetSelector = widgetSelectorController;

            // Every TrashTypes value needs a prefab here, because the factory looks prefabs up by
            // type.
            _trashFactory = new TrashFactory(
                new Dictionary<TrashTypes, GameObject>
                {
                    {TrashTypes.Trash, _trashPrefab},
                    {TrashTypes.OldDraggableGameObjectTrash, _oldDraggableGameObjectTrashPrefab},
                },
                _trashParent,
                TrashClicked
            );

            _widgetSelector.WidgetSelected += OnWidgetSelected;
            
            // Starts with the standard trash before any widget is selected.
            SetTrashType(TrashTypes.Trash);
        }

        private void OnWidgetSelected(ManipulativeZoneController.WidgetTypes widgetType, IWidget widget)
        {
            SetTrashType(widget.WidgetConfiguration.TrashType);
        }

        private void SetTrashType(TrashTypes trashType)
        {
            // The loop finishes before GetTrash may add a new instance, so the dictionary never
            // changes while its values are being enumerated.
            foreach (var trash in _trashFactory.GetAllTrashInstances())
            {
                trash.RootGameObject.SetActive(false);
            }

            _trashFactory.GetTrash(trashType).RootGameObject.SetActive(true);
        }

        private void OnDestroy()
        {
            _widgetSelector.WidgetSelected -= OnWidgetSelected;
        }
    }
}
