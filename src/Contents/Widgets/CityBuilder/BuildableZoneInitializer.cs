/*
 * Shares one GetClosestBrickController across all the zones it initializes and subscribes each
 * zone to it before calling the zone's own Init.
 */
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    internal class BuildableZoneInitializer
    {
        private GetClosestBrickController _getClosestBrickController;

        public BuildableZoneInitializer(Grid grid, BuildBar buildBar, Camera camera)
        {
            _getClosestBrickController = new GetClosestBrickController(grid, buildBar, camera);
        }

        public void InitBuildable(BuildableZone buildable)
        {
            _getClosestBrickController.SubscribeBuildableView(buildable);
            buildable.Init();
        }
    }
}
