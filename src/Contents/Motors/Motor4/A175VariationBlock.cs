/*
 * Builds picture-matching statements for a fixed set of variations, where each column of a 2x2 or
 * 3x2 matrix pairs two renderings of the same number. GenerateVariation runs one-time setup on the
 * first statement, then builds the burrows, draws the representation types and draws the values.
 * The burrow texts first hold layout indices, not numbers. When the controller raises
 * OnUpdateBurrow, SetBurrows reads that index and replaces it with sprites or a numeral.
 * ResetStatement empties the shared lists and sprites so that the next GenerateVariation starts
 * clean.
 */
using System.Collections.Generic;
using UnityEngine;
using static Utils.UtilFunctions;

namespace Contents.Motors.Motor4
{
    public class A175VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Size given to every image container that SetBurrows creates inside a burrow.
        /// </summary>
        private readonly Vector2 IMAGE_SIZE = new Vector2(200f, 160f);

        private const string STATEMENT_QUANTITIES = "S6133";
        private const string STATEMENT_QUANTITIES_WITH_NUMBERS = "S6134";

        /// <summary>
        /// Rebuilt on each GenerateVariation call; SetBurrows reads it later, when the controller
        /// raises its burrow event.
        /// </summary>
        private Motor4Controller.Statement _statement;

        /// <summary>
        /// Settings for each supported variation key; InitVariation indexes it directly, so a key
        /// not listed here throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, A175Parameters> _parameters = new Dictionary<string, A175Parameters>
        {
            { "743", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 4), Motor4Controller.RelationsType.Matrix2x2) },
            { "744", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 4), Motor4Controller.RelationsType.Matrix2x2) },
            { "745", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 5), Motor4Controller.RelationsType.Matrix2x2) },
            { "746", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 5), Motor4Controller.RelationsType.Matrix2x2) },
            { "747", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 6), Motor4Controller.RelationsType.Matrix2x2) },
            { "748", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(1, 6), Motor4Controller.RelationsType.Matrix2x2) },
            { "749", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands, Commons.NumberRepresentation.RepresentationType.Eggs }, new A175Parameters.Range(1, 7), Motor4Controller.RelationsType.Matrix2x2) },
            { "750", new A175Parameters(A175Parameters.Type.Graphic, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Dices, Commons.NumberRepresentation.RepresentationType.Hands, Commons.NumberRepresentation.RepresentationType.Eggs }, new A175Parameters.Range(1, 7), Motor4Controller.RelationsType.Matrix2x2) },
            { "751", new A175Parameters(A175Parameters.Type.GraphicAndNumber, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Eggs, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(0, 10), Motor4Controller.RelationsType.Matrix2x3) },
            { "752", new A175Parameters(A175Parameters.Type.GraphicAndNumber, new List<Commons.NumberRepresentation.RepresentationType> { Commons.NumberRepresentation.RepresentationType.Eggs, Commons.NumberRepresentation.RepresentationType.Hands }, new A175Parameters.Range(0, 10), Motor4Controller.RelationsType.Matrix2x3) },
        };

        private A175Parameters _selectedParameter;

        /// <summary>
        /// Holds two distinct types for Graphic statements (top row, then bottom row) and one type
        /// for GraphicAndNumber statements.
        /// </summary>
        private List<Commons.NumberRepresentation.RepresentationType> _statementRepresentationTypes;
        /// <summary>
        /// Entry i is the number shown in column i, so its length equals the column count once
        /// InitValues has run.
        /// </summary>
        private List<int> _statementValues;

        /// <summary>
        /// Created once in InitVariation and reused for every later statement; ResetStatement
        /// destroys only the sprites it has made.
        /// </summary>
        private Commons.NumberAsSprites _numberAsSprites;

        protected override Motor4Controller.Statement GenerateVariation(string variation)
        {
            // The event subscription and object creation in InitVariation must happen only once,
            // or SetBurrows would be attached several times; _selectedParameter must be set before
            // the next line reads it.
            if (Dependencies.MotorController.IsFirstStatement)
                InitVariation(variation);

            Dependencies.MotorController.SetStatementText(_selectedParameter.StatementType == A175Parameters.Type.Graphic ? STATEMENT_QUANTITIES : STATEMENT_QUANTITIES_WITH_NUMBERS);

            // SetUpStatement must run before InitValues, which reads _statement._matrixSize to
            // know how many values to draw.
            SetUpStatement(variation);

            InitRepresentationTypes();

            InitValues();

            return _statement;
        }


        public override void ResetStatement()
        {
            // The lists are cleared rather than replaced, because the uniqueness checks in
            // AddUniqueRepresentationType and InitValues would otherwise reject values left from
            // the previous statement.
            _statementValues?.Clear();
            _statementRepresentationTypes?.Clear();
            _numberAsSprites?.DestroySprites();

            base.ResetStatement();
        }

        /// <summary>
        /// Subscribes SetBurrows to the controller's burrow update, picks the variation's
        /// parameters, and creates the lists and sprite helper used by every later statement.
        /// </summary>
        private void InitVariation(string variation)
        {
            Dependencies.MotorController.OnUpdateBurrow += SetBurrows;

            _selectedParameter = _parameters[variation];

            _statementRepresentationTypes = new List<Commons.NumberRepresentation.RepresentationType>();
            _statementValues = new List<int>();

            _numberAsSprites = Dependencies.Resources.NumberAsSprite.InstantiateAndGet<Commons.NumberAsSprites>();
            _numberAsSprites.Initialization();
        }


        /// <summary>
        /// Each burrow's text holds the index that SetUpStatement wrote: 0 to columns-1 for the top
        /// row and columns to 2*columns-1 for the bottom row. Index % columns picks the column
        /// value. Example with 2 columns: index 3 is in the bottom row, so it shows
        /// _statementValues[1].
        /// </summary>
        private void SetBurrows(GameObject parent, int burrowIndex)
        {
            int burrowText = int.Parse(_statement._burrows[burrowIndex]._text);
            // The placeholder index is cleared so that it is never displayed; in the numeral case
            // it is replaced just below.
            _statement._burrows[burrowIndex]._text = string.Empty;

            Commons.NumberRepresentation.RepresentationType representationType;

            if (_selectedParameter.StatementType == A175Parameters.Type.Graphic)
            {
                RectTransform imageContainer = InstantiateImageContainer(parent);
                // Top-row burrows use the first representation type and bottom-row burrows use the
                // second, so both cells of a column show the same value in two different ways.
                representationType = burrowText < _statement._matrixSize.x ? _statementRepresentationTypes[0] : _statementRepresentationTypes[1];
                _numberAsSprites.SetRepresentation(_statementValues[burrowText % _statement._matrixSize.x], imageContainer, new Commons.Range(_selectedParameter.StatementRange.Min, _selectedParameter.StatementRange.Max), representationType);
            }
            else
            {
                // In GraphicAndNumber statements only the top row is drawn as sprites; the bottom
                // row shows the same value as text.
                representationType = _statementRepresentationTypes[0];

                if (burrowText < _statement._matrixSize.x)
                {
                    RectTransform imageContainer = InstantiateImageContainer(parent);
                    _numberAsSprites.SetRepresentation(_statementValues[burrowText % _statement._matrixSize.x], imageContainer, new Commons.Range(_selectedParameter.StatementRange.Min, _selectedParameter.StatementRange.Max), representationType);
                }
                else
                    _statement._burrows[burrowIndex]._text = NumberToString(_statementValues[burrowText % _statement._matrixSize.x]);
            }

        }

        /// <summary>
        /// Creates an empty GameObject with a RectTransform, parents it to the burrow, and resets
        /// its scale and position so that the sprites sit centred at IMAGE_SIZE.
        /// </summary>
        private RectTransform InstantiateImageContainer(GameObject parent)
        {
            RectTransform imageContainer = new GameObject().AddComponent<RectTransform>();
            imageContainer.parent = parent.transform;
            imageContainer.localScale = Vector3.one;
            imageContainer.localPosition = Vector3.zero;
            imageContainer.sizeDelta = IMAGE_SIZE;
            return imageContainer;
        }

        private void SetUpStatement(string variation)
        {
            int columns, rows;

            // The 3x2 layout is chosen by variation key here, while the relation type comes from
            // _selectedParameter; the two must agree for the listed keys.
            if (variation == "751" || variation == "752")
            {
                columns = 3;
                rows = 2;
            }
            else
            {
                columns = 2;
                rows = 2;
            }

            _statement = new Motor4Controller.Statement
            {
                _matrixSize = new Vector2Int(columns, rows),
                _relations = Dependencies.MotorController.GenerateRelations(_selectedParameter.RelationType),
                _textSize = 120
            };

            int numStatementsBurrows = columns * rows;

            // Every burrow is created empty first, so the loop below can write to any index that
            // BurrowPositions gives.
            for (int i = 0; i < numStatementsBurrows; i++)
                _statement._burrows.Add(new Motor4Controller.BurrowAttributes("", null));

            int burrowPositionIndex = 0;
            // For column i, position 2i gets index i and position 2i+1 gets index columns+i.
            // Example with 3 columns: positions 0 to 5 receive 0,3,1,4,2,5.
            for (int i = 0; i < columns; i++)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[burrowPositionIndex]]._text = i.ToString();
                burrowPositionIndex++;
                _statement._burrows[Dependencies.MotorController.BurrowPositions[burrowPositionIndex]]._text = (columns + i).ToString();
                burrowPositionIndex++;
            }
        }

        private void InitRepresentationTypes()
        {
            AddUniqueRepresentationType();

            // A second, different type is drawn only for Graphic statements, because only they
            // draw the bottom row as sprites.
            if (_selectedParameter.StatementType == A175Parameters.Type.Graphic)
                AddUniqueRepresentationType();
        }


        /// <summary>
        /// Redraws until it finds a type not already in the list, so PossibleRepresentations must
        /// hold more distinct types than have already been chosen.
        /// </summary>
        private void AddUniqueRepresentationType()
        {
            Commons.NumberRepresentation.RepresentationType uniqueType;
            do
            {
                uniqueType = _selectedParameter.PossibleRepresentations[Random.Range(0, _selectedParameter.PossibleRepresentations.Count)];
            }
            while (_statementRepresentationTypes.Contains(uniqueType));

            _statementRepresentationTypes.Add(uniqueType);
        }

        /// <summary>
        /// Draws one distinct value per column. Unity's integer Random.Range excludes its upper
        /// bound, so Range(1, 4) gives values 1 to 3. The range must contain at least as many
        /// values as there are columns for the loop to finish.
        /// </summary>
        private void InitValues()
        {
            for (int i = 0; i < _statement._matrixSize.x; i++)
            {
                int uniqueValue;
                do
                {
                    uniqueValue = Random.Range(_selectedParameter.StatementRange.Min, _selectedParameter.StatementRange.Max);
                }
                while (_statementValues.Contains(uniqueValue));

                _statementValues.Add(uniqueValue);
            }
        }
    }
}
