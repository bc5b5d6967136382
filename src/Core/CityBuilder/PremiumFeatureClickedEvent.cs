using System;
using Core.EventManager;

namespace Core.CityBuilder
{
    /// <summary>
    /// Raised when a premium feature is clicked; it carries an optional callback for the premium
    /// popup's OK action.
    /// </summary>
    public class PremiumFeatureClickedEvent : GameEvent
    {
        public Action OkCallback { get; }
        
        public PremiumFeatureClickedEvent(Action okCallback = null)
        {
            OkCallback = okCallback;
        }
    }
}
