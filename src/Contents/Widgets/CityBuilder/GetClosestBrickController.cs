/*
 * Turns zone clicks and hovers into brick requests. A click asks the matching brick to show. A
 * hover while a builder is selected asks for a ghost, or keeps an existing ghost alive. The target
 * brick is searched in the grid's zone list around the pointer's world hit point.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Contents.Widgets.CityBuilder
{
    public class GetClosestBrickController
    {
        private Grid _grid;
        private BuildBar _buildBar;
        private MouseActionSimulator _clickSimulator;

        public GetClosestBrickController(Grid grid, BuildBar buildBar , Camera camera)
        {
            _grid = grid;
            _buildBar = buildBar;
            _clickSimulator = new MouseActionSimulator(camera);
        }

        public void SubscribeBuildableView(BuildableZone buildableView)
        {
            buildableView.OnClick += Buildable_Build;
            buildableView.OnPointerEnter += Buildable_ShowShadow;
        }

        private void Buildable_ShowShadow(BuildableZone selectedBuildableZone, PointerEventData eventData)
        {
            // Returns unless a builder is selected and MustShowGhostBrick allows it; this
            // short-circuit also makes ActiveBuilder non-null inside MustShowGhostBrick.
            if (!_buildBar.IsInstantiating || (_buildBar.IsInstantiating && !MustShowGhostBrick())) return;

            // The hover data is replaced by simulated click data, whose raycast hit
            // GetClosestBrick reads.
            eventData = _clickSimulator.GetSimulatedClickEventData();

            var cubeView = GetClosestBrick(selectedBuildableZone, eventData);

            if (cubeView != null)
            {
                // If the brick is already a ghost, its countdown is restarted instead, which keeps
                // it shown while hovered.
                if (((IBrickView)cubeView).GetCurrentAppearance() != BrickAspects.Ghost)
                {
                    ((IBrickView)cubeView).ShowBrickGhost();
                }
                else
                {
                    ((IBrickView)cubeView).AutoDisabler.StartDisabing();
                }
            }
        }

        private bool MustShowGhostBrick()
        {
            var mustShowGhostBck = true;

            if(W8Utils.IsTouchScreen() && _buildBar.ActiveBuilder.CurrentBuildMethod == BuildMethods.TapToBuild)
            {
                mustShowGhostBck = false;
            }

            return mustShowGhostBck;
        }

        private void Buildable_Build(BuildableZone selectedBuildableZone, PointerEventData eventData)
        {
            var cubeView = GetClosestBrick(selectedBuildableZone, eventData);

            if (cubeView != null)
            {
                ((IBrickView)cubeView).ShowBrick();
            }
        }

        /// <summary>
        /// Find returns the first zone in list order that meets all the conditions, not the
        /// nearest. The zone must be at or above the hovered one, have an appearance other than the
        /// grid's current one, not be the hovered zone, and lie within 0.72 of the hit point.
        /// Example: from (0,0.5,0) a zone at (0,1,0.5) is about 0.71 away and passes, while one at
        /// (0,1.5,0) is 1 away and fails. Each candidate's appearance check makes a model round
        /// trip.
        /// </summary>
        private BuildableZone GetClosestBrick(BuildableZone selectedBuildableZone, PointerEventData eventData)
        {
            Vector3 clickPosition = eventData.pointerPressRaycast.worldPosition;
            return _grid.BricksBuildableZones.Find(x => x.Position.y >= selectedBuildableZone.Position.y
                                                   && ((IBrickView)x).GetCurrentAppearance() != _grid.CurrentAppearance
                                                   && x != selectedBuildableZone
                                                   && Vector3.Distance(clickPosition, x.Position).IsBetween(0f, 0.72f));
        }
    }
}
