/*
 * Holds one buildable grid model. At Init it prepares its cell zones and brick zones through a
 * BuildableZoneInitializer, and it creates one cube brick model per brick zone, kept in Bricks in
 * serialized zone order. The other members apply bulk operations over that list: appearance and
 * colour changes, breaking bricks, and loading a saved set-up by index. Drags on the grid go to
 * the camera. GetFloatingBricks reports visible bricks with no visible brick above them and none
 * about one unit away. Init must run before anything reads Bricks or the camera.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using Utils;
using Contents.Widgets.CityBuilder.MainCamera;

namespace Contents.Widgets.CityBuilder
{
    public class Grid : MonoBehaviour, IDragHandler
    {
        [SerializeField] private ModelType _type = ModelType.None;
        [SerializeField] private CameraViewsLocation _cameraLocations = null;
        [SerializeField] private List<BuildableZone> _bricksBuildableZones = null;
        [SerializeField] private List<BuildableZone> _cellBuildableZones = null;

        private BuildableZoneInitializer _buildableFactory;
        private BrickInitializer _brickInitializer;
        private CityBuilderCamera _camera;

        public ModelType Type => _type;
        /// <summary>
        /// Filled only by Init, with one entry per brick zone in _bricksBuildableZones order.
        /// LoadSetUp and Model3D rely on this index order to match saved data to bricks.
        /// </summary>
        public List<IBrickModel> Bricks { get; private set; }
        public CameraViewsLocation CameraLocations => _cameraLocations;
        public List<BuildableZone> BricksBuildableZones => _bricksBuildableZones;
        /// <summary>
        /// Last appearance set by ChangeModelAppearance. ShowBrickController reads it when a brick
        /// is shown, so a newly shown brick takes the grid's current appearance.
        /// </summary>
        public BrickAspects CurrentAppearance { get; set; }

        public event UnityAction OnGridIsModified;
        public event UnityAction OnPointerEnterEvent;
        public event UnityAction OnPointerExitEvent;
        public event UnityAction OnEndDraggEvent;

        /// <summary>
        /// The camera locations are initialised first. Bricks is created before InitBricks adds to
        /// it, and cell zones are set up before brick zones.
        /// </summary>
        public void Init(BuildBar buildBar, CityBuilderCamera camera)
        {
            CameraLocations.Init();
            _brickInitializer = new BrickInitializer(buildBar);
            _buildableFactory = new BuildableZoneInitializer(this, buildBar, camera.Camera);
            Bricks = new List<IBrickModel>();
            _camera = camera;
            InitCells();
            InitBricks();
        }

        private void InitCells()
        {
            foreach (BuildableZone buildableZone in _cellBuildableZones)
            {
                _buildableFactory.InitBuildable(buildableZone);
            }
        }

        private void InitBricks()
        {
            foreach (var buildableZone in _bricksBuildableZones)
            {
                _buildableFactory.InitBuildable(buildableZone);
                // Each brick zone must also implement IBrickView, or the cast throws. Every brick
                // is created with BrickTypes.Cube, whatever its zone.
                Bricks.Add(_brickInitializer.NewBrickInitialization(BrickTypes.Cube, (IBrickView)buildableZone, this));
            }
        }

        public void GridModified()
        {
            OnGridIsModified?.Invoke();
        }

        /// <summary>
        /// Hidden bricks keep their Hidden aspect and all others take the new one.
        /// CurrentAppearance is stored even when Bricks is empty.
        /// </summary>
        public void ChangeModelAppearance(BrickAspects newAppearance)
        {
            CurrentAppearance = newAppearance;
            foreach (IBrickModel brick in Bricks)
            {
                if (brick.CurrentAspect != BrickAspects.Hidden)
                {
                    brick.SetAspect(newAppearance);
                }
            }
        }

        /// <summary>
        /// When newAspect is left at None, each visible brick keeps its current aspect. Hidden
        /// bricks are not recoloured.
        /// </summary>
        public void ChangeModelColor(BrickColoursOptions newColor, BrickMaterials materials, BrickAspects newAspect = BrickAspects.None)
        {
            foreach (IBrickModel brick in Bricks)
            {
                if (brick.CurrentAspect != BrickAspects.Hidden)
                {
                    brick.SetBuilt(materials.GetColorSetup(newColor).SolidMaterial,
                                   materials.GetColorSetup(newColor).TransparentMaterial,
                                   newColor,
                                   newAspect == BrickAspects.None ? brick.CurrentAspect : newAspect);
                }
            }
        }

        public void HideAllBricks(bool force)
        {
            foreach (IBrickModel brick in Bricks)
            {
                brick.BreakBrick(force);
            }
        }

        /// <summary>
        /// Unlike HideAllBricks, the break is always forced, and each brick is marked deletable
        /// again.
        /// </summary>
        public void ResetAllBricks()
        {
            foreach (IBrickModel brick in Bricks)
            {
                brick.BreakBrick(true);
                brick.IsDeletable = true;
            }
        }

        /// <summary>
        /// Drags that start on the grid are handed on to the camera controller given to Init.
        /// </summary>
        public void OnDrag(PointerEventData eventData)
        {
            _camera.OnDrag(eventData);
        }

        /// <summary>
        /// Matches set-up entries to bricks by index only, and positions in the set-up are never
        /// read. bricksSetUp needs at least Bricks.Count entries.
        /// </summary>
        public void LoadSetUp(List<BrickModelParams> bricksSetUp, BrickMaterials brickMaterials)
        {
            int numberOfColors = System.Enum.GetNames(typeof(BrickColoursOptions)).Length;
            BrickColoursOptions finalColor;
            BrickColorSetUp colorSetUp;

            for (int i = 0; i < Bricks.Count; i++)
            {
                if (bricksSetUp[i]._brickColor == BrickColoursOptions.Any)
                {
                    // Any is replaced by a random colour. The int Range excludes its upper bound,
                    // so with, for example, 8 enum names the result is one of the values 3 to 7.
                    finalColor = (BrickColoursOptions)Random.Range(3, numberOfColors);
                }
                else
                {
                    finalColor = bricksSetUp[i]._brickColor;
                }

                colorSetUp = brickMaterials.GetColorSetup(finalColor);

                Bricks[i].SetBuilt(colorSetUp.SolidMaterial, 
                                   colorSetUp.TransparentMaterial,
                                   finalColor, 
                                   bricksSetUp[i]._brickAspect);
            }
        }

        /// <summary>
        /// Hidden and Breaking bricks are never tested, and IsFloatingBrick does not count them as
        /// support either.
        /// </summary>
        public List<IBrickModel> GetFloatingBricks()
        {
            List<IBrickModel> result = new List<IBrickModel>();

            foreach (IBrickModel brick in Bricks)
            {
                if (brick.CurrentAspect != BrickAspects.Hidden &&
                    brick.CurrentAspect != BrickAspects.Breaking)
                {
                    if (IsFloatingBrick(brick))
                    {
                        result.Add(brick);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Any visible brick above the target, at any horizontal distance, makes it count
        /// as supported; otherwise it floats only with no visible brick about one unit away.
        /// </summary>
        private bool IsFloatingBrick(IBrickModel targetModel)
        {
            List<IBrickModel> neighbours = new List<IBrickModel>();

            foreach (IBrickModel brick in Bricks)
            {
                // The target itself is at distance 0, so it is never its own neighbour. A brick
                // one unit away along an axis, at distance 1.0, falls inside the range.
                if (UnityEngine.Vector3.Distance(brick.Position, targetModel.Position).IsBetween(0.9f, 1.1f) &&
                    brick.CurrentAspect != BrickAspects.Hidden &&
                    brick.CurrentAspect != BrickAspects.Breaking)
                {
                    neighbours.Add(brick);
                }

                if (brick.Position.y > targetModel.Position.y &&
                    brick.CurrentAspect != BrickAspects.Hidden &&
                    brick.CurrentAspect != BrickAspects.Breaking)
                {
                    return false;
                }
            }

            return neighbours.Count == 0;
        }
    }
}
