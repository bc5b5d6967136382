/*
 * Maps each background composition type to one of three inspector-assigned background components
 * by filling the inherited BackgroundTypeComponents lookup.
 */
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MSU
{
    /// <summary>
    /// Manages all background implementations by setting the values for each one of them.
    /// </summary>
    public class MSUBackgroundHandler : BackgroundHandler
    {
        [SerializeField] private BubblesBackground _bubblesBackground;
        [SerializeField] private TwoZonedBackground _twoZonedBackground;
        [SerializeField] private PlainBackground _plainBackground;

        /// <summary>
        /// Must run before any background is applied. The controller calls it from
        /// InitializeScripts in Start, before the first statement loads.
        /// </summary>
        public override void Init()
        {
            BackgroundTypeComponents=new( )
            {
                {BackgroundConfiguration.CompositionType.Bubbles,_bubblesBackground },
                {BackgroundConfiguration.CompositionType.TwoZoned,_twoZonedBackground },
                {BackgroundConfiguration.CompositionType.Plain,_plainBackground },
            };
        }
    }
}
