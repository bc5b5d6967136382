/*
 * Generates table-reading questions for variations 228, 229 and 311 to 316. GenerateVariation
 * parses the id, looks up its method in _variationLogics and runs it. Each method writes its
 * statement text and answer into the shared _statement field, which is then returned. The table
 * variations rebuild the table through TableGenerator, fill random cell values and ask about one
 * header. Variations 228 and 229 step through fixed statements with preset answers. An id missing
 * from the map makes the dictionary indexer throw KeyNotFoundException.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor2
{
    public class E3VariationBlock : M2VariationBlock
    {
        private int _orderedNumbersCounter;
        private int _resultHolder;

        private int _variation;
        /// <summary>
        /// Each variation method writes into this instead of returning a statement, so it must be
        /// assigned before the method runs.
        /// </summary>
        private Motor2Controller.Statement _statement;

        private string[] _statementIds;
        private int[] _tableResults;

        /// <summary>
        /// Maps each numeric variation id to the method that builds it.
        /// </summary>
        private Dictionary<int, UnityAction> _variationLogics;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            _statement = new Motor2Controller.Statement();
            _variation = int.Parse(variation);

            // The map is built only for the first statement and reused by every later call, so the
            // first call must see IsFirstStatement true.
            if (Dependencies.MotorController.IsFirstStatement)
            {
                _variationLogics = new Dictionary<int, UnityAction>()
                {
                    { 228, Variation228 },
                    { 229, Variation229 },
                    { 311, Variation311 },
                    { 312, Variation312 },
                    { 313, Variation313 },
                    { 314, Variation314 },
                    { 315, Variation315 },
                    { 316, Variation316 },
                };
            }            

            _variationLogics[_variation]();

            return _statement;
        }

        /// <summary>
        /// Six row labels, each with one random count, and a question about one row.
        /// </summary>
        private void Variation316()
        {
            Dependencies.TableGenerator.ResetTable();
            Dependencies.TableGenerator.GenerateTable(7, 2, GridLayoutGroup.Constraint.FixedColumnCount);
            Dependencies.TableGenerator.ChangeCellSize(new Vector2(250, 90));

            string[] topHeaders = {"S3256", "S3354"};
            string[] leftHeaders = {"S3257", "S3258", "S3259", "S3260", "S3261", "S3262",};

            // Each bound subtracts what was already drawn plus one unit per value still to come,
            // so every upper bound stays at least 1 and the six counts sum to at most 349; e.g.
            // a=300 and b=40 leave c in 0..6, then c=5 leaves d in 0..2.
            int a = Random.Range(0, 346);
            int b = Random.Range(0, 350 - a - 4);
            int c = Random.Range(0, 350 - a - b - 3);
            int d = Random.Range(0, 350 - a - b - c - 2);
            int e = Random.Range(0, 350 - a - b - c - d - 1);
            int f = Random.Range(0, 350 - a - b - c - d - e);

            string[] contentHeaders = {a.ToString(), b.ToString(), c.ToString(), d.ToString(), e.ToString(), f.ToString()};

            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);

            // The same index selects the row label for the question and the content value that
            // answers it.
            int result = Random.Range(0, leftHeaders.Length);
            Dependencies.MotorController.SetStatementText("C241", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(leftHeaders[result]) });

            _statement.SetResults(new SingleIntResult(int.Parse(contentHeaders[result])));
        }

        /// <summary>
        /// Five random counts under six top headers with one left header; the same reserving bounds
        /// keep their sum at most 29.
        /// </summary>
        private void Variation315()
        {
            Dependencies.TableGenerator.ResetTable();
            Dependencies.TableGenerator.GenerateTable(2, 6, GridLayoutGroup.Constraint.FixedColumnCount);
            
            string[] topHeaders = {"S3263", "S3264", "S3265", "S3266", "S3267", "S3268"};
            string[] leftHeaders = {"S3354"};

            Dependencies.TableGenerator.ChangeCellSize(Vector2.one * 185);

            int a = Random.Range(0, 27);
            int b = Random.Range(0, 30 - a - 3);
            int c = Random.Range(0, 30 - a - b - 2);
            int d = Random.Range(0, 30 - a - b - c - 1);
            int e = Random.Range(0, 30 - a - b - c - d);

            string[] contentHeaders = {a.ToString(), b.ToString(), c.ToString(), d.ToString(), e.ToString()};

            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);

            // Index 0 is never drawn, and the content array is one shorter than topHeaders, so
            // header i pairs with content i-1; e.g. result 3 asks about topHeaders[3] and answers
            // with c.
            int result = Random.Range(1, topHeaders.Length);
            Dependencies.MotorController.SetStatementText("C239", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(topHeaders[result]) });

            _statement.SetResults(new SingleIntResult(int.Parse(contentHeaders[result-1])));
        }

        /// <summary>
        /// Same shape as Variation315, with five top headers and four counts summing to at most 29;
        /// header index 2 gets statement C340 instead of C240.
        /// </summary>
        private void Variation314()
        {
            Dependencies.TableGenerator.ResetTable();
            Dependencies.TableGenerator.GenerateTable(2, 5, GridLayoutGroup.Constraint.FixedColumnCount);

            string[] topHeaders = {"S3356", "N0", "S4859", "N2", "N3"};
            string[] leftHeaders = {"S3354"};

            Dependencies.TableGenerator.ChangeCellSize(Vector2.one * 185);
            
            int a = Random.Range(0, 28);
            int b = Random.Range(0, 30 - a - 2);
            int c = Random.Range(0, 30 - a - b - 1);
            int d = Random.Range(0, 30 - a - b - c);

            string[] contentHeaders = {a.ToString(), b.ToString(), c.ToString(), d.ToString()};

            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);

            int result = Random.Range(1, topHeaders.Length);
            Dependencies.MotorController.SetStatementText(result == 2 ? "C340" : "C240", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(topHeaders[result]) });

            _statement.SetResults(new SingleIntResult(int.Parse(contentHeaders[result-1])));
        }
        
        /// <summary>
        /// Same generation as Variation315 with different headers; header index 2 gets statement
        /// C232 instead of C231.
        /// </summary>
        private void Variation313()
        {
            Dependencies.TableGenerator.ResetTable();
            Dependencies.TableGenerator.GenerateTable(2, 6, GridLayoutGroup.Constraint.FixedColumnCount);

            string[] topHeaders = {"S3353", "N0", "S4859", "N2", "N3", "S3351"};
            string[] leftHeaders = {"S3354"};

            Dependencies.TableGenerator.ChangeCellSize(Vector2.one * 185);

            int a = Random.Range(0, 27);
            int b = Random.Range(0, 30 - a - 3);
            int c = Random.Range(0, 30 - a - b - 2);
            int d = Random.Range(0, 30 - a - b - c - 1);
            int e = Random.Range(0, 30 - a - b - c - d);

            string[] contentHeaders = {a.ToString(), b.ToString(), c.ToString(), d.ToString(), e.ToString()};

            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);

            int result = Random.Range(1, topHeaders.Length);
            Dependencies.MotorController.SetStatementText(result == 2 ? "C232" : "C231", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(topHeaders[result]) });

            _statement.SetResults(new SingleIntResult(int.Parse(contentHeaders[result-1])));
        }

        /// <summary>
        /// Fills every cell with distinct values and asks for the value at a rank, so the answer
        /// comes from the sorted list, not from a table position.
        /// </summary>
        private void Variation312()
        {
            Dependencies.TableGenerator.ResetTable();
            int tableLength = Dependencies.TableGenerator.GenerateTable(6, 2, GridLayoutGroup.Constraint.FixedColumnCount);
            Dependencies.TableGenerator.ChangeCellSize(new Vector2(225, 100));

            string[] topHeaders = {"S3330", "S3331"};
            string[] leftHeaders = {"S3332", "S3333", "S3334", "S3335", "S3336"};

            string[] contentHeaders = new string[tableLength];
            List<int> results = new List<int>();
            
            // Redraws until the value is new; with only 11 possible values (0..10), a tableLength
            // above 11 would never finish.
            for (int i = 0; i < tableLength; i++)
            {
                int rand = Random.Range(0, 11);
                while (results.Contains(rand))
                {
                    rand = Random.Range(0, 11);
                }
                results.Add(rand);
                contentHeaders[i] = $"{rand}";
            }
            
            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);
            
            int result = Random.Range(0, leftHeaders.Length);
            string[] resultText = new[] {"S3358", "S3359", "S3360", "S3361", "S3362"};
            // Ascending sort, so results[Count - 1 - result] takes the largest for result 0, the
            // second largest for 1, and so on; e.g. the six values 0,2,5,7,9,10 with result 1 give
            // 9.
            results.Sort();
            Dependencies.MotorController.SetStatementText("C238", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(resultText[result]) });
            
            _statement.SetResults(new SingleIntResult(results[results.Count - 1 - result]));
        }
        
        /// <summary>
        /// Random values 0..10 with repeats allowed. The answer is the content cell at the same
        /// index as the chosen left header. Index 0 gets statement C236 instead of C235.
        /// </summary>
        private void Variation311()
        {
            Dependencies.TableGenerator.ResetTable();
            int tableLength = Dependencies.TableGenerator.GenerateTable(6, 2, GridLayoutGroup.Constraint.FixedColumnCount);
            Dependencies.TableGenerator.ChangeCellSize(new Vector2(225, 100));

            string[] topHeaders = {"S3751", "S3276"};
            string[] leftHeaders = { "S3272", "S3273", "S3274", "S3275", "S1410" };

            string[] contentHeaders = new string[tableLength];

            for (int i = 0; i < tableLength; i++)
            {
                contentHeaders[i] = $"{Random.Range(0, 11)}";
            }
            
            Dependencies.TableGenerator.FillHeaders(topHeaders, TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.FillHeaders(leftHeaders, TableGenerator.HeaderType.Left);
            Dependencies.TableGenerator.FillHeaders(contentHeaders, TableGenerator.HeaderType.Content);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Top);
            Dependencies.TableGenerator.SetColorTitles(TableGenerator.HeaderType.Left);
            
            int result = Random.Range(0, leftHeaders.Length);
            Dependencies.MotorController.SetStatementText(result == 0 ? "C236" : "C235", new string[]{ Core.TranslationModule.Components.TextTranslator.ValueToId(leftHeaders[result]) });    
            
            _statement.SetResults(new SingleIntResult(int.Parse(contentHeaders[result])));
        }
        
        /// <summary>
        /// Steps through six fixed statements in order with their preset answers, wrapping after
        /// the last; the counter is the same field that Variation228 advances.
        /// </summary>
        private void Variation229()
        {
            _statementIds = new []{ "S3324", "S3325", "S3326", "S3327", "S3328", "S3329" };
            _tableResults = new []{ 4, 9, 1, 15, 11, 3 };
            _statement.SetResults(new SingleIntResult(_tableResults[_orderedNumbersCounter]));
            Dependencies.MotorController.SetStatementText(_statementIds[_orderedNumbersCounter]);
            _orderedNumbersCounter = (_orderedNumbersCounter + 1) % _statementIds.Length;
            Dependencies.Utils.SetTable(4, Dependencies.Resources.Tables);
        }

        /// <summary>
        /// Same cycle as Variation229 over three statements, sharing _orderedNumbersCounter with
        /// it.
        /// </summary>
        private void Variation228()
        {
            _statementIds = new []{ "S3321", "S3322", "S3323" };
            _tableResults = new []{ 2, 1, 2 };
            Dependencies.MotorController.SetStatementText(_statementIds[_orderedNumbersCounter]);
            _statement.SetResults(new SingleIntResult(_tableResults[_orderedNumbersCounter]));
            _orderedNumbersCounter = (_orderedNumbersCounter + 1) % _statementIds.Length;
            Dependencies.Utils.SetTable(3, Dependencies.Resources.Tables);
        }
    }
}
