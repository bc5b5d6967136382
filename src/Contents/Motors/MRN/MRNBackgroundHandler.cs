/*
 * Maps background composition types to the background components assigned in the inspector. Only
 * SoloBubbles is mapped. The controller calls Init in InitializeScripts, before any statement sets
 * a background.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using UnityEngine;

namespace Contents.Motors.MRN
{
    public class MRNBackgroundHandler : BackgroundHandler
    {
        [SerializeField] private SoloBubblesBackground _soloBubblesBackground = null;

        public override void Init()
        {
            // Rebuilds the lookup on each call. A composition type that is not listed here has no
            // background component.
            BackgroundTypeComponents = new Dictionary<BackgroundConfiguration.CompositionType, BackgroundType>
            {
                { BackgroundConfiguration.CompositionType.SoloBubbles, _soloBubblesBackground },
            };
        }
    }
}
