/*
 * Generates the E12 multiple-choice statements about a generated column graph, cycling through
 * three questions per graph. The first call of each cycle asks the graphics generator for a new
 * grid when the variation is "340" or "341" and asks for the column with the highest value. The
 * second call asks for the lowest column, and the third asks either for the value of the "2015"
 * column ("340") or for the column holding the highest value ("341"). Each call fills four options
 * with one correct answer at a random box and three distinct distractors, translates the options,
 * and marks which options are correct or discarded.
 */
using System;
using Contents.Motors.Commons;
using Core;
using Core.TranslationModule.Components;
using UnityEngine;
using Utils;
namespace Contents.Motors.Motor1
{
    public class E12VariationBlock : VariationBlockM1
    {
        /// <summary>
        /// Counts every generated statement. Its value modulo 3 selects the question, so the grid
        /// from a case-0 call is reused by the next two calls.
        /// </summary>
        private int _statementCounter = 0;
        private int _correctBox;
        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();
            // This reads the grid that already exists. Cases 1 and 2 rely on it being the one
            // produced by the last case-0 call.
            GraphicsGenerator.Grid grid = Dependencies.GraphicsGeneratorConsultor.GeneratedGrid;
            // The upper bound is exclusive, so the correct box is 0 to 3 and indexes the four
            // options.
            _correctBox = UnityEngine.Random.Range(0, 4);
            string[] options = new string[4];
            int randomIndex = 0;
            switch (_statementCounter % 3)
            {
                case 0:
                    _statementCounter++;
                    // For any variation other than "340" or "341", no new grid is generated and
                    // the current one is used.
                    if (variation == "340") Dependencies.GraphicsGeneratorConsultor.GenerateStatement(0);
                    else if (variation == "341") Dependencies.GraphicsGeneratorConsultor.GenerateStatement(1);
                    // The grid is read again because GenerateStatement has replaced the one
                    // captured before the switch.
                    grid = Dependencies.GraphicsGeneratorConsultor.GeneratedGrid;
                    Dependencies.MotorController.SetStatementText(Dependencies.GraphicsGeneratorConsultor.ActualStatement.FirstQuestion);
                    options[_correctBox] = grid.Columns[grid.IdColumnHighestValue].Identifier;
                    for (int i = 0; i < options.Length; i++)
                    {
                        if (i != _correctBox)
                        {
                            // The draw repeats until it finds a column identifier that is neither
                            // the correct answer nor already among the options, so the grid needs
                            // at least four distinct identifiers for this loop to finish.
                            do
                            {
                                randomIndex = UnityEngine.Random.Range(0, grid.Columns.Length);
                            } while (options[_correctBox] == grid.Columns[randomIndex].Identifier || UtilFunctions.ValueExistsInArray(grid.Columns[randomIndex].Identifier, options));
                            options[i] = grid.Columns[randomIndex].Identifier;
                        }
                    }
                    break;
                case 1:
                    _statementCounter++;
                    Dependencies.MotorController.SetStatementText(Dependencies.GraphicsGeneratorConsultor.ActualStatement.SecondQuestion);
                    options[_correctBox] = grid.Columns[grid.IdColumnLowestValue].Identifier;
                    for (int i = 0; i < options.Length; i++)
                    {
                        if (i != _correctBox)
                        {
                            do
                            {
                                randomIndex = UnityEngine.Random.Range(0, grid.Columns.Length);
                            } while (options[_correctBox] == grid.Columns[randomIndex].Identifier || UtilFunctions.ValueExistsInArray(grid.Columns[randomIndex].Identifier, options));
                            options[i] = grid.Columns[randomIndex].Identifier;
                        }
                    }
                    break;
                case 2:
                    _statementCounter++;
                    if (variation == "340")
                    {
                        Dependencies.MotorController.SetStatementText(Dependencies.GraphicsGeneratorConsultor.ActualStatement.ThirdQuestion);
                        // The out parameter gives the position of the "2015" identifier among the
                        // column identifiers, and that column's value, written as text, becomes
                        // the correct option.
                        UtilFunctions.ValueExistsInArray("2015", grid.GetColumnsIdentifiers(), out int indexOfColumn);
                        options[_correctBox] = grid.Columns[indexOfColumn].Value.ToString();
                        for (int i = 0; i < options.Length; i++)
                        {
                            if (i != _correctBox)
                            {
                                // Here the distractors are column values rather than identifiers,
                                // so at least four distinct values are needed for the loop to end.
                                do
                                {
                                    randomIndex = UnityEngine.Random.Range(0, grid.Columns.Length);
                                } while (options[_correctBox] == grid.Columns[randomIndex].Value.ToString() || UtilFunctions.ValueExistsInArray(grid.Columns[randomIndex].Value.ToString(), options));
                                options[i] = grid.Columns[randomIndex].Value.ToString();
                            }
                        }
                    }
                    else if (variation == "341")
                    {
                        options[_correctBox] = grid.Columns[grid.IdColumnHighestValue].Identifier;
                        // The highest column's value is passed in to fill the question text, and
                        // the answer is that column's identifier.
                        Dependencies.MotorController.SetStatementText(Dependencies.GraphicsGeneratorConsultor.ActualStatement.ThirdQuestion, new[] { grid.Columns[grid.IdColumnHighestValue].Value.ToString() });
                        for (int i = 0; i < options.Length; i++)
                        {
                            if (i != _correctBox)
                            {
                                do
                                {
                                    randomIndex = UnityEngine.Random.Range(0, grid.Columns.Length);
                                } while (options[_correctBox] == grid.Columns[randomIndex].Identifier || UtilFunctions.ValueExistsInArray(grid.Columns[randomIndex].Identifier, options));
                                options[i] = grid.Columns[randomIndex].Identifier;
                            }
                        }
                    }
                    break;
            }
            bool translationExists;
            string result;
            // Each option is shown translated when a translation exists, and as its raw identifier
            // or number otherwise.
            result = TextTranslator.GetCurrentLanguageValue(options[0], 0, out translationExists);
            statement._OP1Text = translationExists ? result : options[0];
            result = TextTranslator.GetCurrentLanguageValue(options[1], 0, out translationExists);
            statement._OP2Text = translationExists ? result : options[1];
            result = TextTranslator.GetCurrentLanguageValue(options[2], 0, out translationExists);
            statement._OP3Text = translationExists ? result : options[2];
            result = TextTranslator.GetCurrentLanguageValue(options[3], 0, out translationExists);
            statement._OP4Text = translationExists ? result : options[3];
            // Besides the correct option, two other options are flagged as discarded.
            switch (_correctBox)
            {
                case 0:
                    statement._OP1Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 1:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP4EsDescarta = true;
                    break;
                case 3:
                    statement._OP4Correcta = true;
                    statement._OP2EsDescarta = true;
                    statement._OP3EsDescarta = true;
                    break;
            }
            return statement;
        }
        public override void ResetStatement()
        {
            // All answer buttons are re-enabled before the base class resets the statement.
            Dependencies.MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
