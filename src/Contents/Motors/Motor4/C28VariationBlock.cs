/*
 * Builds one of four fixed matching statements in which each column pairs translated labels with a
 * shape sprite. GenerateVariation creates a fresh Statement, stores it in the shared _statement
 * field, and dispatches on the numeric variation id to a per-variation method through
 * _statementLogics. Each of those methods first sets the matrix size and relations. It then calls
 * AddDefaultAttributes so that the burrow list and _totalMatrixSize exist before any indexed
 * write. Finally it overwrites the burrows column by column through BurrowPositions. Variations
 * 552 and 553 give two burrows per column (label, figure), and 439 and 440 give three (label,
 * figure, second label).
 */
using Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Motors.Motor4
{
    using static Motor4Controller;

    public class C28VariationBlock : M4VariationBlock
    {
        /// <summary>
        /// Maps a variation id to the method that fills _statement. It is built only when the
        /// controller reports the first statement and is reused afterwards, so later calls depend
        /// on that first call having run.
        /// </summary>
        private Dictionary<int, UnityAction> _statementLogics;

        #region Statements Variables

        /// <summary>
        /// The statement under construction for the current call; the logic methods write into it
        /// and GenerateVariation returns it.
        /// </summary>
        private Statement _statement;
        /// <summary>
        /// _firstRow[k], _figures[k] and, for the three-row variations, _lastRow[k] together fill
        /// column k, so each array needs one entry per column, which is three here.
        /// </summary>
        private string[] _firstRow;
        private string[] _lastRow;
        private Sprite[] _figures;
        /// <summary>
        /// Burrow count x*y, set by AddDefaultAttributes and used as the bound of the column loops;
        /// it holds the previous statement's value until that method runs.
        /// </summary>
        private int _totalMatrixSize;

        #endregion

        protected override Statement GenerateVariation(string variation)
        {
            Dependencies.MotorController.SetStatementText("S3394");

            if (Dependencies.MotorController.IsFirstStatement)
            {
                _statementLogics = new Dictionary<int, UnityAction>
                {
                    {439, Statement439Logic},
                    {440, Statement440Logic},
                    {552, Statement552Logic},
                    {553, Statement553Logic}
                };
            }

            // A new Statement is made on every call, so nothing from the previous variation
            // carries over; text size 40 applies to all four variations.
            _statement = new Statement {_textSize = 40};

            // The variation string must parse as one of the four registered ids: int.Parse throws
            // on non-numeric text, and the dictionary indexer throws KeyNotFoundException on any
            // other number.
            _statementLogics[int.Parse(variation)].Invoke();

            return _statement;
        }

        private void Statement553Logic()
        {
            // x is the column count and y the row count: three columns of two burrows each,
            // matching the Matrix2x3 relations.
            _statement._matrixSize = new Vector2Int(3, 2);
            _statement._relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix2x3);
            // Must run after _matrixSize is set, since it sizes the burrow list and
            // _totalMatrixSize from it.
            AddDefaultAttributes();
            _firstRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3391", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3392", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3393", 0, out _, false)
            };
            _figures = new[] {Dependencies.Resources.TriangleSprites._equilateral, Dependencies.Resources.TriangleSprites._isosceles, Dependencies.Resources.TriangleSprites._scalene};

            //Parent index
            var index = 0;
            // Steps one column at a time: with y = 2, i takes 0, 2, 4 while index takes 0, 1, 2,
            // so logical slots i and i+1 receive that column's label and figure.
            for (var i = 0; i < _totalMatrixSize; i += _statement._matrixSize.y)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(_firstRow[index]);
                // Figure burrows carry empty text and a one-sprite array.
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(string.Empty, new[] {_figures[index]});

                index++;
            }
        }

        private void Statement552Logic()
        {
            _statement._matrixSize = new Vector2Int(3, 2);
            _statement._relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix2x3);
            AddDefaultAttributes();

            _firstRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3388", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3389", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3390", 0, out _, false)
            };
            _figures = new[] {Dependencies.Resources.TriangleSprites._equilateral, Dependencies.Resources.TriangleSprites._isosceles, Dependencies.Resources.TriangleSprites._scalene};

            //Parent index
            var index = 0;
            // Same traversal as Statement553Logic, with the step written as 2 and the bound
            // computed inline; for this 3x2 size these equal y and _totalMatrixSize.
            for (var i = 0; i < _statement._matrixSize.x * _statement._matrixSize.y; i += 2)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(_firstRow[index]);
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(string.Empty, new[] {_figures[index]});

                index++;
            }
        }

        private void Statement440Logic()
        {
            // Three columns of three burrows, with Matrix3x3 relations.
            _statement._matrixSize = new Vector2Int(3, 3);
            _statement._relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix3x3);
            AddDefaultAttributes();

            _firstRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3395", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3396", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3397", 0, out _, false)
            };
            _lastRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3398", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3399", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3400", 0, out _, false)
            };

            // Polygon sprites instead of triangles; the rest of this method matches
            // Statement439Logic.
            _figures = new[] {Dependencies.Resources.PolygonSprites._rectangle, Dependencies.Resources.PolygonSprites._rhomboid, Dependencies.Resources.PolygonSprites._square};

            //Parent index
            var index = 0;

            // With y = 3, i takes 0, 3, 6: slot i gets the first label, i+1 the figure and i+2 the
            // second label of the column given by index.
            for (var i = 0; i < _totalMatrixSize; i += _statement._matrixSize.y)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(_firstRow[index]);
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(string.Empty, new[] {_figures[index]});
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 2]] = new BurrowAttributes(_lastRow[index]);

                index++;
            }
        }

        private void Statement439Logic()
        {
            _statement._matrixSize = new Vector2Int(3, 3);
            _statement._relations = Dependencies.MotorController.GenerateRelations(RelationsType.Matrix3x3);
            AddDefaultAttributes();

            // Reuses the label keys of Statement552Logic as the first row and those of
            // Statement553Logic as the last row, around the same triangle sprites.
            _firstRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3388", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3389", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3390", 0, out _, false)
            };
            _lastRow = new[]
            {
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3391", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3392", 0, out _, false),
                Core.TranslationModule.Components.TextTranslator.GetCurrentLanguageValue("S3393", 0, out _, false)
            };

            _figures = new[] {Dependencies.Resources.TriangleSprites._equilateral, Dependencies.Resources.TriangleSprites._isosceles, Dependencies.Resources.TriangleSprites._scalene};

            //Parent index
            var index = 0;

            for (var i = 0; i < _totalMatrixSize; i += _statement._matrixSize.y)
            {
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i]] = new BurrowAttributes(_firstRow[index]);
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 1]] = new BurrowAttributes(string.Empty, new[] {_figures[index]});
                _statement._burrows[Dependencies.MotorController.BurrowPositions[i + 2]] = new BurrowAttributes(_lastRow[index]);

                index++;
            }
        }

        private void AddDefaultAttributes()
        {
            // Replaces any list from an earlier call, then pads it with empty burrows so every
            // index below _totalMatrixSize can be assigned directly by the logic methods; for
            // example, a 3x3 size gives nine entries.
            _statement._burrows = new List<BurrowAttributes>();

            _totalMatrixSize = _statement._matrixSize.x * _statement._matrixSize.y;
            for (var i = 0; i < _totalMatrixSize; i++)
            {
                _statement._burrows.Add(new BurrowAttributes(""));
            }
        }
    }
}
