/*
 * Builds one brick: creates a CubeModel, wires the view to it, starts it Hidden, forwards the
 * view's aspect changes to the grid, and creates the controllers that carry view requests to the
 * model.
 */
using Contents.Widgets.CityBuilder;
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    public class BrickInitializer
    {
        private BuildBar _buildBar;

        public BrickInitializer(BuildBar buildBar)
        {
            _buildBar = buildBar;
        }

        public IBrickModel NewBrickInitialization(BrickTypes brickType, IBrickView brickView,Grid grid)
        {
            IBrickModel brick = new CubeModel();

            brickView.SetModelRelations(brick);

            // This runs before the grid handler is attached, so the view's reaction to this
            // initial Hidden does not reach grid.GridModified.
            brick.SetAspect(BrickAspects.Hidden);
            brickView.OnAspectModified += grid.GridModified;

            new ShowBrickController(_buildBar, brick, brickView,grid);
            new HideBrickController(brick, brickView);
            new GetBrickAspectController(brick, brickView);
            new GetIfBrickIsDeletableController(brick, brickView);
            new SetPositionController(brick, brickView);

            return brick;
        }
    }
}
