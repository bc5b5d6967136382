/*
 * Runs a geoboard activity about pairs of lines, one statement at a time, in one of three modes:
 * marking with a pin where lines cross, drawing rubber-band segments, or selecting lines already
 * on the board. LoadStatement clears the last statement and builds a grid for the mode. It locks
 * the tools the mode doesn't use, sets the prompt, places the statement's ready-made lines on
 * shuffled grid regions in distinct colours, and records where pin-type lines meet. FixedUpdate
 * shows or hides the submit button from the board's state, and OnSubmitButtonClick sends the board
 * to C9StatementValidator. That validator also fills the list of correct shapes that HelpAction
 * highlights, step by step. Awake must create that list and Start must cache the pin and shape
 * tools before the first LoadStatement runs.
 */
using Contents.Widgets.Geopla.Tools;
using Contents.Widgets.Geopla;
using System.Collections.Generic;
using UnityEngine;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Shape;
using System.Collections;

namespace Contents.AppletControllers.C9
{
    /// <summary>
    /// Applet controller whose shared state (the correct-shape list, the expected pin position, the
    /// marked grid point and the placed pin) is rebuilt on each LoadStatement and read by help,
    /// submit and validation.
    /// </summary>
    public class C9Controller : Core.Contents.Applet
    {
        /// <summary>
        /// The three modes a statement can use; each one gets its own grid size, tool locks, prompt
        /// texts and submit-button rule.
        /// </summary>
        public enum StatementVariations
        {
            MarkPointLineCrosses ,
            Draw,
            Select
        }

        /// <summary>
        /// The kind of line pair a statement asks for; LoadStatement and HelpAction share one hint
        /// and prompt across several of these values, so related values behave alike.
        /// </summary>
        public enum Variationtargets
        {
            None,
            ParallelLines,
            PerpendicularLines,
            NotPerpendicular,
            ParallelToOther,
            SecantOblique,
            NotParallel,
            SecantObliqueToOther,
            PerpendicularToOther,
            Oblique,
            CrossOnPoint,
            DoubleCrossOnPoint,
            ObliqueToOther
        }

        /// <summary>
        /// One statement's settings. The length of _lineTypes is the number of lines placed before
        /// the player acts, and when it is zero in Draw mode the player must draw both lines.
        /// </summary>
        [System.Serializable]
        public struct Statement
        {
            public StatementVariations variation;
            public Variationtargets variationTargets;
            public LinesGenerator.LineType[] _lineTypes;
        }

        /// <summary>
        /// Geoboard that owns the grid, the shapes and the tools; every step of the activity goes
        /// through it.
        /// </summary>
        [SerializeField] private GPGeoplaController _geopla;
        [SerializeField] private Statement _statementForced;
        [SerializeField] private Statement[] _statements;
        [SerializeField] private GPColorsTool.MaterialAndColor _materialAndColor;
        [SerializeField] private GeometricHelpController _geometricHelpController;
        /// <summary>
        /// Checks the player's input against the current statement and also outputs the shapes that
        /// form correct pairs.
        /// </summary>
        [SerializeField] private C9StatementValidator _statemenValidator = new C9StatementValidator();
        private GPPinTool _gpPinTool;
        private GPShapeInstantiatorsTool _shapeInstantiatorTool;
        /// <summary>
        /// Grid point lying at the expected crossing; it is turned red by help and has its colour
        /// restored by ResetStatement.
        /// </summary>
        private GPPoint _modifiedGPPoint;
        /// <summary>
        /// Filled by the validator's out parameter in pairs at consecutive indices, which
        /// HelpAction uses to highlight both lines of a pair.
        /// </summary>
        private List<CorrectShape> _correctShapesForStatement;
        /// <summary>
        /// Meeting point of the last placed pin-type line, or zero when the statement has none;
        /// GetClosestGPPointToCrossPoint and the validator read it.
        /// </summary>
        private Vector3 _correctPinPosition = Vector3.zero;
        private SubGridGenerator _subGridGenerator = new SubGridGenerator();
        /// <summary>
        /// Pin placed by code for the CrossOnPoint and DoubleCrossOnPoint targets; HelpAction
        /// pulses it for CrossOnPoint.
        /// </summary>
        private GameObject _instantiatedPin;

        /// <summary>
        /// A shape that the validator counts as part of a correct answer, with the kind of line
        /// pair it belongs to.
        /// </summary>
        public struct CorrectShape
        {
            public GPShape shape;
            public Variationtargets typeOfLine;
        }


        /// <summary>
        /// Builds help in stages keyed by CurrentStep, then runs the base help and re-shows the
        /// statement text.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            // Help can run before any submit, so the list may still be empty; IsResultOk fills it
            // through the validator's out parameter.
            if (_correctShapesForStatement.Count == 0)
            {
                IsResultOk();
            }

            if (_statements[CurrentStatement].variation == StatementVariations.Select)
            {
                // In Select mode, step 1 only shows the geometric hint for the target kind, while
                // steps 2 and 3 point at actual lines.
                if (CurrentStep == 1)
                {
                    switch (_statements[CurrentStatement].variationTargets)
                    {
                        case Variationtargets.None:
                            break;
                        case Variationtargets.ParallelLines:
                        case Variationtargets.ParallelToOther:
                        case Variationtargets.NotParallel:
                            _geometricHelpController.ActivateObject(true);
                            _geometricHelpController.SetHelp(LinesGenerator.LineType.parallel);
                            break;
                        case Variationtargets.PerpendicularLines:
                        case Variationtargets.NotPerpendicular:
                        case Variationtargets.PerpendicularToOther:
                            _geometricHelpController.ActivateObject(true);
                            _geometricHelpController.SetHelp(LinesGenerator.LineType.perpendicular);
                            break;
                        case Variationtargets.SecantOblique:
                        case Variationtargets.Oblique:
                        case Variationtargets.SecantObliqueToOther:
                        case Variationtargets.ObliqueToOther:
                            _geometricHelpController.ActivateObject(true);
                            _geometricHelpController.SetHelp(LinesGenerator.LineType.oblique);
                            break;
                    }
                }


                if (CurrentStep == 2)
                {
                    // Random.Range with int bounds excludes the upper bound, and an odd index is
                    // moved down to start its pair. For example, with 6 shapes a roll of 3 becomes
                    // 2, so shapes 2 and 3 light up together.
                    int index = UnityEngine.Random.Range(0, _correctShapesForStatement.Count);
                    if (index % 2 != 0)
                    {
                        index--;
                    }
                    _correctShapesForStatement[index].shape.Highlight(2);
                    _correctShapesForStatement[index + 1].shape.Highlight(2);
                }
                else if (CurrentStep == 3)
                {
                    // The last help step lights up every correct pair; the step of 2 relies on the
                    // list holding whole pairs.
                    for (int i = 0; i < _correctShapesForStatement.Count; i += 2)
                    {
                        _correctShapesForStatement[i].shape.Highlight(2);
                        _correctShapesForStatement[i + 1].shape.Highlight(2);
                    }
                }
            }
            else if (_statements[CurrentStatement].variation == StatementVariations.Draw)
            {
                switch (_statements[CurrentStatement].variationTargets)
                {
                    case Variationtargets.None:
                        break;
                    case Variationtargets.ParallelLines:
                    case Variationtargets.ParallelToOther:
                    case Variationtargets.NotParallel:
                        _geometricHelpController.ActivateObject(true);
                        _geometricHelpController.SetHelp(LinesGenerator.LineType.parallel);
                        break;
                    case Variationtargets.PerpendicularLines:
                    case Variationtargets.NotPerpendicular:
                    case Variationtargets.PerpendicularToOther:
                        _geometricHelpController.ActivateObject(true);
                        _geometricHelpController.SetHelp(LinesGenerator.LineType.perpendicular);
                        break;
                    case Variationtargets.SecantOblique:
                    case Variationtargets.Oblique:
                    case Variationtargets.SecantObliqueToOther:
                    case Variationtargets.ObliqueToOther:
                        _geometricHelpController.ActivateObject(true);
                        _geometricHelpController.SetHelp(LinesGenerator.LineType.oblique);
                        break;
                    // With no rubber band to hint at, help pulses the pin that marks where the
                    // lines must cross.
                    case Variationtargets.CrossOnPoint:
                        if (_instantiatedPin != null)
                        {
                            StartCoroutine(ScaleUpCoroutine());
                        }
                        break;
                }
            }

            base.HelpAction(calledByHelper);
            StatementTextComponent.Show();
            // Clears any selection left by the player so the highlighted lines stand out.
            _geopla.DeselectAllGPShapes();

            // Only MarkPointLineCrosses and CrossOnPoint in Draw mode set a marked point. On step
            // 1 help shows the pin tool and the target point, and on later steps it hands the pin
            // tool a null tutorial target.
            if (_modifiedGPPoint != null)
            {
                if (CurrentStep == 1)
                {
                    _geopla.GPTools.PinTool.Hightlight();
                    _modifiedGPPoint.Hightlight(Color.red);
                }
                else
                {
                    _geopla.GPTools.PinTool.TutorialMode(null);
                }
            }
        }

        /// <summary>
        /// Passes the position of the last activated pin, or null when no pin was activated, along
        /// with the expected crossing position. The correct-shape list is refilled as a side effect
        /// of the call.
        /// </summary>
        public bool IsResultOk()
        {
            return  _statemenValidator.IsInputOK(_statements[CurrentStatement], _geopla, out _correctShapesForStatement,
                    (_gpPinTool.LastActivedGPPin) ? (Vector3?)_gpPinTool.LastActivedGPPin.transform.position : null,_correctPinPosition);
        }

        /// <summary>
        /// Hides submit so that FixedUpdate decides again, and removes every shape and highlight
        /// from the previous statement before a new one is built.
        /// </summary>
        private void ResetStatement()
        {
            SubmitButton.gameObject.SetActive(false);
            _correctShapesForStatement.Clear();
            _geopla.DestroyAllGPShapes();
            if (_modifiedGPPoint != null)
            {
                _modifiedGPPoint.ResetLastColor();
                _modifiedGPPoint = null;
            }
            _geometricHelpController.ActivateObject(false);
        }

        /// <summary>
        /// Builds the current statement. The work runs in this order: reset, set step and help
        /// counts by pack, build the grid and tools for the mode, place the ready-made lines, find
        /// the crossing point, then play tutorials.
        /// </summary>
        protected override void LoadStatement()
        {

            ResetStatement();
            Statement currentStatement =  _statements[CurrentStatement];
            List<Vector2[][]> subVertices = null;

            // Packs 0, 1, 4, 5 and 8 get one step and one help, packs 2, 3, 6 and 7 get three, and
            // any other pack keeps its current composition.
            switch (CurrentPack)
            {
                case 0:
                case 1:
                    ChangeStepComposition(1);
                    ChangeHelpsComposition(1);
                    break;
                case 2:
                case 3:
                    ChangeStepComposition(3);
                    ChangeHelpsComposition(3);
                    break;
                case 4:
                case 5:
                    ChangeStepComposition(1);
                    ChangeHelpsComposition(1);
                    break;
                case 6:
                case 7:
                    ChangeStepComposition(3);
                    ChangeHelpsComposition(3);
                    break;
                case 8:
                    ChangeStepComposition(1);
                    ChangeHelpsComposition(1);
                    break;
                default:
                    break;
            }

            _geopla.MaxSelectableShapes = -1;

            switch (currentStatement.variation)
            {
                // 5 by 5 grid with a single pin allowed; the colour and shape tools are locked, so
                // placing the pin is the only action left.
                case StatementVariations.MarkPointLineCrosses:
                    _geopla.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(5, 5));
                    Vector2[] markPointVertices = GPGridController.Instance.PointPositions;
                    var markPointBounds = GPGridController.Instance.PointBounds;

                    _gpPinTool.MaxPins = 1;
                    _geopla.GPTools.ColorsTool.Lock();
                    _gpPinTool.AutoDelayedHighlight();
                    _geopla.GPTools.ShapeInstantiatorTool.Lock();

                    //get sub-vertices lists
                    subVertices = _subGridGenerator.SubDivide(markPointVertices, markPointBounds, Vector2.one, 5);

                    StatementTextComponent.Translator.SetImmediate("S729");
                    
                    break;
                case StatementVariations.Draw:
                    _geopla.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(5, 5));
                    Vector2[] drawVertices = GPGridController.Instance.PointPositions;
                    var drawBounds = GPGridController.Instance.PointBounds;

                    // Only rubber bands can be drawn in this mode. The number of bands allowed is
                    // chosen so that, together with the ready-made lines, there are two lines on
                    // the board.
                    _shapeInstantiatorTool.LockYarn();

                    switch (currentStatement.variationTargets)
                    {
                        case Variationtargets.ParallelLines:
                        case Variationtargets.ParallelToOther:
                            if (currentStatement._lineTypes.Length == 0)
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 2;
                                StatementTextComponent.Translator.SetImmediate("S735",
                                    new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(2) });
                            }
                            else
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 1;
                                StatementTextComponent.Translator.SetImmediate("S732");
                            }
                            break;
                        case Variationtargets.PerpendicularLines:
                        case Variationtargets.PerpendicularToOther:
                            if (currentStatement._lineTypes.Length == 0)
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 2;
                                StatementTextComponent.Translator.SetImmediate("S736",
                                    new[] { Core.TranslationModule.Components.TextTranslator.ValueToId(2) });
                            }
                            else
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 1;
                                StatementTextComponent.Translator.SetImmediate("S733");
                            }
                            break;
                        case Variationtargets.SecantOblique:
                        case Variationtargets.SecantObliqueToOther:
                        case Variationtargets.Oblique:
                        case Variationtargets.ObliqueToOther:
                            if (currentStatement._lineTypes.Length == 0)
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 2;
                                StatementTextComponent.Translator.SetImmediate("S734");
                            }
                            else
                            {
                                _shapeInstantiatorTool.MaxRubberUses = 1;
                                StatementTextComponent.Translator.SetImmediate("S741");
                            }
                            break;
                        case Variationtargets.CrossOnPoint:
                            _shapeInstantiatorTool.MaxRubberUses = 1;
                            StatementTextComponent.Translator.SetImmediate("S1055");
                            break;
                        // One pin is placed at a random interior grid point and locked there. With
                        // bounds of 5 by 5, both ranges become Range(2, 3), so x = y = 2 and the
                        // pin lands at index 2 * 5 + 2 = 12, the centre.
                        case Variationtargets.DoubleCrossOnPoint:
                            _gpPinTool.MaxPins = 1;
                            _shapeInstantiatorTool.MaxRubberUses = 2;
                            StatementTextComponent.Translator.SetImmediate("S1058");

                            //select random index
                            int randX = UnityEngine.Random.Range(2, (int)drawBounds.x - 2);
                            int randY = UnityEngine.Random.Range(2, (int)drawBounds.y - 2);

                            // The index is row-major: randY full rows of bounds.x points, then
                            // randX along the row.
                            _instantiatedPin = _gpPinTool.AttachPin(drawVertices[(int)(randY * drawBounds.x + randX)], true);
                            break;
                    }

                    // The pin tool is locked after any code-placed pin, so the player can't add or
                    // move pins in Draw mode.
                    _gpPinTool.Lock();
                    _geopla.GPTools.ColorsTool.Lock();

                    //get sub-vertices lists
                    subVertices = _subGridGenerator.SubDivide(drawVertices, drawBounds, Vector2.one, 3);
                    break;
                case StatementVariations.Select:
                    // The larger 10 by 10 grid leaves room for several line pairs; every tool is
                    // locked, so choosing shapes is the only action.
                    _geopla.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(10, 10));
                    Vector2[] selectVertices = GPGridController.Instance.PointPositions;
                    var selectBounds = GPGridController.Instance.PointBounds;

                    _geopla.GPTools.PinTool.Lock();
                    _geopla.GPTools.ColorsTool.Lock();
                    _geopla.GPTools.ShapeInstantiatorTool.Lock();

                    switch (currentStatement.variationTargets)
                    {
                        case Variationtargets.ParallelLines:
                        case Variationtargets.ParallelToOther:
                            StatementTextComponent.Translator.SetImmediate("S4036");
                            break;
                        case Variationtargets.PerpendicularLines:
                        case Variationtargets.PerpendicularToOther:
                            StatementTextComponent.Translator.SetImmediate("S4037");
                            break;
                        case Variationtargets.SecantOblique:
                        case Variationtargets.SecantObliqueToOther:
                        case Variationtargets.Oblique:
                        case Variationtargets.ObliqueToOther:
                            StatementTextComponent.Translator.SetImmediate("S4035");
                            break;
                        case Variationtargets.NotPerpendicular:
                            StatementTextComponent.Translator.SetImmediate("S4038");
                            break;
                        case Variationtargets.NotParallel:
                            StatementTextComponent.Translator.SetImmediate("S4042");
                            break;
                    }

                    //get sub-vertices lists
                    subVertices = _subGridGenerator.NewSubDivide(selectVertices, SubGridGenerator.SubDivisionType.SegmentNumber, GetSubdivisionForGrid(currentStatement));
                    break;
            }

            //populate array with indexes of sub-vertices lists then shuffle them
            int[] _correctIndexes = new int[currentStatement._lineTypes.Length];
            for (int i = 0; i < _correctIndexes.Length; i++)
            {
                _correctIndexes[i] = i;
            }
            _correctIndexes = ShuffleArray(_correctIndexes);

            //also pick a distinct random color for each line
            Vector2 correctPinPosition = Vector2.zero;
            List<GPColorsTool.MaterialAndColor> randomMaterialAndColorList = new List<GPColorsTool.MaterialAndColor>();
            for (int i = 0; i < currentStatement._lineTypes.Length; i++)
            {
                Vector2 meetingPoint = Vector3.zero;

                // This loop only ends when a colour not yet used comes up, so the palette must
                // offer at least as many colours as the statement has lines.
                GPColorsTool.MaterialAndColor materialAndColor = _geopla.GetRandomColorButton();
                while (randomMaterialAndColorList.Contains(materialAndColor))
                {
                    materialAndColor = _geopla.GetRandomColorButton();
                }
                randomMaterialAndColorList.Add(materialAndColor);
                // Every mode except MarkPointLineCrosses gets distinct random colours;
                // MarkPointLineCrosses uses the single configured colour and passes false as the
                // last argument.
                if(currentStatement.variation!=StatementVariations.MarkPointLineCrosses)
                {
                    _geopla.CreateGPShape(currentStatement._lineTypes[i], materialAndColor, subVertices[_correctIndexes[i]], out meetingPoint, true, true);
                }
                else
                {
                    _geopla.CreateGPShape(currentStatement._lineTypes[i], _materialAndColor, subVertices[_correctIndexes[i]], out meetingPoint, true, false);
                }
                

                // Get meeting point for locked pins
                if (currentStatement._lineTypes[i] == LinesGenerator.LineType.doubleGoesThroughPin
                    || currentStatement._lineTypes[i] == LinesGenerator.LineType.goesThroughPin)
                    correctPinPosition = meetingPoint;
            }

            // Colliders are updated once every shape exists. Only Select mode leaves the shapes
            // selectable, so in the other modes taps don't select the ready-made lines.
            for (int i = 0; i < _geopla.Shapes.Count; i++)
            {
                _geopla.Shapes[i].UpdateCollider();
                if (currentStatement.variation != StatementVariations.Select)
                {
                    _geopla.Shapes[i].IsSelectable = false;
                }
            }

            // Must be stored before GetClosestGPPointToCrossPoint, which reads this field and not
            // the local value.
            _correctPinPosition = correctPinPosition;

            // The pin for CrossOnPoint is placed at the computed meeting point, and the matching
            // grid point is kept for help highlighting.
            if(currentStatement.variation == StatementVariations.Draw && currentStatement.variationTargets == Variationtargets.CrossOnPoint) 
            {
                GetClosestGPPointToCrossPoint();
                _gpPinTool.MaxPins = 1;
                _instantiatedPin = _gpPinTool.AttachPin(correctPinPosition, true);
            } 
            else if(currentStatement.variation == StatementVariations.MarkPointLineCrosses)
            {
                GetClosestGPPointToCrossPoint();
                // The pin tutorial ends on the crossing point. This needs
                // GetClosestGPPointToCrossPoint to have found a grid point near the meeting point.
                _gpPinTool.TargetTutorialEndPosition = _modifiedGPPoint.gameObject;

                
            }

            _geopla.GPTools.PlayCorrespondantTutorials();

            //disable Raycast
            for (int i = 0; i < _geopla.Shapes.Count; i++)
            {
                for (int j = 0; j < _geopla.Shapes[i].Vertices.Length; j++)
                {
                    _geopla.Shapes[i].Vertices[j].DisableRaycastTarget();
                }
            }
            base.LoadStatement();
        }

        [ContextMenu("SubmitButton")]
        public override void OnSubmitButtonClick()
        {
            // In Draw mode, two segments on one line show a help message and return early, so
            // LastResult isn't set and the base submit doesn't run.
            if (_statements[CurrentStatement].variation == StatementVariations.Draw && CheckSegementsOnSameLine())
            {
                HelpComponent.ShowHelpText("S4048");
                return;
            }
            LastResult = IsResultOk();
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// Creates the list before Start runs LoadStatement, since ResetStatement clears it and
        /// HelpAction reads it.
        /// </summary>
        private void Awake()
        {
            _correctShapesForStatement = new List<CorrectShape>();
        }

        // Start is called before the first frame update
        private void Start()
        {

            Application.targetFrameRate = 60;

            // OnInit runs before the tools are cached and before LoadStatement; LoadStatement
            // relies on _gpPinTool and _shapeInstantiatorTool being set.
            OnInit();
            _gpPinTool = _geopla.GPTools.PinTool as GPPinTool;
            _geopla.GeoplaneEnvironment = GPGeoplaController.Environment.Activity;
            _shapeInstantiatorTool = _geopla.GPTools.ShapeInstantiatorTool as GPShapeInstantiatorsTool;
            // Each rubber band or yarn can have at most two vertices, so every drawn shape is a
            // segment; CheckSegementsOnSameLine reads only vertices 0 and 1.
            _shapeInstantiatorTool.MaxRubberGPVertexs = 2;
            _shapeInstantiatorTool.MaxYanGPVertexs = 2;

            // The UI stays locked while any tool tutorial plays and unlocks when that tutorial
            // ends.
            _geopla.GPTools.OnToolTutorialStarted += (tool) => LockUI();
            _geopla.GPTools.OnToolTutorialEnd += (tool) => UnLockUI();


            LoadStatement();
        }

        /// <summary>
        /// Shows or hides submit on each physics step. Once shown, it stays visible in
        /// MarkPointLineCrosses and Draw until ResetStatement hides it, while in Select it follows
        /// the selection both ways.
        /// </summary>
        private void FixedUpdate()
        {
            if (!SubmitButton.gameObject.activeSelf)
            {
                switch (_statements[CurrentStatement].variation)
                {
                    case StatementVariations.MarkPointLineCrosses:
                        SubmitButton.gameObject.SetActive(true);
                        break;
                    case StatementVariations.Draw:
                        // The count includes the ready-made lines. With one placed line, the first
                        // drawn band brings it to 2 and shows submit; with none placed, the player
                        // must draw two bands.
                        if (_geopla.Shapes.Count >= 2)
                        {
                            SubmitButton.gameObject.SetActive(true);
                        }
                        break;
                    case StatementVariations.Select:
                        bool containsSelectedShape = false;
                        for (int i = 0; i < _geopla.Shapes.Count; i++)
                        {
                            if (_geopla.Shapes[i].IsSelected)
                            {
                                SubmitButton.gameObject.SetActive(true);
                                containsSelectedShape = true;
                                break;
                            }
                        }
                        if (!containsSelectedShape)
                        {
                            SubmitButton.gameObject.SetActive(false);
                        }
                        break;
                    default:
                        SubmitButton.gameObject.SetActive(true);
                        break;
                }
            }
            else
            {
                if (_statements[CurrentStatement].variation == StatementVariations.Select)
                {
                    bool containsSelectedShape = false;
                    for (int i = 0; i < _geopla.Shapes.Count; i++)
                    {
                        if (_geopla.Shapes[i].IsSelected)
                        {
                            SubmitButton.gameObject.SetActive(true);
                            containsSelectedShape = true;
                            break;
                        }

                    }
                    if (!containsSelectedShape)
                    {
                        SubmitButton.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// In Select mode the grid is divided into as many segment regions as the statement has
        /// ready-made lines.
        /// </summary>
        private int GetSubdivisionForGrid(Statement statement)
        {
            return statement._lineTypes.Length;
        }

        /// <summary>
        /// Fisher–Yates shuffle done in place, and the same array is returned. Each position i
        /// swaps with a random index in [i, Length), so for [0, 1, 2] the first swap partner is any
        /// of the three.
        /// </summary>
        private int[] ShuffleArray(int[] arrayToShuffle)
        {
            for (int i = 0; i < arrayToShuffle.Length; i++)
            {
                int temp = arrayToShuffle[i];
                int randomIndex = UnityEngine.Random.Range(i, arrayToShuffle.Length);
                arrayToShuffle[i] = arrayToShuffle[randomIndex];
                arrayToShuffle[randomIndex] = temp;
            }
            return arrayToShuffle;
        }

        /// <summary>
        /// Debug aid that logs the line-pair type of shapes 0 and 1, 2 and 3, and so on; it reads i
        /// + 1, so it expects an even number of shapes.
        /// </summary>
        [ContextMenu("CHECKLINES")]
        public void CheckTypeOfLines()
        {
            for (int i = 0; i < _geopla.Shapes.Count; i += 2)
            {
                Vector2[] firstLine = _geopla.Shapes[i].VertexPositions;
                Vector2[] secondLine = _geopla.Shapes[i + 1].VertexPositions;
                LinesGenerator.LineType result = _geopla.LINE_GENERATOR.GetLineTypeOfPair(firstLine[0], firstLine[1], secondLine[0], secondLine[1]);
                Debug.Log("Pair of lines type: " + result);
            }
        }

        /// <summary>
        /// Picks the first grid point within squared distance 0.1 (about 0.32 units) of
        /// _correctPinPosition, ignoring z. If no point is that close, _modifiedGPPoint keeps its
        /// value, which ResetStatement has already set to null.
        /// </summary>
        private void GetClosestGPPointToCrossPoint()
        {
            GPPoint[] points = _geopla.Grid.GridGPPoints;
            int index = -1;
            for (int i = 0; i < points.Length; i++)
            {
                if (((Vector2)points[i].transform.position - (Vector2)_correctPinPosition).sqrMagnitude < 0.1f)
                {
                    index = i;
                    break;
                }
            }
            if (index != -1)
            {
                _modifiedGPPoint = points[index];
            }
        }



        /// <summary>
        /// Pulses the pin three times. Each pulse grows the scale by 0.25 on every axis over 0.5 s
        /// and shrinks it back over 0.5 s, about 3 s in total. The scale is snapped to the exact
        /// end value after each half, so frame timing can't leave it slightly off.
        /// </summary>
        IEnumerator ScaleUpCoroutine()
        {
            Vector3 initScale = _instantiatedPin.transform.localScale;
            Vector3 finalScale = _instantiatedPin.transform.localScale + Vector3.one * 0.25f;

            float elapsedTime = 0;
            float waitTime = 0.5f;

            for (int i = 0; i < 3; i++)
            {
                while (elapsedTime < waitTime)
                {
                    _instantiatedPin.transform.localScale = Vector3.Lerp(initScale, finalScale, (elapsedTime / waitTime));
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
                _instantiatedPin.transform.localScale = finalScale;
                elapsedTime = 0;
                while (elapsedTime < waitTime)
                {
                    _instantiatedPin.transform.localScale = Vector3.Lerp(finalScale, initScale, (elapsedTime / waitTime));
                    elapsedTime += Time.deltaTime;
                    yield return null;
                }
                _instantiatedPin.transform.localScale = initScale;
                elapsedTime = 0;
            }
            yield return null;
        }

        /// <summary>
        /// Tests only the first two shapes on the board, which in Draw mode can include a
        /// ready-made line. It returns true when their directions match within 0.0001 and the start
        /// of the second lies on the line through the first.
        /// </summary>
        private bool CheckSegementsOnSameLine()
        {
            bool returnValue = false;

            if (_geopla.Shapes.Count < 2)
                return returnValue;

            Vector2[] firstShapeVertices = _geopla.Shapes[0].VertexPositions;
            Vector2[] secondShapeVertices = _geopla.Shapes[1].VertexPositions;

            Vector2 direction = (firstShapeVertices[1] - firstShapeVertices[0]).normalized;
            Vector2 direction2 = (secondShapeVertices[1] - secondShapeVertices[0]).normalized;
            float dotProduct = Vector2.Dot(direction, direction2);

            // Unit directions have a dot product of 1 or -1 when they are parallel, whichever way
            // each segment was drawn.
            if (Mathf.Abs(Mathf.Abs(dotProduct) - 1f) < 0.0001f)
            {
                // The difference y - x is the 2D cross product of the start-to-start offset with
                // the direction; zero means collinear. For (0,0)-(1,0) and (3,0)-(5,0): y = 3 * 0
                // = 0 and x = 0 * 1 = 0, so the result is true. Moving the second segment to
                // (3,1)-(5,1) gives x = 1 and the result is false.
                float y = (secondShapeVertices[0].x - firstShapeVertices[0].x) * direction.y;
                float x = (secondShapeVertices[0].y - firstShapeVertices[0].y) * direction.x;

                if (Mathf.Abs(y - x) < 0.0001f)
                {
                    returnValue = true;
                }
                else
                {
                    returnValue = false;
                }
            }
            return returnValue;
        }
    }
}
