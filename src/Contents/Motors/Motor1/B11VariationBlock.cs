/*
 * Builds the questions for a series-completion exercise, alternating between repetition series
 * (shaped, coloured pieces repeating a pattern) and growth series (prefab figures that grow by a
 * fixed amount per step). GenerateVariation pulls the next generator from a queue that
 * EnqueuePatterns refills, and that generator builds the grid or activates a prefab, fills four
 * answer buttons and finally writes the correct option into the shared _statement through
 * FinishVariationComponents. Help shows a text on step 1 and runs a coroutine animation on step 2,
 * reading the series data kept from generation. ResetStatement undoes the help colouring, hides
 * the growth prefab and destroys the grid pieces before the next statement.
 */
namespace Contents.Motors.Motor1
{
    using Commons;
    using Commons.Series;
    using Commons.Series.ColorShapeSeriesGenerator;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using UnityEngine;
    using UnityEngine.UI;
    using Utils;

    /// <summary>
    /// Two-step multiple-choice block; state from the last generated statement is kept in fields so
    /// that Help and ResetStatement can act on it later.
    /// </summary>
    public class B11VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Parsed once from the variation string on the first statement; selects the entries in
        /// REPETITION_SERIES and _growthSeries, so values other than 600 or 601 make those
        /// dictionary lookups throw KeyNotFoundException.
        /// </summary>
        private int _variationId;

        /// <summary>
        /// Recreated on every GenerateVariation call, so correct and discard flags from the
        /// previous statement never carry over.
        /// </summary>
        private Motor1Controller.Statement _statement;

        private SeriesValues _values;

        /// <summary>
        /// One GridLayoutGroup per answer button, added on the first statement and reused; indexed
        /// by button position 0 to 3.
        /// </summary>
        private List<GridLayoutGroup> _optionGridLayout = new List<GridLayoutGroup>();

        /// <summary>
        /// Holds the pending series generators; it is refilled with one batch of both types
        /// whenever it runs empty.
        /// </summary>
        private Queue<UnityEngine.Events.UnityAction> _actionsQueue = new Queue<UnityEngine.Events.UnityAction>();

        /// <summary>
        /// The generator invoked most recently, compared against the head of a new batch so that
        /// the same series type is not generated twice in a row.
        /// </summary>
        private UnityEngine.Events.UnityAction _lastAction;

        private SeriesType _currentSeriesType;

        private const int TOTAL_BUTTONS = 4;

        private readonly int BOX_SIZE = 170;

        private readonly int GRID_SIZE_X = 900;

        /// <summary>
        /// Row of a RepetitionSerie's ShapesIndex that is drawn in the main grid and is therefore
        /// the correct option.
        /// </summary>
        private readonly int CORRECT_INDEX = 2;

        private readonly Vector2 DEFAULT_SQUARE_SIZE = new Vector2(75, 75);

        /// <summary>
        /// Option image size for variation 601, where options are drawn with the sliced match
        /// sprite instead of a plain square.
        /// </summary>
        private readonly Vector2 MATCH_SQUARE_SIZE = new Vector2(15, 125);

        private readonly Color GROWTH_SERIES_HELP_COLOR = new Color32(120, 248, 167, 255);

        private ColorShapeSeriesComponents[] _truckSeriesComponents;

        /// <summary>
        /// Starts as the default struct whose ShapesIndex is null, so the first call to
        /// RepetitionPatterns accepts any serie.
        /// </summary>
        private RepetitionSerie _previousRepetitionSerie;

        private int _previousGrowthSerie;

        private ColorShapeSeriesGenerator.ColorShape[] _colorShapes;

        private Dictionary<int, B11StatementContent[]> _growthSeries;

        /// <summary>
        /// Palette for repetition pieces; it must hold at least as many colours as the largest
        /// ShapesPerPattern (4) or the distinct-colour loop in GenerateRepetitionPattern never
        /// ends.
        /// </summary>
        private readonly List<Color32> COLORS = new List<Color32>
        {
            new Color32(207, 226, 243, 255),
            new Color32(255, 242, 204, 255),
            new Color32(182, 215, 168, 255),
            new Color32(253, 253, 128, 255),
            new Color32(255, 120, 120, 255),
        };

        /// <summary>
        /// Keyed by variation id; each entry has four index rows into the shapes picked for one
        /// statement (one row per answer button, row CORRECT_INDEX being the answer), then minimum
        /// and exclusive maximum total piece counts and the number of shapes per pattern. Every
        /// index in a row must be below ShapesPerPattern.
        /// </summary>
        private readonly Dictionary<int, List<RepetitionSerie>> REPETITION_SERIES = new Dictionary<int, List<RepetitionSerie>>()
        {
            {
                600, new List<RepetitionSerie> {
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0},
                        new int[]{1},
                        new int[]{0, 1},
                        new int[]{0, 1, 0},
                    }, 5, 8, 2),
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0, 1},
                        new int[]{2, 1,0},
                        new int[]{0, 1, 2},
                        new int[]{0, 1, 2, 0}
                    }, 6, 10, 3),
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0, 1},
                        new int[]{0, 1, 0},
                        new int[]{0, 1, 1, 0},
                        new int[]{0, 1, 1}
                    }, 8, 13, 4),
                }
            },
            {
                601, new List<RepetitionSerie> {
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0, 1, 1, 0},
                        new int[]{0, 1, 3, 0},
                        new int[]{0, 1, 2, 3},
                        new int[]{0, 1, 3, 2}
                    }, 8, 13, 4),
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0, 1, 2},
                        new int[]{0, 1, 3, 0},
                        new int[]{0, 1, 0, 2},
                        new int[]{0 ,0, 1, 2},
                    }, 8, 13, 4),
                    new RepetitionSerie(new List<int[]>
                    {
                        new int[]{0, 1, 1, 0},
                        new int[]{0, 1, 2},
                        new int[]{0, 1, 1, 2},
                        new int[]{0 ,0, 1, 2},
                    }, 8, 13, 4)
                }
            }
        };

        [Serializable]
        public struct AddedShapes
        {
            [SerializeField]
            private List<Image> _images;
            public List<Image> Images => _images;
        }

        [Serializable]
        public struct B11StatementContent
        {
            [SerializeField]
            private GameObject _statementGO;
            public GameObject StatementGO => _statementGO;

            [SerializeField]
            private int _result;
            public int Result => _result;

            [SerializeField]
            private Color _statementColor;
            public Color StatementColor => _statementColor;

            [SerializeField]
            private List<AddedShapes> _addedPiecesPerStep;
            public List<AddedShapes> AddedPiecesPerStep => _addedPiecesPerStep;

            /// <summary>
            /// Returns four candidate increments with the correct Result last; ShuffleList is
            /// applied by the caller. When Result + 3 equals Result * 2 (Result 3) the third
            /// candidate becomes Result + 4, giving 6, 4, 7, 3 instead of a duplicate 6.
            /// </summary>
            public List<int> GetPossibleAnswers()
            {
                List<int> possibleAnswers = new List<int>
                {
                    Result * 2,
                    Result + 1
                };

                if (Result + 3 != Result * 2)
                {
                    possibleAnswers.Add(Result + 3);
                }
                else
                {
                    possibleAnswers.Add(Result + 4);
                }

                possibleAnswers.Add(Result);
                return possibleAnswers;
            }
        }

        /// <summary>
        /// Immutable description of one repetition series taken from REPETITION_SERIES.
        /// </summary>
        private struct RepetitionSerie
        {
            public RepetitionSerie(List<int[]> shapesIndex, int minimumPatterns, int maximumPatterns, int shapesPerPattern)
            {
                ShapesIndex = shapesIndex;
                MinimumPatterns = minimumPatterns;
                MaximumPatterns = maximumPatterns;
                ShapesPerPattern = shapesPerPattern;
            }

            public List<int[]> ShapesIndex { get; private set; }

            public int MinimumPatterns { get; private set; }

            public int MaximumPatterns { get; private set; }

            public int ShapesPerPattern { get; private set; }


            //Method to create a comparison between structs.
            public bool CompareTo(RepetitionSerie repetitionSerie)
            {
                return ShapesIndex == repetitionSerie.ShapesIndex
                    && MinimumPatterns == repetitionSerie.MinimumPatterns
                    && MaximumPatterns == repetitionSerie.MaximumPatterns
                    && ShapesPerPattern == repetitionSerie.ShapesPerPattern;
            }
        }

        /// <summary>
        /// Values fed to the series generator for the main grid; TotalImages also sets the group
        /// size of the repetition help animation.
        /// </summary>
        private struct SeriesValues
        {
            public SeriesValues(int totalImages, int arrayIndex, bool differentObjects, int totalObjects)
            {
                TotalImages = totalImages;
                DifferentObjects = differentObjects;
                ObjectsToUse = totalObjects;
                ArrayIndex = arrayIndex;
            }

            public int TotalImages { get; private set; }

            public int ObjectsToUse { get; private set; }

            public bool DifferentObjects { get; private set; }

            public int ArrayIndex { get; private set; }
        }

        //Gets the information needed to display the statement.
        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor1Controller.Statement();

            // The button grid layouts and the growth dictionary are created only on the first
            // statement; later calls rely on these fields staying alive between statements.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                for (int i = 0; i < TOTAL_BUTTONS; i++)
                {
                    _optionGridLayout.Add(Dependencies.Resources.ButtonComponents[i].InstantiationTransform.gameObject.AddComponent<GridLayoutGroup>());
                }

                _growthSeries = new Dictionary<int, B11StatementContent[]>()
                {
                    { 600, Dependencies.Resources.Variation600Statements },
                    { 601, Dependencies.Resources.Variation601Statements },
                };

                int.TryParse(variation, out _variationId);
            }

            int amountOfSteps = 2;
            Dependencies.MotorController.ChangeStepComposition(amountOfSteps);
            Dependencies.MotorController.ChangeHelpsComposition(amountOfSteps);
            Dependencies.MotorController.SetStatementText("S4490", null);

            // The queue holds one batch of both types, so it is refilled every second statement.
            if (_actionsQueue.Count == 0)
            {
                EnqueuePatterns();
            }

            // The dequeued generator fills _statement by way of FinishVariationComponents before
            // it is returned.
            _lastAction = _actionsQueue.Dequeue();
            _lastAction.Invoke();
            return _statement;
        }

        //Restores the blocks' properties to generate a new statement.
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            Dependencies.MotorController.ClearAllObjectsInButtons();

            // _growthSeries is null only before the first statement. The previous growth prefab is
            // hidden and its pieces recoloured even after a repetition statement, which is
            // harmless because both are already in that state then.
            if (_growthSeries != null)
            {
                _growthSeries[_variationId][_previousGrowthSerie].StatementGO.SetActive(false);
                var shapesToReturn = _growthSeries[_variationId][_previousGrowthSerie].AddedPiecesPerStep;
                for (int i = 0; i < shapesToReturn.Count; i++)
                {
                    for (int j = 0; j < shapesToReturn[i].Images.Count; j++)
                    {
                        // Undoes GROWTH_SERIES_HELP_COLOR applied by GrowthSereiesHelpAnimation.
                        shapesToReturn[i].Images[j].color = _growthSeries[_variationId][_previousGrowthSerie].StatementColor;
                    }
                }
            }

            // Grid pieces must be destroyed here, or the next repetition series would be
            // instantiated alongside the old one.
            ClearObjectsAndResetGrid();
            base.ResetStatement();
        }

        //Generates a help statement using the current statement generated.
        public override void Help(string variation, bool calledByHelper)
        {
            // Step 1 only shows a text, chosen by series type and, for growth series, by
            // variation; step 2 starts an animation on the coroutine holder.
            if (_currentSeriesType == SeriesType.REPETITION && Dependencies.MotorController.CurrentStep == 1)
            {
                Dependencies.MotorController.SetHelpText("S4488", null, Core.UI.Others.UIBaffle.BaffleType.vertical, true, null);
            }

            if (_currentSeriesType == SeriesType.GROWTH && Dependencies.MotorController.CurrentStep == 1)
            {
                if (_variationId == 600)
                {
                    Dependencies.MotorController.SetHelpText("S4489", null, Core.UI.Others.UIBaffle.BaffleType.vertical, true, null); ;
                }
                else
                {
                    Dependencies.MotorController.SetHelpText("S4491", null, Core.UI.Others.UIBaffle.BaffleType.vertical, true, null); ;
                }
            }

            if (_currentSeriesType == SeriesType.REPETITION && Dependencies.MotorController.CurrentStep == 2)
            {
                Dependencies.CoroutineHolder.StartCoroutine(RepetitionSereiesHelpAnimation());
            }

            if (_currentSeriesType == SeriesType.GROWTH && Dependencies.MotorController.CurrentStep == 2)
            {
                Dependencies.CoroutineHolder.StartCoroutine(GrowthSereiesHelpAnimation());
            }

            base.Help(variation, calledByHelper);
        }

        //Animates the completion pattern series.
        private IEnumerator RepetitionSereiesHelpAnimation()
        {
            // Hides the first image of every grid component so the animation can reveal the series
            // again from the start.
            for (int i = 0; i < _truckSeriesComponents.Length; i++)
            {
                _truckSeriesComponents[i].ComponentImages[0].enabled = false;
            }

            // Input stays locked until every component has been revealed.
            Dependencies.MotorController.LockUI();

            int counter = 0;
            // Reveals TotalImages components, one every 0.3 seconds, then waits 2 seconds before
            // the next group, so each pattern repetition appears as a unit; with 3 shapes per
            // pattern and 9 components that is three groups of three.
            for (int i = 0; i < _truckSeriesComponents.Length;)
            {
                while (counter < _values.TotalImages)
                {
                    yield return new WaitForSeconds(0.3f);
                    _truckSeriesComponents[i].ComponentImages[0].enabled = true;
                    counter++;
                    i++;
                }
                counter = 0;
                yield return new WaitForSeconds(2);
            }

            Dependencies.MotorController.UnLockUI();
        }

        private IEnumerator GrowthSereiesHelpAnimation()
        {
            // Uses the growth serie picked by the last GrowthPatterns call; each 1.5 seconds one
            // more step's added pieces get the help colour, leaving earlier steps coloured.
            var currentAddedShapes = _growthSeries[_variationId][_previousGrowthSerie].AddedPiecesPerStep;
            for (int i = 0; i < currentAddedShapes.Count; i++)
            {
                yield return new WaitForSeconds(1.5f);
                for (int j = 0; j < currentAddedShapes[i].Images.Count; j++)
                {
                    currentAddedShapes[i].Images[j].color = GROWTH_SERIES_HELP_COLOR;
                }
            }
        }

        //Append all patterns in the queue and enqueues them in a random order.
        private void EnqueuePatterns()
        {
            UnityEngine.Events.UnityAction growthSeriesAction = GrowthPatterns;
            UnityEngine.Events.UnityAction rapetitionSeriesAction = RepetitionPatterns;
            // Both types are in every batch, so once _lastAction is set the shuffle is repeated
            // until the batch starts with the other type; with two actions this makes statements
            // alternate after the first batch.
            UnityEngine.Events.UnityAction[] actionOrder = new UnityEngine.Events.UnityAction[] { rapetitionSeriesAction, growthSeriesAction };

            do
            {
                UtilFunctions.ShuffleArray(actionOrder);
            }
            while (_lastAction == actionOrder[0]);

            for (int i = 0; i < actionOrder.Length; i++)
            {
                _actionsQueue.Enqueue(actionOrder[i]);
            }
        }

        //Gets a random repetition series avoiding repetition
        private void RepetitionPatterns()
        {
            RepetitionSerie serie;
            do
            {
                // Redraws until the serie differs from the previous one, which requires at least
                // two series per variation to end.
                serie = REPETITION_SERIES[_variationId][UnityEngine.Random.Range(0, REPETITION_SERIES[_variationId].Count)];
            } while (_previousRepetitionSerie.CompareTo(serie));
            _previousRepetitionSerie = serie;

            _currentSeriesType = SeriesType.REPETITION;
            GenerateRepetitionPattern(serie);
        }

        //Gets a random series avoiding repetition
        private void GrowthPatterns()
        {
            int growthSerie;
            do
            {
                // Same no-repeat redraw as for repetition series, but by index into the configured
                // growth statements for the variation.
                growthSerie = UnityEngine.Random.Range(0, _growthSeries[_variationId].Length);
            } while (_previousGrowthSerie == growthSerie);
            _previousGrowthSerie = growthSerie;

            _currentSeriesType = SeriesType.GROWTH;
            // The prefab stays active until ResetStatement hides it.
            _growthSeries[_variationId][growthSerie].StatementGO.SetActive(true);
            GenerateGrowthPatternOptions(_growthSeries[_variationId][growthSerie]);
        }

        //Generates a serie patterns in function of a received struct
        private void GenerateRepetitionPattern(RepetitionSerie repetitionSerie)
        {
            // Random.Range with int arguments excludes the maximum, so for (5, 8, 2) the count is
            // 5, 6 or 7 and the integer division gives 2 or 3 groups; for (8, 13, 4) it is 8 to
            // 12, again 2 or 3 groups.
            int totalGroups = UnityEngine.Random.Range(repetitionSerie.MinimumPatterns, repetitionSerie.MaximumPatterns) / repetitionSerie.ShapesPerPattern;

            _values = new SeriesValues(repetitionSerie.ShapesPerPattern, 1, false, totalGroups);

            List<Sprite> availableSprites = new List<Sprite>();
            // A copy is used because picked sprites are removed so no sprite repeats inside a
            // pattern; ColorShapeSeriesB11 must therefore hold at least ShapesPerPattern sprites.
            foreach (Sprite item in Dependencies.Resources.ColorShapeSeriesB11)
            {
                availableSprites.Add(item);
            }

            List<Color32> totalColors = new List<Color32>();
            for (int i = 0; i < repetitionSerie.ShapesPerPattern; i++)
            {
                Color32 currentColor;
                // Redraws until the colour is not already taken, so each shape of a pattern gets a
                // distinct colour.
                do
                {
                    currentColor = COLORS[UnityEngine.Random.Range(0, COLORS.Count)];
                } while (totalColors.Contains(currentColor));
                totalColors.Add(currentColor);
            }

            Sprite[] currentSprites = new Sprite[repetitionSerie.ShapesPerPattern];
            for (int i = 0; i < currentSprites.Length; i++)
            {
                currentSprites[i] = availableSprites[UnityEngine.Random.Range(0, availableSprites.Count)];
                availableSprites.Remove(currentSprites[i]);
            }

            // Pairs sprite i with colour i; these shapes are shared by the main grid and by every
            // option, so options differ only in order and repetition of the same shapes.
            _colorShapes = new ColorShapeSeriesGenerator.ColorShape[repetitionSerie.ShapesPerPattern];
            for (int i = 0; i < _colorShapes.Length; i++)
            {
                _colorShapes[i] = new ColorShapeSeriesGenerator.ColorShape(currentSprites[i], totalColors[i]);
            }

            ColorShapeSeriesGenerator.ColorShape[] currentShape = new ColorShapeSeriesGenerator.ColorShape[repetitionSerie.ShapesIndex[CORRECT_INDEX].Length];
            for (int i = 0; i < currentShape.Length; i++)
            {
                currentShape[i] = _colorShapes[repetitionSerie.ShapesIndex[CORRECT_INDEX][i]];
            }

            ColorShapeSeriesGenerator.ColorShapeSeriesParameters serieParameters = new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(_values.TotalImages, currentShape, Dependencies.SeriesGenerator.GridTransform,
                _values.DifferentObjects, _values.ObjectsToUse);

            _truckSeriesComponents = Dependencies.SeriesGenerator.InstantiateColorShapeSeries(serieParameters, _values.ArrayIndex);
            // Cell size divides the grid width by the total piece count; for 3 groups of 4 shapes,
            // 900 / 12 = 75.
            Dependencies.SeriesGenerator.ModifyGridLayout(Vector2.one * 20, Vector2.one * (GRID_SIZE_X / (totalGroups * repetitionSerie.ShapesPerPattern)), 1);

            SetShapesOptions(repetitionSerie.ShapesIndex);
        }

        //Generates a serie options in function of a List<int[]>
        private void SetShapesOptions(List<int[]> piecesIndices)
        {
            // Matches CORRECT_INDEX: the option built from row 2 of ShapesIndex is the correct
            // one.
            int correctOptionIndex = 2;
            int[] buttonIndexes = new int[TOTAL_BUTTONS];
            for (int i = 0; i < TOTAL_BUTTONS; i++)
            {
                buttonIndexes[i] = i;
            }
            // Row i goes to button buttonIndexes[i], so the correct row lands on a random button;
            // piecesIndices may hold at most TOTAL_BUTTONS rows.
            UtilFunctions.ShuffleArray(buttonIndexes);

            for (int i = 0; i < piecesIndices.Count; i++)
            {
                ColorShapeSeriesGenerator.ColorShapeSeriesParameters serieParameters = GenerateRepetitionPatternOptions(buttonIndexes[i], piecesIndices[i]);
                _optionGridLayout[buttonIndexes[i]].enabled = true;
                // Cells shrink with the number of shapes in the option so each fits the button,
                // e.g. 170 / 4 = 42.5 when TotalObjects is 4.
                _optionGridLayout[buttonIndexes[i]].cellSize = Vector2.one * (BOX_SIZE) / serieParameters.TotalObjects;
                _optionGridLayout[buttonIndexes[i]].spacing = Vector2.one * 10;
                _optionGridLayout[buttonIndexes[i]].childAlignment = TextAnchor.MiddleCenter;
                // The returned components are not kept; only the main grid's components are stored
                // for the help animation.
                Dependencies.SeriesGenerator.InstantiateColorShapeSeries(serieParameters, _values.ArrayIndex);
            }

            FinishVariationComponents(buttonIndexes[correctOptionIndex]);
        }

        //Returns a parameter to generate a serie option.
        private ColorShapeSeriesGenerator.ColorShapeSeriesParameters GenerateRepetitionPatternOptions(int randomOption, int[] shapeIndex)
        {
            // Maps one row of indices to the shapes chosen for this statement, keeping the row's
            // order.
            ColorShapeSeriesGenerator.ColorShape[] currentShape = new ColorShapeSeriesGenerator.ColorShape[shapeIndex.Length];
            for (int i = 0; i < shapeIndex.Length; i++)
            {
                currentShape[i] = _colorShapes[shapeIndex[i]];
            }

            ColorShapeSeriesGenerator.ColorShapeSeriesParameters serieOption = new ColorShapeSeriesGenerator.ColorShapeSeriesParameters(1, currentShape, Dependencies.Resources.ButtonComponents[randomOption].InstantiationTransform,
                false, Mathf.Abs(shapeIndex.Length));
            return serieOption;
        }

        //Generates the options of a serie that is growing.
        private void GenerateGrowthPatternOptions(B11StatementContent growthSerie)
        {
            // Candidates come with the correct answer last; after shuffling its position is found
            // with IndexOf below.
            var possibleAnswers = growthSerie.GetPossibleAnswers();
            possibleAnswers.ShuffleList();
            for (int i = 0; i < possibleAnswers.Count; i++)
            {
                // The grid layout added to the button is disabled so it does not resize the
                // text-and-image prefab.
                _optionGridLayout[i].enabled = false;

                var currentOption = Dependencies.Resources.TextAndImagePrefab.InstantiateAndGet<TextAndImage>(Dependencies.Resources.ButtonComponents[i].InstantiationTransform);
                // Options show the per-step increment, e.g. "+4".
                currentOption.Text.text = "+" + possibleAnswers[i];
                currentOption.Image.color = growthSerie.StatementColor;

                // Variation 601 shows a sliced match sprite; 600 shows a plain coloured square,
                // with sprite, size, type and multiplier reset because the prefab settings of the
                // other variation could otherwise remain.
                if (_variationId == 601)
                {
                    currentOption.Image.sprite = Dependencies.Resources.MatchSprite;
                    currentOption.Image.rectTransform.sizeDelta = MATCH_SQUARE_SIZE;
                    currentOption.Image.type = Image.Type.Sliced;
                    currentOption.Image.pixelsPerUnitMultiplier = 4;
                }
                else if (_variationId == 600)
                {
                    currentOption.Image.sprite = null;
                    currentOption.Image.rectTransform.sizeDelta = DEFAULT_SQUARE_SIZE;
                    currentOption.Image.type = Image.Type.Simple;
                    currentOption.Image.pixelsPerUnitMultiplier = 1;
                }
            }
            // IndexOf returns the first equal value, giving the button index of the correct
            // answer.
            FinishVariationComponents(possibleAnswers.IndexOf(growthSerie.Result));
        }

        //Finishes with the process of generating the variation components.
        public void FinishVariationComponents(int correctIndex)
        {
            // Options are drawn as instantiated objects under the buttons, so the statement
            // carries no images or texts.
            _statement._images = null;
            _statement._OP1Text = string.Empty;
            _statement._OP2Text = string.Empty;
            _statement._OP3Text = string.Empty;
            _statement._OP4Text = string.Empty;

            switch (correctIndex + 1)
            {
                case 1:
                    _statement._OP1Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;

                case 2:
                    _statement._OP2Correcta = true;
                    _statement._OP1EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;

                case 3:
                    _statement._OP3Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP4EsDescarta = true;
                    break;

                case 4:
                    _statement._OP4Correcta = true;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3EsDescarta = true;
                    break;
            }
        }

        //Clears all objects instantiated in the grid.
        private void ClearObjectsAndResetGrid()
        {
            // Destroy is deferred to the end of the frame, so the child count and GetChild(i) stay
            // valid through the loop.
            int childrenCount = Dependencies.SeriesGenerator.GridTransform.childCount;
            for (int i = 0; i < childrenCount; i++)
            {
                GameObject.Destroy(Dependencies.SeriesGenerator.GridTransform.GetChild(i).gameObject);
            }
        }

        private enum SeriesType
        {
            REPETITION,
            GROWTH
        }
    }
}
