/*
 * Builds questions about a small table for variations 317 and 321. Each call picks a random
 * Questions entry (a statement id with a QuestionType) and generates the matching table. It then
 * chooses random rows or columns, computes the answer from the table's solution getters and passes
 * the chosen labels as parameters to the statement text. Comparison questions answer with the
 * difference between two values and list the larger one first. The 321 "not" questions add the two
 * values whose label is not given. The label arrays each hold three entries, which the
 * distinct-index loops rely on.
 */
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor2
{
    public class E6VariationBlock : M2VariationBlock
    {
        /// <summary>
        /// Pairs a statement text id with the kind of question it asks; it is read-only after
        /// construction.
        /// </summary>
        private struct Questions
        {
            private string _id;
            private QuestionType _questionType;
            public QuestionType QuestionType => _questionType;
            public string ID => _id;

            public Questions(string id, QuestionType questionType)
            {
                _id = id;
                _questionType = questionType;
            }
        }

        private enum QuestionType
        {
            //One Variable
            Column,
            Row,
            Cell,

            //Two Variable
            ColumnCompare,
            RowCompare,
            CellCompare,

            NotAColumn,
            NotACell
        }

        /// <summary>
        /// Pool for variation 317. Each entry's type must have a case in the 317 switch, or the
        /// answer stays 0 and the previous parameters are passed.
        /// </summary>
        private Questions[] _questions317 = new Questions[]
        {
            new Questions("C221", QuestionType.Column),
            new Questions("C222", QuestionType.RowCompare),
            new Questions("C223", QuestionType.Cell),
            new Questions("C224", QuestionType.ColumnCompare),
            new Questions("C225", QuestionType.CellCompare)
        };

        /// <summary>
        /// Pool for variation 321; the Row case tells the two Row entries apart by their ids.
        /// </summary>
        private Questions[] _questions321 = new Questions[]
        {
            new Questions("C226", QuestionType.Column),
            new Questions("S3302", QuestionType.Row),
            new Questions("S3712", QuestionType.Row),
            new Questions("C227", QuestionType.NotACell),
            new Questions("C228", QuestionType.NotAColumn)
        };

        /// <summary>
        /// Labels passed as-is as statement parameters. Every label array here has three entries,
        /// which the distinct-pick loops below need to finish and, in 321, to leave exactly one
        /// label over.
        /// </summary>
        private readonly string[] _names = new string[]
        {
            "#S3289#",
            "#S3290#",
            "#S3291#"
        };

        private readonly string[] _fruits = new string[]
        {
            "#S4823#",
            "#S4824#",
            "#S4825#"
        };

        private readonly string[] _hair = new string[]
        {
            "#S3695#",
            "#S3696#",
            "#S3697#"
        };

        /// <summary>
        /// Parameters for the statement text, filled by the chosen case; 317 empties it after use,
        /// and 321 does not.
        /// </summary>
        private string[] _possibleParameters;

        private Questions _question;

        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            int question;
            Contents.Motors.Commons.TableController table;
            int result, resultHolder;
            QuestionType type;

            switch (variation)
            {
                case "317":
                    question = Random.Range(0, _questions317.Length);
                    _question = _questions317[question];
                    // Variation 317 uses the first table and 321 the second, and each is generated
                    // before any solution getter reads it.
                    table = Dependencies.Resources.Tables[0];
                    table.GenerateTable(1, 11);
                    result = 0;
                    resultHolder = 0;
                    type = _question.QuestionType;

                    switch (type)
                    {
                        case QuestionType.Column:
                            // Column: the answer is the chosen column's solution, and its label is
                            // the only parameter.
                            int column = Random.Range(0, _names.Length);
                            result = table.GetColumnSolution(column);
                            _possibleParameters = new string[]
                            {
                                _names[column]
                            };
                            break;
                        case QuestionType.Cell:
                            int rowC = Random.Range(0, _names.Length);
                            int columC = Random.Range(0, _fruits.Length);
                            // Cell: parameters go fruit first, then name.
                            result = table.GetCellSolution(rowC, columC);
                            _possibleParameters = new string[]
                            {
                                _fruits[columC],
                                _names[rowC]
                            };
                            break;
                        case QuestionType.ColumnCompare:
                            int column1 = Random.Range(0, _names.Length);
                            result = table.GetColumnSolution(column1);
                            int column2;
                            do
                            {
                                column2 = Random.Range(0, _names.Length);
                            } while (column1 == column2);

                            resultHolder = table.GetColumnSolution(column2);
                            int tmp;
                            // When the two values differ, the larger becomes result, its label is
                            // listed first, and the answer is the difference; e.g. 12 and 20 give
                            // labels (column2, column1) and the answer 8.
                            if (result != resultHolder)
                            {
                                tmp = result;
                                result = Mathf.Max(result, resultHolder);
                                if (tmp == result)
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _names[column1],
                                        _names[column2]
                                    };
                                }
                                else
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _names[column2],
                                        _names[column1],
                                    };
                                }
                                resultHolder = Mathf.Min(tmp, resultHolder);
                                result -= resultHolder;

                            }
                            else
                            {
                                // On a tie each cell of column1 is raised by 1 to 3 and its text
                                // is rewritten. Both solutions are then read again, and column1's
                                // minus column2's is the answer, with column1 listed first.
                                var cell = table.GetColumnCells(column1);
                                for (int i = 0; i < cell.Count; i++)
                                {
                                    cell[i].Value += Random.Range(1, 4);
                                    cell[i].Text = cell[i].Value.ToString();
                                }

                                result = table.GetColumnSolution(column1);
                                resultHolder = table.GetColumnSolution(column2);

                                result -= resultHolder;
                                _possibleParameters = new string[]
                                {
                                   _names[column1],
                                   _names[column2],
                                };
                            }
                            break;
                        // Same scheme as ColumnCompare, but over rows labelled by _fruits.
                        case QuestionType.RowCompare:
                            int row1 = Random.Range(0, _fruits.Length);
                            result = table.GetRowSolution(row1);
                            int row2;
                            do
                            {
                                row2 = Random.Range(0, _fruits.Length);
                            } while (row1 == row2);

                            resultHolder = table.GetRowSolution(row2);
                            // tmp is the variable declared in the ColumnCompare section. All
                            // sections of one switch share a scope, so moving or removing that
                            // declaration breaks this case.
                            if (result != resultHolder)
                            {
                                tmp = result;
                                result = Mathf.Max(result, resultHolder);
                                if (tmp == result)
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _fruits[row1],
                                        _fruits[row2]
                                    };
                                }
                                else
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _fruits[row2],
                                        _fruits[row1],
                                    };
                                }
                                resultHolder = Mathf.Min(tmp, resultHolder);
                                result -= resultHolder;

                            }
                            else
                            {
                                var cell = table.GetRowCells(row1);
                                for (int i = 0; i < cell.Count; i++)
                                {
                                    cell[i].Value += Random.Range(1, 4);
                                    cell[i].Text = cell[i].Value.ToString();
                                }

                                result = table.GetRowSolution(row1);
                                resultHolder = table.GetRowSolution(row2);

                                result -= resultHolder;
                                _possibleParameters = new string[]
                                {
                                    _fruits[row1],
                                    _fruits[row2],
                                };
                            }
                            break;
                        // Compares one fruit column in two different name rows. The parameters are
                        // the fruit, then the larger row's name, then the smaller's.
                        case QuestionType.CellCompare:
                            int rowCC = Random.Range(0, _names.Length);
                            int colCC = Random.Range(0, _fruits.Length);
                            result = table.GetCellSolution(rowCC, colCC);
                            do
                            {
                                // row2 is the variable declared in the RowCompare section.
                                row2 = Random.Range(0, _names.Length);
                            } while (rowCC == row2);
                            resultHolder = table.GetCellSolution(row2, colCC);
                            if (result != resultHolder)
                            {
                                tmp = result;
                                result = Mathf.Max(result, resultHolder);
                                if (tmp == result)
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _fruits[colCC],
                                        _names[rowCC],
                                        _names[row2]
                                    };
                                }
                                else
                                {
                                    _possibleParameters = new string[]
                                    {
                                        _fruits[colCC],
                                        _names[row2],
                                        _names[rowCC],
                                    };
                                }
                                resultHolder = Mathf.Min(tmp, resultHolder);
                                result -= resultHolder;

                            }
                            else
                            {
                                // On a tie the cells returned by GetColumnCells(rowCC) are raised
                                // by 1 to 3. Both cells are then read again, and rowCC's minus
                                // row2's is the answer.
                                var cell = table.GetColumnCells(rowCC);
                                for (int i = 0; i < cell.Count; i++)
                                {
                                    cell[i].Value += Random.Range(1, 4);
                                    cell[i].Text = cell[i].Value.ToString();
                                }

                                result = table.GetCellSolution(rowCC, colCC);
                                resultHolder = table.GetCellSolution(row2, colCC);

                                result -= resultHolder;
                                _possibleParameters = new string[]
                                {
                                    _fruits[colCC],
                                    _names[rowCC],
                                    _names[row2],
                                };
                            }
                            break;
                        default:
                            break;
                    }
                    // The statement id picks the text, and _possibleParameters supplies its
                    // parameters in the order built above.
                    Dependencies.MotorController.SetStatementText(_question.ID, _possibleParameters);

                    statement.SetResults(new SingleIntResult(result));
                    // After a 317 statement, a later question that sets no parameters, such as a
                    // 321 Row question, passes this empty array.
                    _possibleParameters = new string[0];
                    break;
                case "321":
                    question = Random.Range(0, _questions321.Length);
                    _question = _questions321[question];
                    table = Dependencies.Resources.Tables[1];
                    table.GenerateTable(1, 11);
                    result = 0;
                    resultHolder = 0;
                    type = _question.QuestionType;
                    switch (type)
                    {
                        case QuestionType.Column:
                            int column = Random.Range(0, _hair.Length);
                            result = table.GetColumnSolution(column);
                            _possibleParameters = new string[]
                            {
                                _hair[column]
                            };
                            break;
                        case QuestionType.Row:
                            // Row sets no parameters: id S3302 reads row 0 and S3712 reads row 1.
                            result = table.GetRowSolution(_question.ID == "S3302" ? 0 : 1);
                            break;
                        // With three labels, c, b and a end up as three different indices, so a is
                        // the one label left. The answer adds the column-1 cells of c and b; e.g.
                        // c=0 and b=2 force a=1 and give cell(0,1)+cell(2,1).
                        case QuestionType.NotACell:
                            int c = Random.Range(0, _hair.Length);
                            result = table.GetCellSolution(c, 1);
                            int b;
                            do
                            {
                                b = Random.Range(0, _hair.Length);
                            } while (c == b);

                            resultHolder = table.GetCellSolution(b, 1);
                            int a;
                            do
                            {
                                a = Random.Range(0, _hair.Length);
                            } while (a == b || a == c);

                            _possibleParameters = new string[]
                            {
                                _hair[a]
                            };
                            result += resultHolder;
                            break;
                        // Same pattern over whole columns: the answer sums the two columns that
                        // are not named, and column3 is the remaining label.
                        case QuestionType.NotAColumn:
                            int column1 = Random.Range(0, _hair.Length);
                            result = table.GetColumnSolution(column1);
                            int column2;
                            do
                            {
                                column2 = Random.Range(0, _hair.Length);
                            } while (column1 == column2);

                            resultHolder = table.GetColumnSolution(column2);
                            int column3;
                            do
                            {
                                column3 = Random.Range(0, _hair.Length);
                            } while (column3 == column2 || column3 == column1);

                            result += resultHolder;
                            _possibleParameters = new string[]
                            {
                                _hair[column3]
                            };

                            break;
                        default:
                            break;
                    }
                    Dependencies.MotorController.SetStatementText(_question.ID, _possibleParameters);

                    statement.SetResults(new SingleIntResult(result));
                    break;
                default:
                    break;
            }

            return statement;
        }
    }
}
