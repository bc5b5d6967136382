/*
 * Turns options-bar UI actions into events and keeps no state beyond three inspector settings.
 * Each Show*Model method raises OnShowModel with its size and then OnShowModelToResetCameraView,
 * so camera-reset listeners run after the model switch has been requested. SwitchViewsSidebar is
 * called both by SideViewOption and by ViewsSidebar's close button, so both routes raise the same
 * OnSwitchSidebarView. Each method does nothing when its event has no subscribers.
 */
using UnityEngine;
using UnityEngine.Events;

using GridsManager = Contents.Widgets.CityBuilder.GridsManager;

namespace Contents.Widgets.CityBuilder.Options
{
    public class OptionsBar : MonoBehaviour
    {
        [SerializeField] private Model3D _toLoadModel;
        [SerializeField] private bool _saveInRndColors = true;
        [SerializeField] private bool _updateCurrentModelOnSave = false;

        public event UnityAction OnSwitchSidebarView;
        public event UnityAction OnSwitchCubesAppearance;
        public event UnityAction OnTrashButtonSelectd;
        public event UnityAction<bool, bool, Model3D> OnSaveActiveModel;
        public event UnityAction<Model3D> OnLoadModel;
        public event UnityAction OnShowModelToResetCameraView;
        public event UnityAction<ModelType> OnShowModel;

        public void Show4x4Model()
        {
            OnShowModel?.Invoke(ModelType.T4x4);
            OnShowModelToResetCameraView?.Invoke();
        }

        public void Show3x3Model()
        {
            OnShowModel?.Invoke( ModelType.T3x3 );
            OnShowModelToResetCameraView?.Invoke();
        }

        public void Show2x2Model()
        {
            OnShowModel?.Invoke( ModelType.T2x2 );
            OnShowModelToResetCameraView?.Invoke();
        }

        public void Show1x4Model()
        {
            OnShowModel?.Invoke(ModelType.T1x4);
            OnShowModelToResetCameraView?.Invoke();
        }

        public void SwitchViewsSidebar() 
        {
            OnSwitchSidebarView?.Invoke();
        }

        public void SwitchCubesAppearence()
        {
            OnSwitchCubesAppearance?.Invoke();
        }

        public void SaveActiveModel()
        {
            // The two flags and the model asset all come from the inspector and are passed
            // unchanged to listeners.
            OnSaveActiveModel?.Invoke(_saveInRndColors, _updateCurrentModelOnSave, _toLoadModel);
        }

        public void LoadActiveModel()
        {
            OnLoadModel?.Invoke(_toLoadModel);
        }


        public void DeleteCubes()
        {
            OnTrashButtonSelectd?.Invoke();
        }
    }
}
