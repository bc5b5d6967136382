/*
 * Shows this game object for premium subscribers or a brand-new city, and hides it on request.
 */
using Core.Game.Data;

namespace Scripts.Utils
{
    public class NotificationController : UnityEngine.MonoBehaviour
    {
        public void Enable()
        {
            if (HasToShowCityTutorial() || AccountData.Subscription.IsPremium)
            {
                gameObject.SetActive(true);
            }
        }

        private bool HasToShowCityTutorial()
        {
            // True only when the session counter is zero and the map holds no building entities.
            return Core.Others.SessionController.CurrentSession == 0 && Core.CityBuilder.GameController.Instance.MapController._mapBuildingsEntity.buildingEntities.Count == 0;
        }

        public void Disable()
        {
            gameObject.SetActive(false);
        }
    }
}
