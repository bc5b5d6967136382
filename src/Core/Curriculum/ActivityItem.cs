/*
 * Sets up one curriculum activity tile. InitializeActivity shows the object and spawns the
 * miniature preview under its parent. It then picks which lock overlay to show and passes the
 * activity and lock flag to the button controller, which attaches the click behaviour.
 */
using Contents.AppletSelector;
using Core.Game.Data;
using Core.Game.GameRequests;
using Core.Premium.Popup;
using UnityEngine;

namespace Core.Curriculum
{
    public class ActivityItem : MonoBehaviour
    {
        [SerializeField] private Transform _miniatureParent;

        [SerializeField] private GameObject _premiumLockPanel;
        
        [SerializeField] private GameObject _lockedPanel;

        [SerializeField] private ActivityItemButtonController _activityItemButtonController;

        private bool _isLocked;

        private bool _premiumLocked;
        
        public void InitializeActivity(GameObject miniature, GameRequestsController.ReportsRequests.Activities actualActivity, bool locked)
        {
            gameObject.SetActive(true);
            _isLocked = locked;
            _premiumLocked = !AccountData.Subscription.IsPremium;
            Instantiate(miniature, _miniatureParent);
            ManageLockActivity();
            _activityItemButtonController.Init(actualActivity, _isLocked);
        }

        private void ManageLockActivity()
        {
            _lockedPanel.SetActive(_isLocked);
            // The premium overlay appears only on unlocked items, because a locked item shows just
            // the locked panel. For example, locked=false with a non-premium subscription shows
            // the premium panel.
            _premiumLockPanel.SetActive(!_isLocked && _premiumLocked);
        }

    }
}
