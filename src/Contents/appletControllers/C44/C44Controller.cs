/*
 * Runs a geoboard activity: a target polygon is placed on a 6×6 grid, and the learner lays out a
 * single rubber band where the target ends up after moving a given number of pins in one or more
 * directions. LoadStatement builds the target, either at random from half the grid or at fixed
 * points. It then computes every intermediate position into ResultSteps and fills the statement
 * text. ShapeCreated captures the first shape created afterwards as UserShape. OnSubmitButtonClick
 * compares UserShape with LastStep, animates the target there and runs the base submit only once
 * the animation event fires. C44HelpController and the tutorial read this shared state through the
 * public properties.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Applets.C44.TutorialComponents;
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;

namespace Contents.AppletControllers.C44
{
    public class C44Controller: Applet
    {

        private readonly SubGridGenerator _subGridGenerator = new SubGridGenerator();
        private readonly C44PackContainer _packContainer = new C44PackContainer();
        /// <summary>
        /// Direction text ids used as statement parameters; GenerateParameters takes them from the
        /// first map in pack 0 and from the second map in every other pack.
        /// </summary>
        private readonly Dictionary<C44Pack.Direction, string> _directionToIdFirstPack = new Dictionary<C44Pack.Direction, string>() {{C44Pack.Direction.Down, "S4906"}, {C44Pack.Direction.Up, "S4905"}, {C44Pack.Direction.Left, "S4904"}, {C44Pack.Direction.Right, "S4903"}};
        private readonly Dictionary<C44Pack.Direction, string> _directionToId = new Dictionary<C44Pack.Direction, string>() {{C44Pack.Direction.Down, "S4911"}, {C44Pack.Direction.Up, "S4908"}, {C44Pack.Direction.Left, "S4910"}, {C44Pack.Direction.Right, "S4909"}};
        /// <summary>
        /// Index block of the 36 grid points that DirectionToSubgrid keeps for each direction,
        /// given as an inclusive range: Up uses 3–5 and Down 0–2 in steps of six points, while Left
        /// uses 3–5 and Right 0–2 as index mod 6.
        /// </summary>
        private readonly Dictionary<C44Pack.Direction, Vector2Int> _directionToGrid = new Dictionary<C44Pack.Direction, Vector2Int>() { { C44Pack.Direction.Up, new Vector2Int(3, 5) }, { C44Pack.Direction.Down, new Vector2Int(0, 2) }, { C44Pack.Direction.Right, new Vector2Int(0, 2) }, { C44Pack.Direction.Left, new Vector2Int(3, 5) } };
        /// <summary>
        /// Extents passed to NewSubDivide for the 18-point block: 3 by 6 for the contiguous Up and
        /// Down blocks, 6 by 3 for the Left and Right blocks.
        /// </summary>
        private readonly Dictionary<C44Pack.Direction, Vector2Int> _directionToDimensions = new Dictionary<C44Pack.Direction, Vector2Int>() { { C44Pack.Direction.Up, new Vector2Int(3, 6) }, { C44Pack.Direction.Down, new Vector2Int(3, 6) }, {C44Pack.Direction.Right, new Vector2Int(6,3)}, {C44Pack.Direction.Left, new Vector2Int(6,3)} };
        private readonly C44ShapeAnimatorController _shapeAnimatorController = new C44ShapeAnimatorController();
        private readonly C44HelpController _helpController = new C44HelpController();
        private readonly C44TutorialController _tutorialController = new C44TutorialController();

        [Header("Activity References")] [SerializeField]
        private GPGeoplaController _geoplaController;
        [SerializeField] private SmartDraggAnimationController _smartDraggAnimationController;
        [SerializeField] private C44DirectionPanelController _panelController;

        [SerializeField] private Color _shapeColor;
        [SerializeField] private Material _shapeMaterial;
        [SerializeField] private Color _shadowColor;

        /*
         * Status
         */
        private C44Pack.Statement _currentStatementInfo;
        private C44Pack _currentPackInfo;
        /// <summary>
        /// Indices into UserShape.VertexPositions that coincide with a LastStep vertex, and indices
        /// that lie on a LastStep edge instead. Both lists are refilled by each IsInputOk call and
        /// read by HelpAction and HighlightCorrectPins.
        /// </summary>
        private List<int> _numberOfCorrectVertexs;
        private List<int> _vertexsOnSegment;

        /// <summary>
        /// Each step is a set of vertex positions 
        /// </summary>
        public List<Vector2[]> ResultSteps { get; } = new List<Vector2[]>();

        /// <summary>
        /// Final target position; indexing an empty ResultSteps throws, which happens before
        /// GenerateResultSteps runs or when a statement asks for no pins.
        /// </summary>
        public Vector2[] LastStep => ResultSteps[ResultSteps.Count - 1];

        public GPShape UserShape { get; private set; }
        public GPShape GeneratedShape { get; private set; }
        /// <summary>
        /// Target vertex positions taken right after the target is built and before any move;
        /// C44HelpController uses them to put the shape back after its help animation.
        /// </summary>
        public Vector2[] ShapeInitialPosition { get; private set; }
        private string[] _statementParameters;

        public C44ShapeAnimatorController ShapeAnimatorController => _shapeAnimatorController;

        public GPGeoplaController GeoplaController => _geoplaController;

        /// <summary>
        /// Shadow style for InstantiateShape: the serialized shadow colour with no material.
        /// </summary>
        public GPColorsTool.MaterialAndColor ShadowMaterialAndColor => new GPColorsTool.MaterialAndColor()
            { Color = _shadowColor, Material = null };

        private GPShapeInstantiatorsTool _shapeInstantiatorTool;

        public GPShapeInstantiatorsTool ShapeInstantiatorTool => _shapeInstantiatorTool;


        public C44HelpController HelpController => _helpController;

        public SmartDraggAnimationController SmartDraggAnimationController => _smartDraggAnimationController;

        /// <summary>
        /// Order matters. ResetActivity clears the previous shapes and steps first.
        /// GenerateResultSteps needs GeneratedShape to exist. ShapeInitialPosition must be read
        /// before any animation moves the target.
        /// </summary>
        protected override void LoadStatement()
        {
            ResetActivity();
            _geoplaController.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal,
                new Vector2(6, 6));

            _currentPackInfo = _packContainer.Packs[CurrentPack];
            _currentPackInfo.InitializePack();
            _currentStatementInfo = _packContainer.Packs[CurrentPack].Statements[CurrentStatement];
            _statementParameters = GenerateParameters();
            StatementTextComponent.Translator.SetImmediate(_currentStatementInfo.IdStatement, _statementParameters);

            if (!_currentStatementInfo.IsExactPolygon)
            {
                RandomShapeStatement();
            }
            else
            {
                FixedShapeStatement();
            }

            ShapeInitialPosition = GeneratedShape.VertexPositions;
            // Turning off raycasts on the target's vertices keeps pointer input off the shape the
            // steps were computed from.
            GeneratedShape.DisableVerticesRaycast();

            GenerateResultSteps();
            _panelController.SetPanels(_currentStatementInfo.NumberOfPins, _currentStatementInfo.Directions);
            SubmitButton.gameObject.SetActive(false);

            // A tutorial still running from the previous statement is ended before a new one may
            // start on the first statement of a pack that has a tutorial.
            if (_tutorialController.InTutorial)
            {
                _tutorialController.EndTutorial();
            }
            
            if (_currentPackInfo.HasTutorial && IsFirstStatement)
            {
                _tutorialController.Init(this);
            }
        }

        /// <summary>
        /// The help controller acts first: on step 1 it replays or shows a text, and on step 2 it
        /// draws the destination outline.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            _helpController.HelpAction(CurrentStep, HelpComponent);

            // On step 1 the pins are coloured when the last submit hit at least half the target's
            // vertex count, using integer division (2 of 5 suffices). Otherwise the drawn band is
            // removed and the rubber unlocked so the learner can lay out a new one.
            if (CurrentStep == 1)
            {
                if (_numberOfCorrectVertexs.Count >= GeneratedShape.VertexsCount/2)
                {
                    HighlightCorrectPins();
                }
                else if (UserShape != null)
                {
                    UserShape.DestroyGPShape();
                    UserShape = null;
                    _shapeInstantiatorTool.UnLockRubber();
                }
            }
            
            base.HelpAction(calledByHelper);
        }

        /// <summary>
        /// There are three outcomes. A wrong answer before the last step locks the rubber and
        /// submits at once. A wrong answer on the last step first animates the target to LastStep
        /// and submits when the move ends. A right answer shows the optional end text, animates,
        /// and submits one second after the move ends. The out arguments are the fields themselves,
        /// so afterwards they hold this attempt's vertex lists.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LastResult = IsInputOk(out _numberOfCorrectVertexs, out _vertexsOnSegment);
            
            if (!LastResult)
            {
                if (CurrentStep == MaxSteps)
                {
                    _shapeAnimatorController.MoveShape(GeneratedShape, LastStep);
                    // Each lerp handler removes itself when it runs, so repeated submits do not
                    // stack subscriptions.
                    _shapeAnimatorController.OnLerpFinished += OnFinishLerpWrongAnswer;
                }
                else
                {
                    _shapeInstantiatorTool.LockRubber();
                    base.OnSubmitButtonClick();
                }

                return;
            }
            
            if (_currentPackInfo.HasFinalText)
            {
                HelpComponent.ShowHelpText(_currentStatementInfo.IdEndStatement, _statementParameters);
            }

            _shapeAnimatorController.MoveShape(GeneratedShape, LastStep);
            _shapeAnimatorController.OnLerpFinished += OnFinishLerpCorrectAnswer;
        }

        /// <summary>
        /// Lets the plain-class helpers run their coroutines on this component.
        /// </summary>
        public Coroutine StartAnimationCoroutine(IEnumerator coroutine)
        {
            return StartCoroutine(coroutine);
        }

        public void StopAnimationCoroutine(Coroutine coroutine)
        {
            StopCoroutine(coroutine);
        }

        /// <summary>
        /// Builds a rubber shape at the given positions in the shadow colour, with the statement's
        /// polygon type; help step 2 uses it to mark LastStep.
        /// </summary>
        public GPShape InstantiateShape(Vector2[] postitions)
        {
            return GeoplaController.ShapeGenerator.Generate(postitions, GPVector2.Type.rubber,
                ShadowMaterialAndColor, _currentStatementInfo.PolygonType, true, false, false, false);
        }

        private void Start()
        {
            OnInit();

            // Only the shape-instantiator tool stays usable, and within it only the rubber, capped
            // at one use, with yarn locked.
            _geoplaController.GeoplaneEnvironment = GPGeoplaController.Environment.Activity;
            _geoplaController.GPTools.LockAll();
            _geoplaController.GPTools.ShapeInstantiatorTool.Unlock();
            
            _shapeInstantiatorTool = (GPShapeInstantiatorsTool) _geoplaController.GPTools.ShapeInstantiatorTool;
            _shapeInstantiatorTool.UnLockRubber();
            _shapeInstantiatorTool.MaxRubberUses = 1;
            _shapeInstantiatorTool.LockYarn();
            _helpController.Init(this);

            // ShapeCreated is subscribed before the first LoadStatement, so shapes created after
            // the statement loads are captured.
            GPShape.OnGPShapeIsCreated += ShapeCreated;
            LoadStatement();
        }

        private void OnDestroy()
        {
            // OnGPShapeIsCreated is static, so the handler must be removed here or it would keep
            // calling into this destroyed controller.
            GPShape.OnGPShapeIsCreated -= ShapeCreated;
            if (_tutorialController.InTutorial)
            {
                _tutorialController.EndTutorial();
            }
        }

        /// <summary>
        /// Keeps 18 of the 36 grid points, in their original order. Up copies from index
        /// interval.x*6 = 18 to the end, and Down copies indices 0 to (2+1)*6-1 = 17. Left keeps
        /// points whose index % 6 is at least 3, and Right keeps those at most 2. The array of
        /// (interval.y-interval.x+1)*6 = 18 slots fits because the grid holds exactly 36 points.
        /// </summary>
        private Vector2[] DirectionToSubgrid(Vector2[] grid, C44Pack.Direction direction)
        {
            Vector2Int interval = _directionToGrid[direction];

            Vector2[] subGrid = new Vector2[(interval.y - interval.x + 1) * 6];
            var count = 0;
            switch (direction)
            {
                case C44Pack.Direction.Up:
                    var startIndex = interval.x * 6;
                    count = 0;
                    for (int i = startIndex; i < grid.Length; i++)
                    {
                        subGrid[count] = grid[i];
                        count++;
                    }
                    break;
                case C44Pack.Direction.Down:
                    var finalIndex = (interval.y+1) * 6;
                    for (int i = 0; i < finalIndex; i++)
                    {
                        subGrid[i] = grid[i];
                    }
                    break;
                case C44Pack.Direction.Left:
                    var min = interval.x;
                    count = 0;
                    for (int i = 0; i < grid.Length; i++)
                    {
                      
                      if (i%6 >= min)
                      {
                          subGrid[count] = grid[i];
                          count++;
                      }
                    }
                    break;
                case C44Pack.Direction.Right:
                    var max = interval.y;
                    count = 0;
                    for (int i = 0; i < grid.Length; i++)
                    {
                      
                      if (i%6 <= max)
                      {
                          subGrid[count] = grid[i];
                          count++;
                      }
                    }
                    break;
            }

            return subGrid;
        }

        /// <summary>
        /// A user vertex is correct when it lies within 0.001 of any LastStep vertex; otherwise it
        /// is on a segment when it falls on an edge of the LastStep outline. The answer fails when
        /// there is no user shape, when it has fewer vertices than the target, when its lines
        /// cross, or when any vertex is neither correct nor on a segment. Example: a target
        /// triangle against a band with 4 pins, 3 on corners and 1 on an edge, passes.
        /// </summary>
        private bool IsInputOk(out List<int> numberOfCorrectVertexs, out List<int> vertexsOnSegment)
        {
            numberOfCorrectVertexs = new List<int>();
            vertexsOnSegment = new List<int>();
            
            if (UserShape is null)
            {
                return false;
            }

            int vertexOnSegmentCounter = 0;
            // Shapes[0]'s line controller is used here to build the edges of the LastStep outline.
            List<GPLineController.Line> lines =
                _geoplaController.Shapes[0].LineController.CreateLines(LastStep);
            for (int i = 0; i < UserShape.VertexPositions.Length; i++)
            {
                for (int j = 0; j < LastStep.Length; j++)
                {
                    if (Vector2.Distance(LastStep[j], UserShape.VertexPositions[i]) < 0.001f)
                    {
                        Debug.Log("Correct Vertex");
                        numberOfCorrectVertexs.Add(i);
                        break;
                    }
                }

                // Called from OnSubmitButtonClick, _numberOfCorrectVertexs is the same variable as
                // the out parameter numberOfCorrectVertexs, so this tests the list being filled in
                // this call.
                if (!_numberOfCorrectVertexs.Contains(i))
                {
                    for (int j = 0; j < lines.Count; j++)
                    {
                        if (UserShape.LineController.CheckPointInSegment(UserShape.VertexPositions[i],
                            lines[j]))
                        {
                            Debug.Log("Vertex on Segment");
                            vertexsOnSegment.Add(i);
                            vertexOnSegmentCounter++;
                            break;
                        }
                    }
                }
            }

            if (UserShape.VertexsCount < GeneratedShape.VertexsCount || UserShape.LineController.IntersectingLines)
            {
                LastResult = false;
                return LastResult;
            }

            if (UserShape.VertexsCount != numberOfCorrectVertexs.Count + vertexOnSegmentCounter)
            {
                return false;
            }

            // Vertices on segments are added to both sides, so this reduces to the correct count
            // equalling the target's vertex count.
            return numberOfCorrectVertexs.Count + vertexOnSegmentCounter == GeneratedShape.VertexsCount +
                vertexOnSegmentCounter;
        }

        /// <summary>
        /// Adds one step per pin. Each pin shifts the running displacement one grid spacing in the
        /// current direction, and the step is the target's vertices plus that total. horizontalSize
        /// is the y gap between points 0 and 6, and verticalSize is the x gap between points 0 and
        /// 1. Example: Directions {Right, Up} with NumberOfPins {2, 1} gives offsets (v,0), (2v,0)
        /// and (2v,h), where v is verticalSize and h is horizontalSize; the last of these is
        /// LastStep.
        /// </summary>
        private void GenerateResultSteps()
        {
            float horizontalSize = GPGridController.Instance.PointPositions[0].y -
                               GPGridController.Instance.PointPositions[6].y;
            float verticalSize = GPGridController.Instance.PointPositions[1].x -
                                 GPGridController.Instance.PointPositions[0].x;
            
            Vector2 displacement = Vector2.zero;
            for (int i = 0; i < _currentStatementInfo.Directions.Length; i++)
            {
                for (int j = 0; j < _currentStatementInfo.NumberOfPins[i]; j++)
                {
                    C44Pack.Direction direction = _currentStatementInfo.Directions[i];

                    switch (direction)
                    {
                        case C44Pack.Direction.Up:
                            displacement += new Vector2(0, horizontalSize);
                            break;
                        case C44Pack.Direction.Down:
                            displacement += new Vector2(0, -horizontalSize);
                            break;
                        case C44Pack.Direction.Left:
                            displacement += new Vector2(-verticalSize, 0);
                            break;
                        case C44Pack.Direction.Right:
                            displacement += new Vector2(verticalSize, 0);
                            break;
                    }

                    Vector2[] step = new Vector2[GeneratedShape.VertexsCount];
                    for (int k = 0; k < GeneratedShape.VertexPositions.Length; k++)
                    {
                        step[k] = GeneratedShape.VertexPositions[k] + displacement;
                    }

                    ResultSteps.Add(step);
                }
            }
        }
        
        /// <summary>
        /// Takes the first shape created once a target exists and while no user shape is held;
        /// later shapes are ignored until ResetActivity or HelpAction clears UserShape. During the
        /// tutorial it also waits until the geoplane holds at least three shapes. The target is
        /// recoloured at this point, and the user shape's sorting is overridden with "Activity" and
        /// 10.
        /// </summary>
        private void ShapeCreated(GPShape shape)
        {
            if (GeneratedShape is null || !(UserShape is null)) return;

            if (_tutorialController.InTutorial && _geoplaController.Shapes.Count < 3)
            {
                return;
            }

            SubmitButton.gameObject.SetActive(true);

            GeneratedShape.SetColor(_shapeColor, _shapeMaterial);
            
            
            UserShape = shape;
            UserShape.OverrideSortingOnShape(true, "Activity", 10);
            shape.OverrideSortingOnVertices(false);
        }

        /// <summary>
        /// Nulls both shape references so that ShapeCreated's guard starts over, and clears
        /// ResultSteps so no steps remain from the previous statement.
        /// </summary>
        private void ResetActivity()
        {
            _geoplaController.DestroyAllGPShapes();
            _panelController.ResetPanels();
            SubmitButton.gameObject.SetActive(false);
            ResultSteps.Clear();
            UserShape = null;
            GeneratedShape = null;
        }

        /// <summary>
        /// Vertices listed in _numberOfCorrectVertexs end green. The others turn red unless they
        /// lie on a target edge, in which case they keep their colour. A correct vertex may be
        /// painted red on an earlier j pass, but its matching pass sets it green and later passes
        /// skip it because it is already in correctVertexes. Nothing is coloured when the correct
        /// list is empty.
        /// </summary>
        private void HighlightCorrectPins()
        {
            List<GPVertex> correctVertexes = new List<GPVertex>();
            for (int i = 0; i < UserShape.Vertices.Length; i++)
            {
                for (int j = 0; j < _numberOfCorrectVertexs.Count; j++)
                {
                    if (i == _numberOfCorrectVertexs[j])
                    {
                        UserShape.Vertices[i].AttachedImage.color = Color.green;
                        correctVertexes.Add(UserShape.Vertices[i]);
                    }
                    else if(!correctVertexes.Contains(UserShape.Vertices[i]) && !_vertexsOnSegment.Contains(i))
                    {
                        UserShape.Vertices[i].AttachedImage.color = Color.red;
                    }
                        
                }
            }
        }

        /// <summary>
        /// Fills one pair of translation parameters per direction: the pin count, replaced by the
        /// fixed "J01n" id when the count is 1, followed by the direction text id. Because i steps
        /// by 2 while count indexes both arrays, NumberOfPins and Directions must be the same
        /// length. Example outside pack 0: pins {2, 1} with directions {Up, Left} gives [2, Up id,
        /// J01n, Left id].
        /// </summary>
        private string[] GenerateParameters()
        {
            string[] parameters = new string[_currentStatementInfo.NumberOfPins.Length + _currentStatementInfo.Directions.Length];
            var count = 0;
            for (int i = 0; i < parameters.Length; i+= 2)
            {
                if (_currentStatementInfo.NumberOfPins[count] == 1)
                {
                    parameters[i] = TextTranslator.ValueToId("J01n");
                }
                else
                {
                    parameters[i] = TextTranslator.ValueToId(_currentStatementInfo.NumberOfPins[count]);
                }

                parameters[i + 1] = TextTranslator.ValueToId(_directionToId[_currentStatementInfo.Directions[count]]);
                if (CurrentPack == 0)
                {
                    parameters[i + 1] = TextTranslator.ValueToId(_directionToIdFirstPack[_currentStatementInfo.Directions[count]]);
                }

                count++;
            }

            return parameters;
        }

        /// <summary>
        /// With two or more directions, picks whichever of the first two has more pins, with ties
        /// going to the second. The target is then the first subdivision of that direction's
        /// 18-point block.
        /// </summary>
        private void RandomShapeStatement()
        {
            int directionIndex = 0;
            if (_currentStatementInfo.Directions.Length > 1)
            {
                directionIndex = _currentStatementInfo.NumberOfPins[0] > _currentStatementInfo.NumberOfPins[1]
                ? 0
                : 1;
            }
           
            
            var points = DirectionToSubgrid(GPGridController.Instance.PointPositions,
                _currentStatementInfo.Directions[directionIndex]);
            
            List<Vector2[][]> subdivisions = _subGridGenerator.NewSubDivide(points, SubGridGenerator.SubDivisionType.VectorSubGrid,
                0, _currentStatementInfo.Subgrid, _directionToDimensions[_currentStatementInfo.Directions[directionIndex]]);
            
            GeneratedShape = _geoplaController.CreateGPShape(GPVector2.Type.rubber,
                _currentStatementInfo.PolygonType, _geoplaController.GetRandomColorButton(), subdivisions[0], true);
        }

        private void FixedShapeStatement()
        {
            Vector2[] vertices = new Vector2[_currentStatementInfo.VertexPositions.Length];
            for (int i = 0; i < vertices.Length; i++)
            {
                // Statement coordinates map to point index x*6+y; for example, (2,3) selects point
                // 15.
                vertices[i] = _geoplaController.Grid.PointPositions[
                    _currentStatementInfo.VertexPositions[i].x * 6 + _currentStatementInfo.VertexPositions[i].y];
            }

            GeneratedShape = _geoplaController.ShapeGenerator.Generate(vertices, 
                GPVector2.Type.rubber,_geoplaController.GetRandomColorButton(), _currentStatementInfo.PolygonType);
        }

        private IEnumerator WaitAfterCorrectAnswer()
        {
            // The one-second pause keeps the target shown at its destination before the base
            // submit runs.
            yield return new WaitForSeconds(1f);
            base.OnSubmitButtonClick();
        }
        
        private void OnFinishLerpCorrectAnswer()
        {
            StartCoroutine(WaitAfterCorrectAnswer());
            _shapeAnimatorController.OnLerpFinished -= OnFinishLerpCorrectAnswer;
        }

        private void OnFinishLerpWrongAnswer()
        {
            base.OnSubmitButtonClick();
            _shapeAnimatorController.OnLerpFinished -= OnFinishLerpWrongAnswer;
        }
    }
}
