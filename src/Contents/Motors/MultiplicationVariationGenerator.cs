using System.Collections.Generic;
using Random = UnityEngine.Random;

namespace Contents.Motors
{
    /// <summary>
    /// Static helpers that build random multiplication exercises. Everything goes through
    /// UnityEngine.Random, so results follow Unity's global random state.
    /// </summary>
    public class MultiplicationVariationGenerator : UnityEngine.MonoBehaviour
    {
        /// <summary>
        /// Plain value type. List.Contains compares all four fields, so two entries are equal only
        /// when x, y, result and text all match.
        /// </summary>
        public struct Multiplication
        {
            public int _x;
            public int _y;
            /// <summary>
            /// Always x * y as computed by the builders below. It is not checked against overflow.
            /// </summary>
            public int _result;
            public string _operation;
        }

        /// <summary>
        /// Crea una multiplicación con la información de sus valores y el resultado
        /// </summary>
        /// <param name="x">Valor que multiplica</param>
        /// <param name="y">Valor con el que se multiplica</param>
        public static Multiplication GetMultiplication(int x, int y)
        {
            return new Multiplication()
            {
                _x = x,
                _y = y,
                _result = x * y,
                _operation = MultiplicationToString(x, y)
            };
        }

        /// <summary>
        /// Produces text such as "7 x 8". The left factor comes first and the operands are not
        /// reordered.
        /// </summary>
        public static string MultiplicationToString(int x, int y)
        {
            return x + " x " + y;
        }

        /// <summary>
        /// Genera una multiplicacion basada en un rango de valores contra un múltiplo en específico
        /// </summary>
        /// <param name="multiple">Multiplo que deseas usar</param>
        /// <param name="min">Rango minimo de valores aleatorios</param>
        /// <param name="max">Rango máximo de valores aleatorios, no incluyente</param>
        public static Multiplication GetRandomMultiple(int multiple, int min = 0, int max = 81)
        {
            // Random.Range with ints excludes max, so the defaults give values from 0 to 80.
            var randomNumber = Random.Range(min, max);

            // The random value becomes _x and the fixed multiple becomes _y, so 4 with multiple 3
            // reads "4 x 3".
            return new Multiplication()
            {
                _x = randomNumber,
                _y = multiple,
                _result = randomNumber * multiple,
                _operation = MultiplicationToString(randomNumber, multiple)
            };
        }

        /// <summary>
        /// Genera multiples multiplicaciones dentro de un rango a un múltiplo en específico, con la opción de vaolres repetidos
        /// </summary>
        /// <param name="multiple">Multiplo que deseas usar</param>
        /// <param name="totalMultiplications">Cantidad total de multiplicaciones</param>
        /// <param name="min">Rango minimo de valores aleatorios</param>
        /// <param name="max">Rango máximo de valores aleatorios, no incluyente</param>
        /// <param name="repeating">Valores repetidos</param>
        public static Multiplication[] GetRandomMultiplications(int multiple, int totalMultiplications, int min = 0, int max = 81, bool repeating = false)
        {
            // With repeating false, the range [min, max) must hold at least totalMultiplications
            // distinct values, or the retry loop below never ends.
            var multiplications = new List<Multiplication>();
            Multiplication currentMultiplication;

            if (repeating)
            {
                for (int i = 0; i < totalMultiplications; i++)
                {
                    multiplications.Add(GetRandomMultiple(multiple, min, max));
                }
            }
            else
            {
                for (int i = 0; i < totalMultiplications; i++)
                {
                    currentMultiplication = GetRandomMultiple(multiple, min, max);

                    // With a fixed multiple, equal entries mean equal random factors, so each new
                    // factor is redrawn until it is unused.
                    while (multiplications.Contains(currentMultiplication))
                    {
                        currentMultiplication = GetRandomMultiple(multiple, min, max);
                    }

                    multiplications.Add(currentMultiplication);
                }
            }

            // A totalMultiplications of zero or less returns an empty array.
            return multiplications.ToArray();
        }

        /// <summary>
        /// Genera multiples multiplicaciones dentro de un rango a tablas aleatorias, con la opción de valores repetidos
        /// </summary>
        /// <param name="totalMultiplications">Cantidad total de multiplicaciones</param>
        /// <param name="min">Rango minimo de valores aleatorios</param>
        /// <param name="max">Rango máximo de valores aleatorios, no incluyente</param>
        /// <param name="repeating">Valores repetidos</param>
        public static Multiplication[] GetRandomMultiplicationsRandomTables(int totalMultiplications, int min = 0, int max = 81, bool repeating = false)
        {
            var multiplications = new List<Multiplication>();
            Multiplication currentMultiplication;

            if (repeating)
            {
                for (int i = 0; i < totalMultiplications; i++)
                {
                    // Both factors are drawn independently from the same range.
                    multiplications.Add(GetMultiplication(Random.Range(min, max), Random.Range(min, max)));
                }
            }
            else
            {
                for (int i = 0; i < totalMultiplications; i++)
                {
                    currentMultiplication = GetMultiplication(Random.Range(min, max), Random.Range(min, max));

                    // The retry runs only while the candidate is already present and the list
                    // holds no two equal results. Once any repeated result exists, new duplicates
                    // are accepted.
                    while (multiplications.Contains(currentMultiplication) && !ContainsMultiplicationResult(multiplications.ToArray()))
                    {
                        currentMultiplication = GetMultiplication(Random.Range(min, max), Random.Range(min, max));
                    }

                    multiplications.Add(currentMultiplication);
                }
            }

            return multiplications.ToArray();
        }

        /// <summary>
        /// Comprueba si el arreglo de multiplicaciones contiene alguna multiplicación con el mismo resultado
        /// </summary>
        /// <param name="multiplications">Arreglo de multiplicaciones a comprobar</param>
        public static bool ContainsMultiplicationResult(Multiplication[] multiplications)
        {
            Multiplication currentMultiplication;
            for (int i = 0; i < multiplications.Length; i++)
            {
                currentMultiplication = multiplications[i];

                // Starting at j = i and skipping i == j compares each pair once. An empty or
                // single-element array returns false.
                for (int j = i; j < multiplications.Length; j++)
                {
                    if (currentMultiplication._result == multiplications[j]._result && i != j)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Comprueba si un resultado está contendido en el arreglo de multiplicaciones
        /// </summary>
        /// <param name="multiplications">Multiplicaciones</param>
        /// <param name="result">Resultado</param>
        public static bool ArrayContainsResult(Multiplication[] multiplications, int result)
        {
            // This is a linear scan and stops at the first match.
            for (int i = 0; i < multiplications.Length; i++)
            {
                if (multiplications[i]._result == result)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Acomoda una arreglo de multiplicaciones, siendo el primero el mayor o el mses pequeño
        /// </summary>
        /// <param name="multiplications">Multiplicaciones a acomodar</param>
        /// <param name="highest">Booleano para elegir si el primero es el mayor o el menor</param>
        public static Multiplication[] SortMultiplicationResults(Multiplication[] multiplications, bool highest)
        {
            int i, j;
            Multiplication aux;

            if (highest)
            {
                // Bubble sort with a full pass every time, so it is quadratic. Entries with equal
                // results keep their relative order, because swaps happen only on strict
                // inequality.
                for (i = 0; i <= multiplications.Length - 2; i++)
                {
                    for (j = 0; j <= multiplications.Length - 2; j++)
                    {
                        // Swapping on "less than" moves larger results forward, giving descending
                        // order.
                        if (multiplications[j]._result < multiplications[j + 1]._result)
                        {
                            aux = multiplications[j + 1];
                            multiplications[j + 1] = multiplications[j];
                            multiplications[j] = aux;
                        }
                    }
                }
            }
            else
            {
                for (i = 0; i <= multiplications.Length - 2; i++)
                {
                    for (j = 0; j <= multiplications.Length - 2; j++)
                    {
                        // Swapping on "greater than" gives ascending order, with the smallest
                        // result first.
                        if (multiplications[j]._result > multiplications[j + 1]._result)
                        {
                            aux = multiplications[j + 1];
                            multiplications[j + 1] = multiplications[j];
                            multiplications[j] = aux;
                        }
                    }
                }
            }

            return multiplications;
        }
    }
}
