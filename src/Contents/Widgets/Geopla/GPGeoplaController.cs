/*
 * Drives a geoboard widget: it builds a tools controller and wires up the grid, turns polygon or
 * line types plus grid points into shapes, picks random shapes and colors, and handles bulk
 * selection and reset. Shape vertices come from a table of generators keyed by polygon type and
 * are then handed to the shape generator, while the grid controller owns the live shape list.
 * Awake must run before the tool accessors are used. It creates the tools controller and
 * subscribes to the grid's set event, so each new grid clears existing shapes and resets the pin
 * and symmetry tools. It also initializes the tools that need this controller.
 */
using System;
using System.Collections.Generic;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.ManipulativeZone;
using NaughtyAttributes;
using UnityEngine;
using UnityEngine.UI.Extensions;
using Utils.PolygonGenerators;
using Random = UnityEngine.Random;

namespace Contents.Widgets.Geopla
{
    public class GPGeoplaController : MonoBehaviour, IWidget, IHasRootGameObject, IResettable
    {
        /// <summary>
        /// Shared by the line overload of CreateGPShape; it returns one vertex array per segment
        /// plus a crossing pin.
        /// </summary>
        public readonly LinesGenerator LINE_GENERATOR = new LinesGenerator();

        /// <summary>
        /// Polygon types offered per block, indexed by the block argument of GenerateRandomGPShape.
        /// Each block extends the one before it, with 3, 5, 7, 8 and 9 types for blocks 0 to 4, and
        /// every type listed has an entry in POLYGON_GENERATORS.
        /// </summary>
        public readonly GPShape.PolygonTypes[][] POLYGONS_BY_BLOCK = new GPShape.PolygonTypes[][]
        {
            new GPShape.PolygonTypes[]
            {
                GPShape.PolygonTypes.triangle,
                GPShape.PolygonTypes.square,
                GPShape.PolygonTypes.rectangle
            },
            new GPShape.PolygonTypes[]
            {
                GPShape.PolygonTypes.triangle,
                GPShape.PolygonTypes.square,
                GPShape.PolygonTypes.rectangle,
                GPShape.PolygonTypes.pentagon,
                GPShape.PolygonTypes.hexagon
            },
            new GPShape.PolygonTypes[]
            {
                GPShape.PolygonTypes.triangle,
                GPShape.PolygonTypes.square,
                GPShape.PolygonTypes.rectangle,
                GPShape.PolygonTypes.pentagon,
                GPShape.PolygonTypes.hexagon,
                GPShape.PolygonTypes.trapezoid,
                GPShape.PolygonTypes.rhombus
            },
            new GPShape.PolygonTypes[]
            {
                GPShape.PolygonTypes.triangle,
                GPShape.PolygonTypes.square,
                GPShape.PolygonTypes.rectangle,
                GPShape.PolygonTypes.pentagon,
                GPShape.PolygonTypes.hexagon,
                GPShape.PolygonTypes.trapezoid,
                GPShape.PolygonTypes.rhombus,
                GPShape.PolygonTypes.heptagon
            },
            new GPShape.PolygonTypes[]
            {
                GPShape.PolygonTypes.triangle,
                GPShape.PolygonTypes.square,
                GPShape.PolygonTypes.rectangle,
                GPShape.PolygonTypes.pentagon,
                GPShape.PolygonTypes.hexagon,
                GPShape.PolygonTypes.trapezoid,
                GPShape.PolygonTypes.rhombus,
                GPShape.PolygonTypes.heptagon,
                GPShape.PolygonTypes.octagon
            }
        };

        /// <summary>
        /// Maps each polygon type to the generator that turns grid points into vertices.
        /// CreateGPShape looks types up here, so a type missing from this table throws
        /// KeyNotFoundException.
        /// </summary>
        public static readonly Dictionary<GPShape.PolygonTypes, IPolygonGenerator> POLYGON_GENERATORS =
            new Dictionary<GPShape.PolygonTypes, IPolygonGenerator>
            {
                {
                    GPShape.PolygonTypes.triangle, new TriangleGenerator()
                },
                {
                    GPShape.PolygonTypes.square, new SquareGenerator()
                },
                {
                    GPShape.PolygonTypes.rectangle, new RectangleGenerator()
                },
                {
                    GPShape.PolygonTypes.NonOrthogonalRectangle, new NonOrthogonalRectangleGenerator()
                },
                {
                    GPShape.PolygonTypes.pentagon, new PentagonGenerator()
                },
                {
                    GPShape.PolygonTypes.hexagon, new HexagonGenerator()
                },
                {
                    GPShape.PolygonTypes.trapezoid, new TrapezoidGenerator()
                },
                {
                    GPShape.PolygonTypes.rhombus, new RhombusGenerator()
                },
                {
                    GPShape.PolygonTypes.heptagon, new HeptagonGenerator()
                },
                {
                    GPShape.PolygonTypes.trapezius, new TrapeziusGenerator()
                },
                {
                    GPShape.PolygonTypes.octagon, new OctagonGenerator()
                },
                {
                    GPShape.PolygonTypes.parallelogram, new ParallelogramGenerator()
                },
                {
                    GPShape.PolygonTypes.concaveQuad, new ConcaveQuadrilateralGenerator()
                },
                {
                    GPShape.PolygonTypes.triangleAcutangle, new TriangleAcutangleGenerator()
                },
                {
                    GPShape.PolygonTypes.triangleIsosceles, new TriangleIsoscelesGenerator()
                },
                {
                    GPShape.PolygonTypes.triangleObtusangle, new TriangleObtusangleGenerator()
                },
                {
                    GPShape.PolygonTypes.triangleRectangle, new TriangleRectangleGenerator()
                },
                {
                    GPShape.PolygonTypes.triangleScalane, new TriangleScalaneGenerator()
                },
                {
                    GPShape.PolygonTypes.quadrilateral, new QuadrilaterGenerator()
                },
                {
                    GPShape.PolygonTypes.StraightSegment, new StraightSegmentGenerator()
                },
                {
                    GPShape.PolygonTypes.OpenPolygonalLine, new OpenPolygonalLineGenerator()
                },
                {
                    GPShape.PolygonTypes.ClosedPoligonalLine, new ClosedPolygonalLineGenerator()
                },
                {GPShape.PolygonTypes.NonOrthogonalSquare, new NonOrthogonalSquareGenerator()}
            };

        /// <summary>
        /// Exposed by reference through SelectedShapes, so outside readers and writers share this
        /// same list.
        /// </summary>
        private List<GPShape> _selectedShapes = new List<GPShape>();
        /// <summary>
        /// Created in Awake, so GPTools and everything that goes through it (ResetState, the grid
        /// handler, the color lookups) is null before then.
        /// </summary>
        private GPToolsController _toolsController;

        [Header("Main references")] 
        [SerializeField] private GPGridController _gridController;
        /// <summary>
        /// CreateGrid indexes this by casting GeneratorTypes to int, so the array order must match
        /// the enum: ortogonal, isometric, circular, triangular.
        /// </summary>
        [SerializeField] private GPGridGenerator[] _gridGenerators;
        [SerializeField] private GPShapeGeneratorPro _shapeGenerator;

        [Header("Tool references")] 
        [SerializeField] private GPTool _colorsTool;
        [SerializeField] private GameObject _rubberInstantiatorButton;
        [SerializeField] private GameObject _yarnInstantiatorButton;
        [SerializeField] private GPTool _gpPinTool;
        /// <summary>
        /// Cast to GPShapeInstantiatorsTool in InitComponents.
        /// </summary>
        [SerializeField] private GPTool _shapeInstantiatorTool;
        /// <summary>
        /// Cast to GPShapeRemoverTool in InitComponents.
        /// </summary>
        [SerializeField] private GPTool _gpShapeRemoverTool;
        [SerializeField] private GPTool _distanceVisualizerTool;
        [SerializeField] private GPTool _gridGeneratorsTool;
        [SerializeField] private GPTool _symmetryTool;
        [SerializeField] private GPDeselectableZone _deselectableZone;

        [SerializeField, Required] private GameObject _widgetRootGameObject;
        [SerializeField, Required] private WidgetConfiguration _widgetConfiguration;

        [SerializeField] private GridVisualizerGroup _gridVisualizerGroup;

        public Environment GeoplaneEnvironment { get; set; } = Environment.Manipulative_Zone;
        public GPGridController Grid => _gridController;

        public List<GPShape> SelectedShapes => _selectedShapes;
        /// <summary>
        /// Backed by _maxSelectableShapes, which starts at -1; this class only stores the value.
        /// </summary>
        public int MaxSelectableShapes { get => _maxSelectableShapes; set => _maxSelectableShapes = value; }
        public GPShapeGeneratorPro ShapeGenerator => _shapeGenerator;
        /// <summary>
        /// This is the grid controller's own list, not a copy, so removals made here and additions
        /// from the grid's shape events show up in both places.
        /// </summary>
        public List<GPShape> Shapes => _gridController.Shapes;

        /// <summary>
        /// Builds a new list on each read from the singleton grid, keeping every shape whose
        /// CurrentColor differs from GPShape.DEFAULT_COLOR. It reads GPGridController.Instance, not
        /// the serialized grid reference.
        /// </summary>
        public List<GPShape> ColoredGPShapes
        {
            get{
                List<GPShape> currentGPShapes = GPGridController.Instance.Shapes;
                List<GPShape> shapes = new List<GPShape>();
                for (int i = 0; i < currentGPShapes.Count; i++)
                {
                    if (currentGPShapes[i].CurrentColor != GPShape.DEFAULT_COLOR)
                    {
                        shapes.Add(currentGPShapes[i]);
                    }
                }

                return shapes;
            }
        }

        public GPToolsController GPTools => _toolsController;

        private int _maxSelectableShapes = -1;

        public GameObject RootGameObject => _widgetRootGameObject;
        public WidgetConfiguration WidgetConfiguration => _widgetConfiguration;
        
        
        public GridVisualizerGroup GridVisualizerConsultor => _gridVisualizerGroup;
        

        /// <summary>
        /// Resets the tools first, then drops the grid points, then destroys every shape and
        /// empties the shape list.
        /// </summary>
        public void ResetState()
        {
            GPTools.ResetState();
            _gridController.ResetState();

            DestroyAllGPShapes();
        }

        /// <summary>
        /// Destroys all geoshapes in scene
        /// </summary>
        public void DestroyAllGPShapes()
        {
            // Works on the grid controller's list directly and clears it at the end, so no
            // destroyed shape stays listed.
            List<GPShape> shape = _gridController.Shapes;
            for (int j = 0; j < shape.Count; j++)
            {
                shape[j].DestroyGPShape();
            }

            _gridController.Shapes.Clear();
        }

        /// <summary>
        /// Sets a grid in screen
        /// </summary>
        public void CreateGrid(GeneratorTypes gridType, Vector2 bounds)
        {
            DestroyAllGPShapes();
            // Bounds are passed as rows then columns, each truncated to int. For example, bounds
            // (6.7, 4.2) gives SetGrid(4, 6).
            _gridGenerators[(int) gridType].SetGrid((int) bounds.y, (int) bounds.x);
        }

        /// <summary>
        /// Creates a custom geoplas shape
        /// </summary>
        public GPShape CreateGPShape(GPVector2.Type vectorType, GPShape.PolygonTypes type,
            GPColorsTool.MaterialAndColor color,
            Vector2[][] gridPoints, bool isLocked = true, bool isSplittable = false, params int[] polygonParams)
        {
            // The lookup throws KeyNotFoundException for a type with no generator,
            // PolygonTypes.none included. When polygonParams is omitted, the generator receives an
            // empty array.
            Vector2[] points = POLYGON_GENERATORS[type]
                .Generate(gridPoints, polygonParams);

            return _shapeGenerator.Generate(points, vectorType, color, type, isLocked, isSplittable);
        }

        public GPShape[] CreateGPShape(LinesGenerator.LineType type, GPColorsTool.MaterialAndColor color,
            Vector2[][] gridPoints, out Vector2 crossingPin, bool isLocked = true, bool isSelectable = true)
        {
            // Each segment becomes one rubber shape, linked in order as a parent/child chain. With
            // three segments, shape 1 has parent 0 and child 2. crossingPin comes straight from
            // the line generator.
            Vector2[][] points = LINE_GENERATOR.Generate(type, gridPoints, out crossingPin);
            GPShape[] shapes = new GPShape[points.Length];

            for (int i = 0; i < points.Length; i++)
            {
                // Segments use PolygonTypes.none and false for the two flags after isLocked, while
                // isSelectable is passed through.
                shapes[i] = _shapeGenerator.Generate(points[i], GPVector2.Type.rubber, color,
                    GPShape.PolygonTypes.none, isLocked, false, false, isSelectable);
                // Linking starts at the second segment, so each shape is joined to the one just
                // before it.
                if (i > 0)
                {
                    shapes[i - 1].ChildGPShape = shapes[i];
                    shapes[i].ParentGPShape = shapes[i - 1];
                }
            }

            return shapes;
        }

        /// <summary>
        /// Generates random shape using provided points and randomized parameters
        /// </summary>
        /// <param name="gridPoints">You have to provide existing grip points in this parameter</param>
        public GPShape GenerateRandomGPShape(Vector2[][] gridPoints, bool isLocked = true, bool isSplittable = false,
            int block = -1)
        {
            // -1 selects the last block, index 4, which allows all nine types.
            if (block == -1)
            {
                block = POLYGONS_BY_BLOCK.Length - 1;
            }

            GPShape.PolygonTypes type = GPShape.PolygonTypes.none;

            // The integer Random.Range excludes its upper bound, so for a block of 5 types the
            // index falls in 0..4.
            int index = Random.Range(0, POLYGONS_BY_BLOCK[block].Length);
            int i = 0;

            // The index picks an entry of the block array. If no entry matches, type stays none.
            foreach (var t in POLYGONS_BY_BLOCK[block])
            {
                if (i == index)
                {
                    type = t;
                    break;
                }

                i++;
            }

            // No polygonParams are passed, so the generator gets an empty array. The shape is
            // rubber and gets a random color that is never shadow.
            return CreateGPShape(GPVector2.Type.rubber, type, GetRandomColorButton(), gridPoints, isLocked,
                isSplittable);
        }

        /// <summary>
        /// Draws random indices until the entry's bucket color is not shadow, so shadow is never
        /// returned. With colors [red, shadow, blue], a draw of 1 is simply retried.
        /// </summary>
        public GPColorsTool.MaterialAndColor GetRandomColorButton()
        {
            GPColorsTool tool = (GPColorsTool) GPTools.ColorsTool;

            int idx;

            do
            {
                idx = Random.Range(0, tool.ColoringColors.Length);
            } while (tool.ColoringColors[idx].BucketColor == GPColorsTool.BucketColors.shadow);

            return tool.ColoringColors[idx].MaterialAndColor;
        }

        /// <summary>
        /// Returns the tool.Colors entry at the position where ColoringColors holds the requested
        /// bucket color, so both arrays must line up index by index. If nothing matches, it falls
        /// back to the default coloring color with the tool's default material.
        /// </summary>
        public GPColorsTool.MaterialAndColor GetColor(GPColorsTool.BucketColors color)
        {
            GPColorsTool tool = (GPColorsTool) GPTools.ColorsTool;

            for (int i = 0; i < tool.ColoringColors.Length; i++)
            {
                if (tool.ColoringColors[i].BucketColor == color)
                {
                    return tool.Colors[i];
                }
            }

            return new GPColorsTool.MaterialAndColor
            {
                Color = GPColoringTool.DEFAULT_COLOR,
                Material = tool.DefaultMaterial
            };
        }

        /// <summary>
        /// Execute shape deselection process, usually occur when theuser clicks empty areas of the grid
        /// </summary>
        public void DeselectAllGPShapes()
        {
            // Loops over a copy, so any change Deselect makes to _selectedShapes cannot shift the
            // loop.
            List<GPShape> shapes = new List<GPShape>(_selectedShapes);

            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].Deselect();
            }
        }

        public void SelectAllGPShapes()
        {
            List<GPShape> shapes = Shapes;

            for (int i = 0; i < shapes.Count; i++)
            {
                shapes[i].Select(true);
            }
        }

        /// <summary>
        /// Has the same effect as ResetState. Unity also sends a message named Reset to a
        /// MonoBehaviour when the component is reset in the editor.
        /// </summary>
        public void Reset()
        {
            ResetState();
        }

        /// <summary>
        /// The tools controller is built first, because the grid handler below reaches the pin and
        /// symmetry tools through GPTools.
        /// </summary>
        private void Awake()
        {
            _toolsController = new GPToolsController(_colorsTool, _shapeInstantiatorTool, _gpPinTool,
                _gpShapeRemoverTool, _distanceVisualizerTool, _gridGeneratorsTool, _symmetryTool);

            // Each time the grid is set, existing shapes are destroyed and the pin and symmetry
            // tools are reset, so nothing from the earlier grid survives.
            _gridController.OnGridIsSet += () =>
            {
                DestroyAllGPShapes();
                GPTools.PinTool.ResetToolState();
                GPTools.SymmetryVisualizerTool.ResetToolState();
            };

            InitComponents();
        }

        /// <summary>
        /// Each tool field is cast to its concrete type, so a tool of another type throws
        /// InvalidCastException here. The deselectable zone and shape generator also receive this
        /// controller.
        /// </summary>
        private void InitComponents()
        {
            ((GPShapeRemoverTool) _gpShapeRemoverTool).Init(this);
            ((GPColorsTool) _colorsTool).Init(this);
            ((GPShapeInstantiatorsTool) _shapeInstantiatorTool).Init();
            _deselectableZone.Init(this);
            _shapeGenerator.Init(this);
        }

        /// <summary>
        /// Serializable so Unity stores it with the component. It holds the templates and parents
        /// used to draw the grid and is exposed through GridVisualizerConsultor.
        /// </summary>
        [Serializable] 
        public struct GridVisualizerGroup
        {
            public UILineRenderer LineTemplate;
            public Transform GridVisualizer;
            public Transform TextFieldsParent;
            public TMPro.TextMeshProUGUI NumberFieldTemplate;
        }

        /// <summary>
        /// The values also serve as indices into _gridGenerators.
        /// </summary>
        public enum GeneratorTypes
        {
            ortogonal,
            isometric,
            circular,
            triangular
        }

        public enum Environment
        {
            Activity,
            Manipulative_Zone
        }
    }
}
