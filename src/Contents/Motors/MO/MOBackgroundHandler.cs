/*
 * Registers the serialized bubbles background as the only component, under the Bubbles composition
 * type; MOController calls Init at startup.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class MOBackgroundHandler : BackgroundHandler
    {
        [SerializeField] private BubblesBackground _bubblesBackground;
        
        public override void Init()
        {
            BackgroundTypeComponents = new()
            {
                { BackgroundConfiguration.CompositionType.Bubbles, _bubblesBackground },
            };
        }
    }
}
