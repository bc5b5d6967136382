/*
 * Runs a geoboard applet. Start builds a 12 by 12 orthogonal grid, locks the color tool and calls
 * LoadStatement. LoadStatement takes the entry of _statements at CurrentStatement, subdivides the
 * grid for CurrentPack, fills it with shapes and shows a translated prompt chosen by the statement
 * type. Answers are checked by _validator, which writes the indexes of valid shapes into
 * _lastValidGPShapes. Submit and help both call IsInputOk first, so that list matches the current
 * selection. HelpAction then highlights valid shapes, deselects the others and, when CurrentStep
 * is 1, opens geometric help matched to the statement type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.GridGenerators;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Core.Contents;
using Core.TranslationModule.Components;
using Core.UI.Others;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;
using Object = UnityEngine.Object;
using static Contents.Widgets.Geopla.Others.GPGridFiller;
using TranslationId = Contents.Widgets.Geopla.Others.PolygonTextIds;

namespace Contents.AppletControllers.C4
{
    public class C4Controller : Applet
    {
        /// <summary>
        /// One level's settings, edited in the Inspector and read by index CurrentStatement in
        /// LoadStatement, HelpAction and IsInputOk.
        /// </summary>
        [Serializable]
        public struct Statement
        {
            public bool isInfantil;
            public StatementType statementType;
            /// <summary>
            /// Read only by the prompt and help code. Most branches use only element 0, but some
            /// cases read up to three elements, so the array must have at least as many entries as
            /// the branch reads.
            /// </summary>
            public GPShape.PolygonTypes[] statementTypeShape; //Forma Alvo
            /// <summary>
            /// Passed to FillGrid as the required shapes, except for MinimumTwoParallelSides and
            /// NoneRightAngle, which pass a fixed type instead.
            /// </summary>
            public GPShape.PolygonTypes[] targetShapeType; //Forma Alvo
            public GPShape.PolygonTypes[] typesPool; // Formas que podem compor o nivel
        }
        
        /// <summary>
        /// Chooses the prompt text id and parameters in LoadStatement and the help type in
        /// HelpAction. The validator also receives it through the Statement.
        /// </summary>
        public enum StatementType
        {
            PolygonOfTargetType,
            PolygonsDifferentThanTargetsType,
            PolygonsWithSameSidesLength,
            PolygonsWithMinerSidesThanTarget,
            PolygonsWithTargetSides,
            PolygonsWithHigherSidesThanTarget,
            PolygonWithVertexCountTarget,
            PolygonWithVertexCountGreaterThanTarget,
            RegularPolygonOfTargetType,
            PolygonsWithHigherSidesThanTargetByName,
            MinimumTwoParallelSides,
            NoneRightAngle,
            Obtusangle,
            Acutangle,
            Isoceles,
            Escalens,
            Regular,
            Irregular,
            Paralelogram
        }

        [Header("Subdividion per Pack")]
        [SerializeField] private SubGridGenerator.SubDivisionType[] _subdivisionsPerPack = null;
        
        [Header("Statements")]
        [SerializeField] private Statement[] _statements = null;

        [SerializeField] private GPGeoplaController _geoplane = null;
        
        [SerializeField] private Image _debugPointTemplate = null;
        [SerializeField] private UILineRenderer _lineRendererTemplate = null;

        /// <summary>
        /// Decides whether an answer is correct and reports which shapes are valid.
        /// </summary>
        [SerializeField] private GeoplaC4StatementSG _validator = null;

        [SerializeField] private GeometricHelpController _geometricHelpController;

        [SerializeField] private InterfaceReferences _interfaceReferences;

        private SubGridGenerator _subGridGenerator = new SubGridGenerator();

        /// <summary>
        /// Passes false to the constructor, unlike _regularConfiguration. LoadStatement applies one
        /// of the two according to Statement.isInfantil.
        /// </summary>
        InterfaceConfiguration _infantilConfiguration = new InterfaceConfiguration(false);
        InterfaceConfiguration _regularConfiguration = new InterfaceConfiguration();
        
        /// <summary>
        /// Indexes into _geoplane.Shapes, filled only through the out parameter in IsInputOk. It is
        /// null until IsInputOk has run.
        /// </summary>
        private List<int> _lastValidGPShapes;

        void Start()
        {
            base.OnInit();
            // The grid has to exist before LoadStatement, which reads its point positions from
            // GPGridController.Instance.
            _geoplane.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, new Vector2(12, 12));
            _geoplane.GPTools.ColorsTool.Lock();
            LoadStatement();
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();
            // Called on every statement change. The tools are locked and the help panel is hidden
            // before the new level is built.
            Vector2[] points = GPGridController.Instance.PointPositions;
            _geoplane.GPTools.LockAll();
            _geometricHelpController.ActivateObject(false);

            Statement statement = _statements[CurrentStatement];
            // Splits the full grid points into regions by the pack's subdivision type. FillGrid
            // places shapes from typesPool and the target types into these regions.
            List<Vector2[][]> subDividedGridPoints = _subGridGenerator.NewSubDivide(points, _subdivisionsPerPack[CurrentPack]);

            // Here -1 is the selectable-shape limit for every level.
            _geoplane.MaxSelectableShapes = -1;

            // Clears the previous level's shapes before FillGrid adds the new ones.
            _geoplane.DestroyAllGPShapes();

            string statementId = "";
            string[] statementParameter = null;

            // The configuration is chosen per statement, so infantil and regular levels can
            // alternate within one applet.
            _interfaceReferences.ApplyInterfaceConfiguration(statement.isInfantil ? _infantilConfiguration : _regularConfiguration);

            switch (statement.statementType)
            {
                case StatementType.PolygonOfTargetType:

                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1875";
                    // Gives one plural polygon-name id for each entry of statementTypeShape, in
                    // the same order.
                    statementParameter = new string[statement.statementTypeShape.Length];
                    for (int i = 0; i < statementParameter.Length; i++)
                    {
                        statementParameter[i] = TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[i]];
                    }
                    break;

                case StatementType.PolygonsDifferentThanTargetsType:

                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    // The text id depends on how many shapes are excluded. With two entries, for
                    // example, the text is "C445" (infantil) or "C260" (regular), with both names
                    // as parameters. With three or more entries only the first three names are
                    // passed.
                    if (statement.statementTypeShape.Length < 2)
                    {
                        statementId = statement.isInfantil ? "C444" : "C261";
                        statementParameter = new[] { TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[0]] };
                    }
                    else if (statement.statementTypeShape.Length < 3)
                    {
                        statementId = statement.isInfantil ? "C445" : "C260";
                        statementParameter = new[] { TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[0]],
                        TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[1]]};
                    }
                    else
                    {
                        statementId = statement.isInfantil ? "C446" : "C253";
                        statementParameter = new[] { TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[0]],
                        TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[1]],
                        TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[2]]};
                    }
                    break;
                case StatementType.PolygonsWithSameSidesLength:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1878";
                    break;

                case StatementType.PolygonWithVertexCountTarget:
                case StatementType.PolygonsWithTargetSides:

                    // Gets the side count of the first statement shape. It is shown as a number in
                    // the prompt for both the vertex and the side wording.
                    int sides = GPShape.PolygonTypeSides(statement.statementTypeShape[0]); // Número de lados do polígono

                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);

                    if (statement.isInfantil)
                    {
                        statementId = statement.statementType == StatementType.PolygonWithVertexCountTarget? 
                            "C443" :
                            "C442";
                    }
                    else
                    {
                        statementId = statement.statementType == StatementType.PolygonWithVertexCountTarget?
                            "C258" :
                            "C257";
                    }
                    statementParameter = new[] { TextTranslator.ValueToId(sides) };
                    break;

                case StatementType.PolygonWithVertexCountGreaterThanTarget:
                case StatementType.PolygonsWithHigherSidesThanTarget:
                case StatementType.PolygonsWithHigherSidesThanTargetByName:

                    // The first shape gives the threshold. The two count variants pass it as a
                    // number, and the ByName variant passes the shape's plural name instead.
                    int minSides = GPShape.PolygonTypeSides(statement.statementTypeShape[0]);

                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);

                    if (statement.statementType == StatementType.PolygonsWithHigherSidesThanTarget)
                    {
                        statementId = "C259";
                        statementParameter = new[] { TextTranslator.ValueToId(minSides) };
                    }
                    else if (statement.statementType == StatementType.PolygonWithVertexCountGreaterThanTarget)
                    {
                        statementId = "C269";
                        statementParameter = new[] { TextTranslator.ValueToId(minSides) };
                    }
                    else
                    {
                        statementId = "S1882";
                        statementParameter = new[] { TranslationId.POLYGON_TEXT_PLURAL_IDS[statement.statementTypeShape[0]] };

                    }
                    break;

                case StatementType.PolygonsWithMinerSidesThanTarget:

                    // Gets the side count of the first shape. This number is the upper bound shown
                    // in the "fewer sides" prompt.
                    int maxSides = GPShape.PolygonTypeSides(statement.statementTypeShape[0]);

                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);

                    statementId = "C270";
                    statementParameter = new[] { TextTranslator.ValueToId(maxSides) };
                    break;


                case StatementType.MinimumTwoParallelSides:
                    // The required shape is always a trapezius here, whatever targetShapeType
                    // holds.
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, new GPShape.PolygonTypes[] { GPShape.PolygonTypes.trapezius });
                    statementId = "S1883";
                    break;
                case StatementType.NoneRightAngle:
                    // The required shape is always an obtuse triangle here, so the level contains
                    // at least one shape without a right angle.
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, new GPShape.PolygonTypes[] { GPShape.PolygonTypes.triangleObtusangle });
                    statementId = "S1884";
                    break;

                case StatementType.Obtusangle:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1885";
                    break;
                case StatementType.Acutangle:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1886";
                    break;
                case StatementType.Isoceles:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1887";
                    break;
                case StatementType.Escalens:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1888";
                    break;
                case StatementType.Regular:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1889";
                    break;
                case StatementType.Irregular:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1890";
                    break;
                case StatementType.Paralelogram:
                    FillGrid(ref _geoplane, subDividedGridPoints, statement.typesPool, statement.targetShapeType);
                    statementId = "S1902";
                    break;
            }
            // The colliders are updated in a coroutine that waits for the end of the frame, so the
            // shapes created above are already in place.
            StartCoroutine(UpdateShapeColliders());
            // Prompt cases that set no parameters leave statementParameter null.
            StatementTextComponent.Translator.SetImmediate(statementId, statementParameter);
        }

        /// <summary>
        /// Waits for the end of the frame, then refreshes every shape's collider and stops each
        /// vertex from catching raycasts.
        /// </summary>
        private IEnumerator UpdateShapeColliders()
        {
            yield return new WaitForEndOfFrame();

            for (int i = 0; i < _geoplane.Shapes.Count; i++)
            {
                _geoplane.Shapes[i].UpdateCollider();
                for (int j = 0; j < _geoplane.Shapes[i].Vertices.Length; j++)
                {
                    _geoplane.Shapes[i].Vertices[j].DisableRaycastTarget();
                }
            }
        }

        /// <summary>
        /// IsInputOk is called first only for its side effect: it refreshes _lastValidGPShapes,
        /// which the highlight and deselect steps below rely on.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);
            IsInputOk();

            // Geometric help opens only when CurrentStep is 1. The side-count cases also show a
            // help text with the number taken from statementTypeShape[0].
            if (CurrentStep == 1)
            {
                _geometricHelpController.ActivateObject(true);
                
                switch (_statements[CurrentStatement].statementType)
                {
                    case StatementType.PolygonsWithSameSidesLength:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.SideHelp);
                        break;
                    case StatementType.PolygonsWithTargetSides:
                        HelpComponent.ShowHelpText("C333",
                            new[] {TextTranslator.ValueToId(GPShape.PolygonTypeSides(_statements[CurrentStatement].statementTypeShape[0]))});
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.SideHelp);
                        break;
                    case StatementType.PolygonsWithHigherSidesThanTarget:
                        HelpComponent.ShowHelpText("C330",
                            new[] {TextTranslator.ValueToId(GPShape.PolygonTypeSides(_statements[CurrentStatement].statementTypeShape[0]))});
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.SideHelp);
                        break;
                    case StatementType.PolygonsWithHigherSidesThanTargetByName:
                        HelpComponent.ShowHelpText("C332",
                            new[] { PolygonTextIds.POLYGON_TEXT_PLURAL_IDS[_statements[CurrentStatement].statementTypeShape[0]] });
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.SideHelp);
                        break;
                    case StatementType.PolygonsWithMinerSidesThanTarget:
                        HelpComponent.ShowHelpText("C335",
                            new[] {TextTranslator.ValueToId(GPShape.PolygonTypeSides(_statements[CurrentStatement].statementTypeShape[0]))});
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.SideHelp);
                        break;
                    case StatementType.PolygonWithVertexCountTarget:
                        HelpComponent.ShowHelpText("C334",
                            new[] {TextTranslator.ValueToId(GPShape.PolygonTypeSides(_statements[CurrentStatement].statementTypeShape[0]))});
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.VertexHelp);
                        break;
                    case StatementType.PolygonWithVertexCountGreaterThanTarget:
                        HelpComponent.ShowHelpText("C331",
                            new[] {TextTranslator.ValueToId(GPShape.PolygonTypeSides(_statements[CurrentStatement].statementTypeShape[0]))});
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.VertexHelp);
                        break;

                    case StatementType.RegularPolygonOfTargetType:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.RegularPolygonHelp);
                        break;
                    case StatementType.MinimumTwoParallelSides:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.ParallelSidesHelp);
                        break;
                    case StatementType.NoneRightAngle:
                        HelpComponent.ShowHelpText("S4853");
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.RightAngleHelp);
                        break;
                    case StatementType.Obtusangle:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.ObtuseTriangleHelp);
                        break;
                    case StatementType.Acutangle:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.AcuteTriangleHelp);
                        break;
                    case StatementType.Isoceles:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.IsoscelesTriangleHelp);
                        break;
                    case StatementType.Escalens:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.ScaleneTriangleHelp);
                        break;
                    case StatementType.Regular:
                    case StatementType.Irregular:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.RegularPolygonHelp);
                        break;
                    case StatementType.Paralelogram:
                        _geometricHelpController.SetHelp(GeometricHelpController.HelpType.ParallelogramHelp);
                        break;
                    case StatementType.PolygonOfTargetType:
                    case StatementType.PolygonsDifferentThanTargetsType:
                        // Help for a specific shape is possible only when there is a single target
                        // shape. With several target shapes the help panel is hidden again.
                        if (_statements[CurrentStatement].statementTypeShape.Length == 1)
                        {
                            _geometricHelpController.SetHelp(_statements[CurrentStatement].statementTypeShape[0]);
                        }
                        else
                        {
                            _geometricHelpController.ActivateObject(false);
                        }
                        break;
                }
            }

            // Destaca
            if(_lastValidGPShapes != null)
            {
                List<GPShape> allGPShape = _geoplane.Shapes;
                bool hasHighlightedInGroup = false;
                // When CurrentStep is 1, at most one shape is highlighted. If there is a single
                // valid shape it is highlighted. Otherwise the first valid shape not yet selected
                // is highlighted. For example, with valid indexes [2, 5] and shape 2 already
                // selected, only shape 5 lights up. When CurrentStep is not 1, every valid shape
                // is highlighted.
                if (CurrentStep == 1)
                {
                    for (int i = 0; i < _lastValidGPShapes.Count; i++)
                    {
                        if (_lastValidGPShapes.Count > 1 && !allGPShape[_lastValidGPShapes[i]].IsSelected || _lastValidGPShapes.Count == 1)
                        {
                            allGPShape[_lastValidGPShapes[i]].Highlight();
                            hasHighlightedInGroup = true;
                        }
                        if (hasHighlightedInGroup)
                        {
                            break;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < _lastValidGPShapes.Count; i++)
                    {
                        allGPShape[_lastValidGPShapes[i]].Highlight();
                        hasHighlightedInGroup = true;
                    }
                }
            }

            // Every shape outside the valid list is deselected, so only correct selections remain
            // after help.
            for (int i = 0; i < _geoplane.Shapes.Count; i++)
            {
                if (!_lastValidGPShapes.Contains(i))
                {
                    _geoplane.Shapes[i].Deselect();
                }
            }
        }

        public bool IsInputOk()
        {
            // Every call overwrites _lastValidGPShapes through the out parameter, and the result
            // depends on the current statement.
            return _validator.IsInputOk(_geoplane, _statements[CurrentStatement], out _lastValidGPShapes);
        }

        public override void OnSubmitButtonClick()
        {
            // LastResult is set before the base submit handler runs, so the base handler sees this
            // answer's result.
            LastResult = IsInputOk();
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// This is an editor-only utility run from the Inspector context menu. It logs the index of
        /// each statement whose targetShapeType contains a rectangle, rhombus or trapezoid. A
        /// statement is logged once for each matching entry.
        /// </summary>
        [ContextMenu("CheckForStatementType")]
        void CheckStatements()
        {
            for (int i = 0; i < _statements.Length; i++)
            {
                for (int j = 0; j < _statements[i].targetShapeType.Length; j++)
                {
                    if (_statements[i].targetShapeType[j] == GPShape.PolygonTypes.rectangle)
                    {
                        Debug.Log("RECTANGLE STATEMENT: " + i);
                    }
                    else if (_statements[i].targetShapeType[j] == GPShape.PolygonTypes.rhombus)
                    {
                        Debug.Log("RHOMBUS STATEMENT: " + i);
                    }
                    else if (_statements[i].targetShapeType[j] == GPShape.PolygonTypes.trapezoid)
                    {
                        Debug.Log("TRAPEZOID STATEMENT: " + i);
                    }
                }
            }
        }
    }
}
