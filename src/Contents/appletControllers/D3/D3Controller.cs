/*
 * Runs an area-comparison exercise on a pin grid, with two kinds of statement. A TwoPolygons
 * statement builds two shapes on a 10x10 grid, and the user selects the larger one. A Draw
 * statement fills a 6x6 grid with one shape, then rewrites its own type to DrawBiggerFigure,
 * DrawEqualFigure or DrawSmallerFigure, and the user draws a second shape that must match that
 * comparison. Start calls OnInit, hooks the tutorial events and calls LoadStatement, which always
 * resets state first. FixedUpdate polls shape selection on every step, IsInputOk judges a submit,
 * and HelpAction shows hints and area labels by step.
 */
using System.Collections.Generic;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;
using UnityEngine.UI;
using Utils;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.D3
{
    /// <summary>
    /// Keeps per-statement state in fields shared by LoadStatement, IsInputOk, HelpAction and
    /// FixedUpdate, so those methods read whatever the last load or submit left behind.
    /// </summary>
    public class D3Controller : Core.Contents.Applet
    {
        #region Serializable Classes

        /// <summary>
        /// Read only by the TwoPolygons branch of LoadStatement. NoConvexe takes the first excluded
        /// zone and splits it into two halves; Convexe passes the SubDivide zones through
        /// unchanged.
        /// </summary>
        [System.Serializable]
        public enum VariationType { Convexe, NoConvexe }
        /// <summary>
        /// LoadStatement has cases only for TwoPolygons and Draw. The three Draw...Figure values
        /// are written at runtime by the Draw case and turned back into Draw by ResetStatement and
        /// OnSubmitButtonClick.
        /// </summary>
        [System.Serializable]
        public enum StatementType { TwoPolygons, DrawBiggerFigure, DrawSmallerFigure, DrawEqualFigure, Draw, Multiple, Figure, Parcel, FlagField }
        /// <summary>
        /// A struct held in an array, so the code changes a statement by writing through
        /// _statements[CurrentStatement].statementType, which edits the array element in place.
        /// </summary>
        [System.Serializable]
        public struct Statement
        {
            public StatementType statementType;
            public VariationType variationType;
        }

        #endregion Serializable Classes

        #region Serialized Fields

        /// <summary>
        /// Index into _geopla.Grid.GridGPPoints of the point the tutorial anchors to on the first
        /// Draw statement; it must stay below the number of points on the 6x6 grid.
        /// </summary>
        private const int TARGET_PIN = 21;

        #region Geopla
        [SerializeField] private GPGeoplaController _geopla;
        /// <summary>
        /// Builds the statement shapes for TwoPolygons and supplies CalculateAreaOfShape and
        /// CompareArea, which all area checks and labels use.
        /// </summary>
        [SerializeField] D3ShapeGenerator _d3ShapeGenerator;
        #endregion Geopla

        #region Widgets
        //Area shapes
        [SerializeField] GameObject _areaShapeOne;
        /// <summary>
        /// The two area labels are hidden by ResetStatement and shown by help step 2. Each takes
        /// its shape's first vector colour and the shape's area rounded to one decimal as
        /// translator parameters.
        /// </summary>
        [SerializeField] GameObject _areaShapeTwo;
        [SerializeField] Image _areaShapeOneImage;
        [SerializeField] Image _areaShapeTwoImage;
        [SerializeField] TextTranslator _areaShapeOneTranslator;
        [SerializeField] TextTranslator _areaShapeTwoTranslator;

        /// <summary>
        /// Hidden on every reset, and shown with numbers at help step 1 so the user can count
        /// squares.
        /// </summary>
        [SerializeField] private GPGridVisualizerTool _gridVisualiser;
        #endregion Widgets

        #region Variables
        // statement type and variation of each statement
        [SerializeField] private Statement[] _statements;
        #endregion Variables

        #region Game Vars
        /// <summary>
        /// Rewritten every FixedUpdate by CheckSelectedShapes. When nothing is selected the count
        /// drops to 0, but _selectedShape keeps its old value until ResetStatement clears it.
        /// </summary>
        private GPShape _selectedShape;
        private int _numberOfShapesSelected;

        /// <summary>
        /// Set by IsInputOk in TwoPolygons to the shape with the larger area. When both areas are
        /// equal it is the shape that was not selected.
        /// </summary>
        private GPShape _correctShape;
        /// <summary>
        /// Set to false by IsInputOk when the input is incomplete, for example no shape selected or
        /// no valid second shape. OnSubmitButtonClick then skips base.OnSubmitButtonClick and
        /// everything after it.
        /// </summary>
        private bool _triggerSubmit = true;
        private bool _shapeAdded = false;

        /// <summary>
        /// Decides whether the second shape's label goes above (true) or below (false) that shape.
        /// Each call to TextAreaTwoCollided flips it.
        /// </summary>
        private bool _placeTextOnTop = true;

        private StatementType _lastStatementType;
        #endregion

        #region GridGenerator
        /// <summary>
        /// Turns grid point positions into excluded zones, each a 2D array of points, which shape
        /// generation and GPGridFiller work from.
        /// </summary>
        SubGridGenerator _subGridGenerator = new SubGridGenerator();
        #endregion

        /// <summary>
        /// Taken as the parent of the first grid point and treated as the container of every pin.
        /// It is hidden in TwoPolygons and shown in Draw.
        /// </summary>
        private GameObject _gpPointsParent;

        /// <summary>
        /// Holds the shapes the statement gives the user. Their vertices get raycasts disabled in
        /// LoadStatement, and TwoPolygons help step 2 labels the entries at indices 0 and 1.
        /// </summary>
        List<GPShape> _statementShapesGenerated;
        #endregion Serialized Fields

        #region Methods

        #region Accesible

        /// <summary>
        /// Evaluates the answer before anything else. IsInputOk sets both LastResult and
        /// _triggerSubmit, and on incomplete input it has already shown a help text, so nothing
        /// else runs.
        /// </summary>
        public override void OnSubmitButtonClick()
        {
            LastResult = IsInputOk();

            if (_triggerSubmit)
            {
                base.OnSubmitButtonClick();

                if (!LastResult)
                {
                    // A wrong answer clears the selection, so the next TwoPolygons attempt starts
                    // with no shape selected.
                    _geopla.DeselectAllGPShapes();
                }

                // Passes !block, here false, to SetSplittable and BlockVertexDrag on every shape
                // from index 1. HelpAction later calls it with false for the Draw...Figure types.
                BlockSplitAndMoveShapes(true);

                // A wrong answer with steps left returns here and keeps the Draw...Figure type, so
                // the retry is judged against the same comparison.
                if (!LastResult && CurrentStep < MaxSteps)
                    return;

                // After a correct answer, or on the last step, the type goes back to Draw, so a
                // later load of this entry runs the Draw case and picks the comparison again.
                switch (_statements[CurrentStatement].statementType)
                {
                    case StatementType.DrawBiggerFigure:
                    case StatementType.DrawEqualFigure:
                    case StatementType.DrawSmallerFigure:
                        {
                            _statements[CurrentStatement].statementType = StatementType.Draw;
                            break;
                        }
                }
            }
        }

        #endregion Accesible

        #region Private

        /// <summary>
        /// Clears everything one statement leaves behind: shapes, labels, selection, grid overlay
        /// and the label-update handlers that PlaceTextArea subscribed. Removing a handler that was
        /// never added does nothing for a standard C# event.
        /// </summary>
        private void ResetStatement()
        {
            _geopla.DestroyAllGPShapes();

            _areaShapeOne.gameObject.SetActive(false);
            _areaShapeTwo.gameObject.SetActive(false);

            _numberOfShapesSelected = 0;
            _selectedShape = null;
            _triggerSubmit = true;
            _shapeAdded = false;
            _gridVisualiser.ShowGrid(GPGridVisualizerTool.VisibilityModes.none);

            // Removing the handlers here keeps labels from being updated for shapes that no longer
            // exist after DestroyAllGPShapes.
            GPVertex.OnAnyGPVertexEndDrag -= UpdateTextArea;
            GPVertex.OnAnyGPVertexDestroyed -= UpdateTextArea;

            // LoadStatement calls this first, so a leftover Draw...Figure type becomes Draw before
            // its switch, which has no case for those three values.
            switch (_statements[CurrentStatement].statementType)
            {
                case StatementType.DrawBiggerFigure:
                case StatementType.DrawEqualFigure:
                case StatementType.DrawSmallerFigure:
                    {
                        _statements[CurrentStatement].statementType = StatementType.Draw;
                        break;
                    }
            }
        }

        //Load the current statement.
        protected override void LoadStatement()
        {
            ResetStatement();
            // Stays empty for a type with no case below.
            string textTranslatorKey = "";

            switch (_statements[CurrentStatement].statementType)
            {
                #region Two Polygons
                case StatementType.TwoPolygons:
                    {
                        //Set the grid to the size we want.
                        _geopla.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(10, 10));

                        // The parent of the first grid point is used to show or hide every pin at
                        // once, which relies on all points sharing that parent.
                        _gpPointsParent = _geopla.Grid.GridGPPoints[0].transform.parent.gameObject;
                        Vector2[] worldPositions = GPGridController.Instance.PointPositions;
                        Vector2 pointsBounds = GPGridController.Instance.PointBounds;

                        List<Vector2[][]> excludedZones;
                        if (_statements[CurrentStatement].variationType == VariationType.NoConvexe)
                        {
                            // The Vector2Int converts implicitly to Vector2. The same SubDivide
                            // call is made in both branches; only the NoConvexe branch reshapes
                            // its result.
                            Vector2 minPoints = new Vector2Int(1, 1);
                            excludedZones = _subGridGenerator.SubDivide(worldPositions, pointsBounds, minPoints, 5);
                            // Keeps only the first zone and replaces the list with its two halves
                            // from GenerateSubGrid, so the shape generator receives exactly two
                            // zones.
                            excludedZones = GenerateSubGrid(excludedZones[0]);
                        }

                        else
                        {
                            Vector2 minPoints = new Vector2Int(1, 1);
                            excludedZones = _subGridGenerator.SubDivide(worldPositions, pointsBounds, minPoints, 5);
                        }

                        _statementShapesGenerated = _d3ShapeGenerator.GenerateStatementShape(_statements[CurrentStatement], _geopla, excludedZones, _geopla.GetRandomColorButton(), true);

                        textTranslatorKey = "S1796";

                        // Locking every tool and hiding the pins leaves selection as the only
                        // action in TwoPolygons.
                        _geopla.GPTools.LockAll();
                        _gpPointsParent.SetActive(false);
                        break;
                    }
                #endregion
                #region Freeform

                case StatementType.Draw:
                    {
                        //Set the grid to the size we want.
                        _geopla.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(6, 6));

                        _gpPointsParent = _geopla.Grid.GridGPPoints[0].transform.parent.gameObject;
                        Vector2[] worldPositions = GPGridController.Instance.PointPositions;
                        Vector2 pointsBounds = GPGridController.Instance.PointBounds;
                        // Unlike TwoPolygons, zones come from NewSubDivide with the D3 division
                        // type rather than SubDivide.
                        List<Vector2[][]> excludedZones = _subGridGenerator.NewSubDivide(worldPositions, SubGridGenerator.SubDivisionType.D3);

                        // Destroys the shapes and refills the grid until the first shape's area is
                        // at least 1, so the comparison never starts from a degenerate figure. The
                        // loop has no cap, so it runs until FillGrid produces such a shape.
                        do
                        {
                            _geopla.DestroyAllGPShapes();
                            GPGridFiller.FillGrid(ref _geopla, excludedZones);
                        }

                        while (_d3ShapeGenerator.CalculateAreaOfShape(_geopla.Shapes[0]) < 1f);


                        // In Draw the statement shape is whatever FillGrid placed in
                        // _geopla.Shapes.
                        _statementShapesGenerated = _geopla.Shapes;

                        //Comprove the area of our generated shape and set the next statment accordingly.
                        int n = excludedZones[0].Length * excludedZones[0][0].Length;
                        _lastStatementType = StatementType.Draw;
                        if (n < 10)
                        {
                            _statements[CurrentStatement].statementType = StatementType.DrawBiggerFigure;
                            textTranslatorKey = "S781";
                        }

                        else if (n <= 12)
                        {
                            _statements[CurrentStatement].statementType = StatementType.DrawEqualFigure;
                            textTranslatorKey = "S783";
                        }

                        else if (n > 12)
                        {
                            _statements[CurrentStatement].statementType = StatementType.DrawSmallerFigure;
                            textTranslatorKey = "S782";
                        }

                        // Leaves only the shape instantiator usable, with the rubber on and
                        // limited to one use and the yarn locked, so the user's input is a
                        // rubber-band shape.
                        _geopla.GPTools.LockAll();
                        _geopla.GPTools.ShapeInstantiatorTool.Unlock();
                        GPShapeInstantiatorsTool shapeInstantiatorTool = (GPShapeInstantiatorsTool)_geopla.GPTools.ShapeInstantiatorTool;
                        shapeInstantiatorTool.UnLockRubber();
                        shapeInstantiatorTool.MaxRubberUses = 1;
                        shapeInstantiatorTool.LockYarn();
                        // The tutorial runs only on the first statement and when not paused. Its
                        // start and end events lock and unlock the UI through the handlers added
                        // in Start.
                        if (IsFirstStatement && !IsPaused)
                        {
                            shapeInstantiatorTool.TutorialMode(_geopla.Grid.GridGPPoints[TARGET_PIN].gameObject);
                        }

                        // Locking the remover keeps the user from deleting the generated shape,
                        // which IsInputOk reads as Shapes[0].
                        _geopla.GPTools.GPShapeRemoverTool.Lock();

                        _gpPointsParent.SetActive(true);
                        break;
                    }
                    #endregion
            }

            // Turning off raycasts on the generated shapes' vertices keeps the pointer from
            // grabbing them, so only the user's own shape stays interactive.
            for (int i = 0; i < _statementShapesGenerated.Count; i++)
            {
                for (int j = 0; j < _statementShapesGenerated[i].Vertices.Length; j++)
                {
                    _statementShapesGenerated[i].Vertices[j].DisableRaycastTarget();
                }
            }


            StatementTextComponent.Translator.SetImmediate(textTranslatorKey);

            base.LoadStatement();
        }

        /// <summary>
        /// Makes the tutorial-end handler call UnLockUI only the first time a tutorial ends. Later
        /// tutorial ends leave the UI as it is.
        /// </summary>
        private bool _tutorialUsed;
        //The second area cloned shape has colided with another Text Area;
        public void TextAreaTwoCollided(bool placeTextOnTop)
        {
            _placeTextOnTop = !_placeTextOnTop;
        }
        /// <summary>
        /// The list is created here so the raycast loop in LoadStatement has a list even before any
        /// statement has generated shapes.
        /// </summary>
        private void Awake()
        {
            _statementShapesGenerated = new List<GPShape>();
            _tutorialUsed = false;
        }

        // Start is called before the first frame update
        void Start()
        {
            OnInit();
            _geopla.GPTools.OnToolTutorialStarted += (tool) =>
            {
                Debug.Log("Tutorial started");
                LockUI();
            };

            _geopla.GPTools.OnToolTutorialEnd += (tool) =>
            {
                Debug.Log("Tutorial end");
                if (!_tutorialUsed)
                {
                    UnLockUI();
                }

                _tutorialUsed = true;
            };
            LoadStatement();
        }

        /// <summary>
        /// Runs every physics step. In non-TwoPolygons statements the second shape is the user's
        /// drawing, so it is made unselectable; then the selection counts are refreshed for
        /// IsInputOk.
        /// </summary>
        private void FixedUpdate()
        {
            if (_geopla.Shapes.Count == 2 && _statements[CurrentStatement].statementType != StatementType.TwoPolygons && _geopla.Shapes[1].IsSelectable == true)
            {
                _geopla.Shapes[1].IsSelectable = false;
            }

            CheckSelectedShapes();
        }

        /// <summary>
        /// Returns whether the answer is correct and sets _triggerSubmit. Incomplete input shows a
        /// help text, returns false and sets _triggerSubmit to false, which makes
        /// OnSubmitButtonClick stop early.
        /// </summary>
        public bool IsInputOk()
        {
            bool correctInput = false;
            _triggerSubmit = true;
            switch (_statements[CurrentStatement].statementType)
            {
                //Compare two polygons
                case StatementType.TwoPolygons:
                    {
                        // Needs exactly two shapes and exactly one of them selected. If both are
                        // selected, the count is 2 and the submit is refused with S1009.
                        if (_geopla.Shapes.Count == 2 && _selectedShape != null && _numberOfShapesSelected == 1) //means that something has been drawn (and the tutorial end)
                        {
                            // Find correct shape
                            GPShape altShape = _selectedShape == _geopla.Shapes[0] ? _geopla.Shapes[1] : _geopla.Shapes[0];

                            float selectedShapeArea = _d3ShapeGenerator.CalculateAreaOfShape(_selectedShape);
                            float altShapeArea = _d3ShapeGenerator.CalculateAreaOfShape(altShape);
                            // The comparison is strict, so with equal areas the selection is wrong
                            // and the other shape is recorded as _correctShape.
                            if (selectedShapeArea > altShapeArea)
                            {
                                correctInput = true;
                                _correctShape = _selectedShape;

                            }
                            else
                            {
                                _correctShape = altShape;

                            }

                        }

                        else
                        {
                            Debug.Log("A shape must be selected first.");
                            HelpComponent.ShowHelpText("S1009", null, UIBaffle.BaffleType.vertical);
                            _triggerSubmit = false;
                        }

                        break;
                    }

                //Draw the biggest figure compared to the other. 
                case StatementType.DrawBiggerFigure:
                    {
                        // Starts at -1. If the shape count is not 2, the && skips
                        // ValidateDrawnShape, so with more than two shapes no state from 1 to 4
                        // matches and no help text is shown, though the submit is still refused.
                        int shapeState = -1;

                        if (_geopla.Shapes.Count == 2 && ValidateDrawnShape(_geopla.Shapes[1], out shapeState)) //means that something has been drawn
                        {
                            // CompareArea is expected to return 1 when the drawn shape, Shapes[1],
                            // has the larger area than the generated Shapes[0].
                            if (_d3ShapeGenerator.CompareArea(_geopla.Shapes[1], _geopla.Shapes[0]) == 1)
                            {
                                correctInput = true;
                            }

                        }

                        else
                        {
                            Debug.Log("2 Shapes need to be drawn. Either only one is drawn or more than 2 are drawn.");
                            // Two or more shapes means a second shape exists but was rejected, and
                            // the hint depends on its state code. Fewer than two gets S1010.
                            if (_geopla.Shapes.Count >= 2)
                            {
                                if (shapeState == 1)
                                {
                                    HelpComponent.ShowHelpText("S1016", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 2)
                                {
                                    HelpComponent.ShowHelpText("S1035", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 3)
                                {
                                    HelpComponent.ShowHelpText("S1165", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 4)
                                {
                                    HelpComponent.ShowHelpText("S3407", null, UIBaffle.BaffleType.vertical);
                                }
                            }

                            else
                            {
                                HelpComponent.ShowHelpText("S1010", null, UIBaffle.BaffleType.vertical);
                            }

                            _triggerSubmit = false;
                        }

                        break;
                    }

                //Draw the smaller figure compared to the other.
                case StatementType.DrawSmallerFigure:
                    {
                        int shapeState = -1;

                        // Same checks as the bigger case, but success requires CompareArea to
                        // return -1, meaning the drawn shape is smaller.
                        if (_geopla.Shapes.Count == 2 && ValidateDrawnShape(_geopla.Shapes[1], out shapeState)) //means that something has been drawn
                        {
                            if (_d3ShapeGenerator.CompareArea(_geopla.Shapes[1], _geopla.Shapes[0]) == -1)
                            {
                                correctInput = true;
                            }

                        }

                        else
                        {
                            Debug.Log("2 Shapes need to be drawn. Either only one is drawn or more than 2 are drawn.");

                            if (_geopla.Shapes.Count >= 2)
                            {
                                if (shapeState == 1)
                                {
                                    HelpComponent.ShowHelpText("S1016", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 2)
                                {
                                    HelpComponent.ShowHelpText("S1035", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 3)
                                {
                                    HelpComponent.ShowHelpText("S1165", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 4)
                                {
                                    HelpComponent.ShowHelpText("S3407", null, UIBaffle.BaffleType.vertical);
                                }
                            }

                            else
                            {
                                HelpComponent.ShowHelpText("S1010", null, UIBaffle.BaffleType.vertical);
                            }

                            _triggerSubmit = false;
                        }

                        break;
                    }

                //Draw an equal area figure compared to the other. 
                case StatementType.DrawEqualFigure:
                    {
                        int shapeState = -1;

                        // Same checks again, with success when CompareArea returns 0, meaning the
                        // two areas are equal.
                        if (_geopla.Shapes.Count == 2 && ValidateDrawnShape(_geopla.Shapes[1], out shapeState)) //means that something has been drawn
                        {
                            if (_d3ShapeGenerator.CompareArea(_geopla.Shapes[1], _geopla.Shapes[0]) == 0)
                            {
                                correctInput = true;
                            }

                        }

                        else
                        {
                            Debug.Log("2 Shapes need to be drawn. Either only one is drawn or more than 2 are drawn.");

                            if (_geopla.Shapes.Count >= 2)
                            {
                                if (shapeState == 1)
                                {
                                    HelpComponent.ShowHelpText("S1016", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 2)
                                {
                                    HelpComponent.ShowHelpText("S1035", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 3)
                                {
                                    HelpComponent.ShowHelpText("S1165", null, UIBaffle.BaffleType.vertical);
                                }

                                else if (shapeState == 4)
                                {
                                    HelpComponent.ShowHelpText("S3407", null, UIBaffle.BaffleType.vertical);
                                }
                            }

                            else
                            {
                                HelpComponent.ShowHelpText("S1010", null, UIBaffle.BaffleType.vertical);
                            }

                            _triggerSubmit = false;
                        }

                        break;

                    }
            }

            return correctInput;
        }

        /// <summary>
        /// Hints depend on CurrentStep: step 1 shows the numbered grid and a hint, step 2 shows the
        /// area labels. Other steps add nothing here, and base.HelpAction runs in every case.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            switch (_statements[CurrentStatement].statementType)
            {
                case StatementType.TwoPolygons:
                    {
                        if (CurrentStep == 1)
                        {
                            HelpComponent.ShowHelpText("S1011", null, UIBaffle.BaffleType.vertical);
                            _gridVisualiser.ShowGrid(GPGridVisualizerTool.VisibilityModes.gridAndNumbers);
                        }

                        else if (CurrentStep == 2)
                        {
                            _areaShapeOne.gameObject.SetActive(true);
                            _areaShapeTwo.gameObject.SetActive(true);
                            // Labels are coloured from each statement shape's first vector so the
                            // user can tell which area belongs to which shape.
                            _areaShapeOneImage.color = _statementShapesGenerated[0].VectorsList[0].VectorColor;
                            _areaShapeTwoImage.color = _statementShapesGenerated[1].VectorsList[0].VectorColor;
                            PlaceInCenterOfArea(_areaShapeOne.gameObject, _statementShapesGenerated[0]);
                            PlaceInCenterOfArea(_areaShapeTwo.gameObject, _statementShapesGenerated[1]);
                            // Areas are rounded to one decimal and passed as translator
                            // parameters. For example, an area of 7.25 is rounded to one decimal
                            // and shown with it.
                            string[] firstShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_statementShapesGenerated[0]), 1).ToString() };
                            string[] secondShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_statementShapesGenerated[1]), 1).ToString() };
                            _areaShapeOneTranslator.Parameters = firstShapeStrings;
                            _areaShapeTwoTranslator.Parameters = secondShapeStrings;
                        }

                        break;
                    }

                case StatementType.DrawBiggerFigure:
                    {
                        // Undoes the blocking that OnSubmitButtonClick applied, so the user can
                        // reshape the drawing after asking for help.
                        BlockSplitAndMoveShapes(false);
                        if (CurrentStep == 1)
                        {
                            _gridVisualiser.ShowGrid(GPGridVisualizerTool.VisibilityModes.gridAndNumbers);
                            HelpComponent.ShowHelpText("S1011", null, UIBaffle.BaffleType.vertical);

                        }

                        else if (CurrentStep == 2)
                        {
                            HelpComponent.ShowHelpText("S1012", null, UIBaffle.BaffleType.vertical);
                            PlaceTextArea();
                        }

                        break;
                    }

                case StatementType.DrawSmallerFigure:
                    {
                        BlockSplitAndMoveShapes(false);
                        if (CurrentStep == 1)
                        {
                            _gridVisualiser.ShowGrid(GPGridVisualizerTool.VisibilityModes.gridAndNumbers);
                            HelpComponent.ShowHelpText("S1033", null, UIBaffle.BaffleType.vertical);

                        }

                        else if (CurrentStep == 2)
                        {
                            HelpComponent.ShowHelpText("S1013", null, UIBaffle.BaffleType.vertical);
                            PlaceTextArea();
                        }

                        break;
                    }

                case StatementType.DrawEqualFigure:
                    {
                        BlockSplitAndMoveShapes(false);
                        if (CurrentStep == 1)
                        {
                            _gridVisualiser.ShowGrid(GPGridVisualizerTool.VisibilityModes.gridAndNumbers);
                            HelpComponent.ShowHelpText("S1034", null, UIBaffle.BaffleType.vertical);

                        }

                        else if (CurrentStep == 2)
                        {
                            HelpComponent.ShowHelpText("S1014", null, UIBaffle.BaffleType.vertical);
                            PlaceTextArea();
                        }

                        break;
                    }
            }

            base.HelpAction(calledByHelper);
        }

        /// <summary>
        /// Shows both labels for _geopla.Shapes[0] and [1]. The second is placed by
        /// _placeTextOnTop, and UpdateTextArea is subscribed so the labels follow later vertex
        /// drags and deletions until ResetStatement unsubscribes it.
        /// </summary>
        private void PlaceTextArea()
        {
            _areaShapeOne.gameObject.SetActive(true);
            _areaShapeTwo.gameObject.SetActive(true);
            _areaShapeOneImage.color = _geopla.Shapes[0].VectorsList[0].VectorColor;
            _areaShapeTwoImage.color = _geopla.Shapes[1].VectorsList[0].VectorColor;
            PlaceInCenterOfArea(_areaShapeOne.gameObject, _geopla.Shapes[0]);
            PlaceInCenterOfArea(_areaShapeTwo.gameObject, _geopla.Shapes[1], _placeTextOnTop);
            string[] firstShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_geopla.Shapes[0]), 1).ToString() };
            string[] secondShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_geopla.Shapes[1]), 1).ToString() };
            _areaShapeOneTranslator.Parameters = firstShapeStrings;
            _areaShapeTwoTranslator.Parameters = secondShapeStrings;

            GPVertex.OnAnyGPVertexEndDrag += UpdateTextArea;
            GPVertex.OnAnyGPVertexDestroyed += UpdateTextArea;
        }

        /// <summary>
        /// Called after any vertex drag ends or a vertex is destroyed. It hides a label while its
        /// shape's lines intersect, moves only the second label, and recomputes both areas.
        /// </summary>
        public void UpdateTextArea(GPVertex vertex)
        {
            _areaShapeOne.SetActive(!(_geopla.Shapes[0].LineController.IntersectingLines));
            _areaShapeTwo.SetActive(!(_geopla.Shapes[1].LineController.IntersectingLines));
            PlaceInCenterOfArea(_areaShapeTwo.gameObject, _geopla.Shapes[1], _placeTextOnTop);
            string[] firstShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_geopla.Shapes[0]), 1).ToString() };
            string[] secondShapeStrings = { UtilFunctions.RoundToDecimalPoints(_d3ShapeGenerator.CalculateAreaOfShape(_geopla.Shapes[1]), 1).ToString() };
            _areaShapeOneTranslator.Parameters = firstShapeStrings;
            _areaShapeTwoTranslator.Parameters = secondShapeStrings;
        }

        // This method checks editor created shapes for each frame, 
        // and updates selected flag if shapes are selected.
        private void CheckSelectedShapes()
        {
            _numberOfShapesSelected = 0;
            for (int i = 0; i < _geopla.Shapes.Count; i++)
            {
                if (_geopla.Shapes[i].IsSelected)
                {
                    _selectedShape = _geopla.Shapes[i];
                    _numberOfShapesSelected++;
                }
            }
        }

        //This method evaluates the drawn shape so that it is valid to compare with the original shape.
        private bool ValidateDrawnShape(GPShape shape, out int shapeState)
        {
            bool validShape = true;
            shapeState = 0; //0: Valid, 1: Less than three vertices, 2: Duplicated vertices, 3: Same vertices as the first shape, 4: Lines are intersecting
            if (shape.VertexsCount > 2)
            {
                if (shape.LineController.IntersectingLines)
                {
                    validShape = false;
                    shapeState = 4;
                    return validShape;
                }

                // Not reset per vertex, so matches build up across the drawn shape. For example,
                // against a generated triangle, a drawn quad that reuses all three triangle points
                // gets state 3 once the third match is counted.
                int sameVertices = 0;
                Vector2[] currentShape = shape.VertexPositions;
                Vector2[] previousShape = _geopla.Shapes[0].VertexPositions;

                for (int i = 0; i < currentShape.Length && validShape; i++)
                {
                    int containedVertices = 0;
                    for (int j = 0; j < currentShape.Length; j++)
                    {
                        // The vertex always matches itself, so a count above 1 means the same
                        // position appears again in the drawn shape.
                        if (currentShape[i] == currentShape[j])
                        {
                            containedVertices++;
                        }
                    }

                    for (int k = 0; k < previousShape.Length; k++)
                    {
                        if (currentShape[i] == previousShape[k])
                        {
                            sameVertices++;
                        }
                    }

                    // Tested before the duplicate check, so when one vertex triggers both, the
                    // state is 3.
                    if (sameVertices == _geopla.Shapes[0].VertexsCount)
                    {
                        validShape = false;
                        shapeState = 3;
                    }

                    else if (containedVertices > 1)
                    {
                        validShape = false;
                        shapeState = 2;
                    }
                }
            }

            else
            {
                validShape = false;
                shapeState = 1;
            }

            return validShape;
        }

        /// <summary>
        /// Randomly splits a zone in half, 50/50, either by its first index (rows) or its second
        /// (columns), and returns the two halves. With an odd count, the second half gets the extra
        /// row or column.
        /// </summary>
        List<Vector2[][]> GenerateSubGrid(Vector2[][] mainGrid)
        {
            bool horizontal = Random.value < .5f;
            List<Vector2[][]> generatedGrid = new List<Vector2[][]>();
            if (horizontal)
            {
                // For example, 5 rows give 5/2 = 2 rows in the first half and 3 in the second. The
                // row arrays are reused by reference, not copied.
                int firstGridHalf = mainGrid.Length / 2;
                int sencondGridDoub = mainGrid[0].Length;

                // first half of the rows of the input grid
                Vector2[][] firstHalfGrid = new Vector2[firstGridHalf][];

                for (int i = 0; i < firstHalfGrid.Length; i++)
                {
                    firstHalfGrid[i] = mainGrid[i];
                }

                // remaining rows of the input grid
                int secondHalfGrind = mainGrid.Length - firstGridHalf;
                Vector2[][] secondHalfGrid = new Vector2[secondHalfGrind][];
                for (int i = 0; i < secondHalfGrid.Length; i++)
                {
                    secondHalfGrid[i] = mainGrid[i + firstGridHalf];
                }

                generatedGrid.Add(firstHalfGrid);
                generatedGrid.Add(secondHalfGrid);
            }
            else
            {
                // The column split copies values into new arrays and takes every row's width from
                // mainGrid[0], so all rows must be that length.
                int firstGridHalfX = mainGrid.Length;
                int firstGridHalfY = mainGrid[0].Length / 2;

                Vector2[][] firstHalfGridX = new Vector2[firstGridHalfX][];

                for (int i = 0; i < firstHalfGridX.Length; i++)
                {
                    firstHalfGridX[i] = new Vector2[firstGridHalfY];

                    for (int j = 0; j < firstHalfGridX[i].Length; j++)
                    {
                        firstHalfGridX[i][j] = mainGrid[i][j];
                    }
                }

                int secondGridHalfXSize = mainGrid[0].Length - firstGridHalfY;
                Vector2[][] secondHalfGridX = new Vector2[firstGridHalfX][];

                for (int i = 0; i < secondHalfGridX.Length; i++)
                {
                    secondHalfGridX[i] = new Vector2[secondGridHalfXSize];

                    for (int j = 0; j < secondHalfGridX[i].Length; j++)
                    {
                        secondHalfGridX[i][j] = mainGrid[i][j + firstGridHalfY];
                    }
                }

                generatedGrid.Add(firstHalfGridX);
                generatedGrid.Add(secondHalfGridX);
            }
            return generatedGrid;
        }

        //Places the given object horizontally centered above or below the shape.
        void PlaceInCenterOfArea(GameObject go, GPShape shape, bool topOfShape = true)
        {
            Vector3 textPosition = Vector3.zero;
            float maxY = Mathf.NegativeInfinity;
            float minY = Mathf.Infinity;
            float maxX = Mathf.NegativeInfinity;
            float minX = Mathf.Infinity;

            // Starting every bound from the first point lets the else-if chains below work,
            // because a point can move only one side of each axis once min and max start equal.
            if (shape.VectorsList.Count > 0)
            {
                maxY = shape.VectorsList[0].A.transform.position.y;
                minY = shape.VectorsList[0].A.transform.position.y;
                maxX = shape.VectorsList[0].A.transform.position.x;
                minX = shape.VectorsList[0].A.transform.position.x;
            }

            for (int i = 0; i < shape.VectorsList.Count; i++)
            {
                if (maxX < shape.VectorsList[i].A.transform.position.x)
                {
                    maxX = shape.VectorsList[i].A.transform.position.x;
                }

                else if (minX > shape.VectorsList[i].A.transform.position.x)
                {
                    minX = shape.VectorsList[i].A.transform.position.x;
                }

                if (maxY < shape.VectorsList[i].A.transform.position.y)
                {
                    maxY = shape.VectorsList[i].A.transform.position.y;
                }

                else if (minY > shape.VectorsList[i].A.transform.position.y)
                {
                    minY = shape.VectorsList[i].A.transform.position.y;
                }
            }

            if (maxY != Mathf.NegativeInfinity && minY != Mathf.Infinity && maxX != Mathf.NegativeInfinity && minX != Mathf.Infinity)
            {
                textPosition = new Vector3(minX + (maxX - minX) / 2, topOfShape ? maxY + 0.5f : minY - 0.5f, 0);
            }

            go.transform.position = textPosition;
        }
        /// <summary>
        /// Starts at index 1, so Shapes[0], the generated shape, is never changed. The same !block
        /// is passed to both setters on every other shape.
        /// </summary>
        private void BlockSplitAndMoveShapes(bool block)
        {
            for (var i = 1; i < _geopla.Shapes.Count; i++)
            {
                _geopla.Shapes[i].SetSplittable(!block);
                _geopla.Shapes[i].BlockVertexDrag(!block);
            }
        }

        #endregion Private

        #endregion Methods
    }
}
