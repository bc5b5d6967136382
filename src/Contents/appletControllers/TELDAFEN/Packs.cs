/*
 * Holds the activity's operation packs. Each pack supplies a random initial operation and a
 * sequence of derived operations built from it. PackManager looks up a pack by number in a fixed
 * table and initializes it with the controller; an unknown number, or any exception during
 * initialization, leaves CurrentPack null. In derivations, templates use 'a' and 'b' for the
 * initial operands (and 'c' for its result in pack 24); these are substituted as text and
 * evaluated with CalculatorUtil. A35StdPack is instead configured from a controller PackInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Contents.AppletControllers.TELDAFEN
{
    public class PackManager
    {
        #region Manager Properties

        public A35Controller ActivityController { get; private set; }
        /// <summary>
        /// Pack instances are created once per PackManager and reused whenever InitPack selects the
        /// same number again.
        /// </summary>
        private readonly Dictionary<int, A35Pack> PACKS = new Dictionary<int, A35Pack>
        {
            { 22, new A35Pack22() },
            { 24, new A35Pack24() },
            { 25, new A35Pack25() }
        };
        public A35Pack CurrentPack { get; set; }
        #endregion


        public PackManager(A35Controller controller, int pack)
        {
            ActivityController = controller;
            InitPack(pack);
        }

        /// <summary>
        /// Catches any exception, including KeyNotFoundException for a number missing from PACKS
        /// and anything the pack's InitPack throws. In every such case CurrentPack becomes null, so
        /// callers must check it.
        /// </summary>
        public void InitPack(int pack)
        {
            try
            {
                CurrentPack = PACKS[pack];
                CurrentPack.InitPack(ActivityController);
            }
            catch (Exception)
            {
                CurrentPack = null;
            }
        }
    }

    /// <summary>
    /// Pack whose initial operation is an exact division and whose derived operations divide a
    /// shifted dividend by the same divisor, for example (a - 1) : b.
    /// </summary>
    public class A35Pack22 : A35Pack
    {
        #region Manager methods

        /// <summary>
        /// Resets the counters on every initialization; PackOperations becomes the 6 template rows.
        /// </summary>
        protected override void InitPack()
        {
            _initialOperationType = A35Controller.OperationType.Division;
            PackOperations = PACK22.Length;
            Fase0Attempts = 0;
            CurrentOperationId = 0;
        }

        /// <summary>
        /// Redraws a (3 to 10) and b (2 to 10) until a * b lies between 10 and 20. It then returns
        /// the division a * b : b, whose quotient is a with no remainder; for example, a = 4, b = 3
        /// gives 12 : 3.
        /// </summary>
        public override RawOperation GetInitialOperation()
        {
            float[] initialOperands = new float[2];
            int a = UnityEngine.Random.Range(3, 11);
            int b = UnityEngine.Random.Range(2, 11);
            while (a * b > 20 || a * b < 10)
            {
                a = UnityEngine.Random.Range(3, 11);
                b = UnityEngine.Random.Range(2, 11);
            }
            initialOperands[0] = a * b;
            initialOperands[1] = b;

            return new RawOperation(initialOperands, GetInitialOperationType());
        }

        /// <summary>
        /// Substitutes the initial dividend for 'a' and the divisor for 'b' in each template of the
        /// current row, evaluates each one, and builds a division. For example, from 12 : 3, the
        /// row "(a+a/b)" gives 12 + 12 / 3 = 16, producing 16 : 3.
        /// </summary>
        protected override RawOperation GetDerivatedOperation(RawOperation sourceOperation)
        {
            RawOperation derivatedOperation = new RawOperation();
            float[] operands = new float[PACK22[CurrentOperationId].Length];
            string derivation;
            for (int i = 0; i < PACK22[CurrentOperationId].Length; i++)
            {
                derivation = PACK22[CurrentOperationId][i].Replace("a", sourceOperation.NumericOperands[0].ToString()).
                                                  Replace("b", sourceOperation.NumericOperands[1].ToString());
                Debug.Log($"operand 1 = {derivation}");
                operands[i] = (float)CalculatorUtil.EvaluateExpression(derivation);
            }
            derivatedOperation.SetOperation(operands, A35Controller.OperationType.Division);
            
            return derivatedOperation;
        }

        public override void HelpAction()
        {
            ActivityController.SetHelpText("S3416",null, Core.UI.Others.UIBaffle.BaffleType.vertical,true);
        }

        /// <summary>
        /// Rejects the operation when either operand or the quotient prints with a ',' or '.'
        /// separator, that is, when it is not a whole number.
        /// </summary>
        protected override bool CheckDerivatedOperation(RawOperation derivatedOperation)
        {
            bool isCorrect = true;
            // Comprovar que hi ha cap decimal en la divisió
            if (derivatedOperation.NumericOperands[0].ToString().Split(new char[] { ',', '.' }).Length > 1 ||
                derivatedOperation.NumericOperands[1].ToString().Split(new char[] { ',', '.' }).Length > 1 ||
                derivatedOperation.Result.ToString().Split(new char[] { ',', '.' }).Length > 1)
            {
                isCorrect = false;
            }

            if (!isCorrect)
                CurrentOperationId++;

            return isCorrect;
        }

        #endregion

        #region Pack Properties

        /// <summary>
        /// Each row holds a dividend template followed by a divisor template; 'a' and 'b' become
        /// the initial dividend and divisor.
        /// </summary>
        public readonly string[][] PACK22 = new string[][]
        {
            new string[] { "((a)-1)", "b"},
            new string[] { "((a)-2)", "b"},
            new string[] { "((a)+1)", "b"},
            new string[] { "((a)+2)", "b"},
            new string[] { "(a+a/b)", "b"},
            new string[] { "(a-a/b)", "b"},
        };

        #endregion

    }

    /// <summary>
    /// Pack that starts from a product a x b. Its derived operations run the same numbers back as
    /// divisions, or as a product with a different questioned field, with 'c' standing for the
    /// product.
    /// </summary>
    public class A35Pack24 : A35Pack
    {
        #region Manager methods

        /// <summary>
        /// PackOperations becomes the 8 template rows of PACK24.
        /// </summary>
        protected override void InitPack()
        {
            _initialOperationType = A35Controller.OperationType.Product;
            PackOperations = PACK24.Length;
            CurrentOperationId = 0;
            Fase0Attempts = 0;
        }

        /// <summary>
        /// a is drawn from 4 to 10 and b from 11 to 30, so the product is between 44 and 300.
        /// </summary>
        public override RawOperation GetInitialOperation()
        {
            float[] initialOperands = new float[2];
            do
            {
                initialOperands[0] = UnityEngine.Random.Range(4, 11);
                initialOperands[1] = UnityEngine.Random.Range(11, 31);
            } while (initialOperands[0] == initialOperands[1]);
            return new RawOperation(initialOperands, GetInitialOperationType());
        }

        /// <summary>
        /// Copies the template row first, because substitution rewrites RawOperands and PACK24 is
        /// reused on every call. For example, from 6 x 15 = 90, the row {"c", "a"} as Division
        /// gives 90 : 6 = 15, questioning the result.
        /// </summary>
        protected override RawOperation GetDerivatedOperation(RawOperation sourceOperation)
        {
            RawOperation derivatedOperation = new RawOperation(PACK24[CurrentOperationId]);
            Debug.Log($"orign operation: {PACK24[CurrentOperationId].RawOperands[0]}");

            float[] operands = new float[derivatedOperation.RawOperands.Length];
            for (int i = 0; i < derivatedOperation.RawOperands.Length; i++)
            {
                // Substitutes in the order a, b, c; the inserted values are numbers, so later
                // replacements do not touch them.
                if (derivatedOperation.RawOperands[i].Contains("a"))
                {
                    derivatedOperation.RawOperands[i] = derivatedOperation.RawOperands[i].Replace("a", sourceOperation.NumericOperands[0].ToString());
                }
                if (derivatedOperation.RawOperands[i].Contains("b"))
                {
                    derivatedOperation.RawOperands[i] = derivatedOperation.RawOperands[i].Replace("b", sourceOperation.NumericOperands[1].ToString());
                }
                if (derivatedOperation.RawOperands[i].Contains("c"))
                {
                    derivatedOperation.RawOperands[i] = derivatedOperation.RawOperands[i].Replace("c", sourceOperation.Result.ToString());
                }
            }

            for (int i = 0; i < derivatedOperation.RawOperands.Length; i++)
            {
                operands[i] = (float)CalculatorUtil.EvaluateExpression(derivatedOperation.RawOperands[i]);
            }

            Debug.Log($"orign operation: {PACK24[CurrentOperationId].RawOperands[0]}");
            Debug.Log($"raw operation: {derivatedOperation.RawOperands[0]}");
            // Keeps the template's operator and questioned field, computing the result from the
            // evaluated operands.
            derivatedOperation.SetOperation(operands, derivatedOperation.Operator, derivatedOperation.QuestionedField);

            return derivatedOperation;
        }

        public override void HelpAction()
        {

        }

        /// <summary>
        /// Every derived operation of this pack is accepted.
        /// </summary>
        protected override bool CheckDerivatedOperation(RawOperation derivatedOperation)
        {
            return true;
        }

        #endregion

        /// <summary>
        /// Each row lists operand templates, the operation, and the field the learner must fill in.
        /// </summary>
        public readonly RawOperation[] PACK24 = new RawOperation[]
        {
            new RawOperation(new string[2]{"c", "a"}, A35Controller.OperationType.Division, InputCase.InputId.result), // Dividir el resultat entre operand 1
            new RawOperation(new string[2]{"c", "b"}, A35Controller.OperationType.Division, InputCase.InputId.result), // Dividir el resultat entre operand 2
            new RawOperation(new string[2]{"b", "a"}, A35Controller.OperationType.Product, InputCase.InputId.op2), // Multiplicar l'operand 2 amb l'operand 1
            new RawOperation(new string[2]{"b", "a"}, A35Controller.OperationType.Product, InputCase.InputId.op1), // Multiplicar l'operand 1 amb l'operand 2
            new RawOperation(new string[2]{"c", "a"}, A35Controller.OperationType.Division, InputCase.InputId.op2), // Dividir l'operand 1 entre l'operand 2
            new RawOperation(new string[2]{"c", "b"}, A35Controller.OperationType.Division, InputCase.InputId.op2), //Dividir l'operand 2 entre l'operand 1
            new RawOperation(new string[2]{"c", "b"}, A35Controller.OperationType.Division, InputCase.InputId.op1), // Dividir l'operand 1 entre l'operand 1
            new RawOperation(new string[2]{"c", "a"}, A35Controller.OperationType.Division, InputCase.InputId.op1), // Dividir l'operand 2 entre l'operand 2
        };
    }

    public class A35Pack25 : A35Pack
    {
        #region Manager methods
        public override RawOperation GetInitialOperation()
        {
            throw new NotSupportedException();
        }
        protected override RawOperation GetDerivatedOperation(RawOperation sourceOperation)
        {
            throw new NotSupportedException();
        }
        public override void HelpAction()
        {
            throw new NotSupportedException();
        }
        protected override void InitPack()
        {
            throw new NotSupportedException();
        }

        protected override bool CheckDerivatedOperation(RawOperation derivatedOperation)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region physical properties

        /// <summary>
        /// Rows in the same form as PACK24, with 'c' standing for the initial result.
        /// </summary>
        public readonly RawOperation[] PACK25 = new RawOperation[]
        {
            new RawOperation(new string[2]{"a", "c"}, A35Controller.OperationType.Division, InputCase.InputId.op1), // Dividir l'operand 1 entre el resultat
            new RawOperation(new string[2]{"b", "c"}, A35Controller.OperationType.Product, InputCase.InputId.op1),  // Dividir l'operand 2 entre el resultat
            new RawOperation(new string[2]{"c", "b"}, A35Controller.OperationType.Product, InputCase.InputId.op1),  // Multiplicar el resultat per l'operand 1
        };

        #endregion
    }

    /// <summary>
    /// Pack configured entirely from a controller PackInfo (operation type, per-field maximum sizes
    /// and phase-0 attempts) rather than from template rows.
    /// </summary>
    public class A35StdPack : A35Pack
    {
        #region Manager methods
        public override RawOperation GetInitialOperation()
        {
            throw new NotSupportedException();
        }

        protected override RawOperation GetDerivatedOperation(RawOperation sourceOperation)
        {
            throw new NotSupportedException();
        }

        protected override void InitPack()
        {
            throw new NotSupportedException();
        }

        public override void HelpAction()
        {
            throw new NotSupportedException();
        }

        protected override bool CheckDerivatedOperation(RawOperation derivatedOperation)
        {
            throw new NotSupportedException();
        }

        public A35StdPack(A35Controller.PackInfo packInfo)
        {
            _initialOperationType = packInfo._operationType;
            // Copies into a new array, so later changes to the PackInfo's array do not reach the
            // pack.
            OperandsMaxSize = new int[packInfo._operandsMaxSize.Length];
            packInfo._operandsMaxSize.CopyTo(OperandsMaxSize, 0);

            Fase0Attempts = packInfo._fase0Attempts;
        } 
        #endregion
    }
}
