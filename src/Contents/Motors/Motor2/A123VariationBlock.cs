using System;
using System.Collections.Generic;
using UnityEngine;
using Contents.Motors.Commons.SlicedObjects;
using Utils;

namespace Contents.Motors.Motor2
{
    /// <summary>
    /// Equivalent-fraction exercise: shows a picture of numerator*multiplier over
    /// denominator*multiplier and expects the reduced numerator and denominator. Statements come in
    /// batches of five from a queue.
    /// </summary>
    public class A123VariationBlock : M2VariationBlock
    {
        // Constant attributes
        private readonly int[] DENOMINATORS = new int[] { 3, 4, 5, 6, 8 };
        private readonly List<int> DENOMINATOR_MULTIPLIER = new List<int>() { 2, 3, 4 };

        /// <summary>
        /// Denominators above 6 may only take multipliers before 4 in the sorted list, so 8 uses 2
        /// or 3 only.
        /// </summary>
        private readonly int MAX_DENOMINATOR_LIMIT = 6;
        private readonly int MAX_LIMIT_MULTIPLIER = 4;

        private readonly int IMAGE_CONTAINER_SIZE = 500;
        private readonly float GRID_WIDTH = 1000f;

        private readonly int NUMBER_OF_STATEMENTS = 5;
        private readonly int MAX_INPUT_CHARACTERS = 2;

        private struct A123StatementData
        {
            public A123StatementData(int numerator, int denominator, int multiplier, StatementType type)
            {
                Numerator = numerator;
                Denominator = denominator;
                Multiplier = multiplier;

                // For example 2/3 with multiplier 4 gives 8/12, which is what the picture shows.
                MultipliedNumerator = numerator * multiplier;
                MultipliedDenominator = denominator * multiplier;
                Type = type;
            }

            public int Numerator { get; }
            public int MultipliedNumerator { get; }
            public int Denominator { get; }
            public int MultipliedDenominator { get; }
            public int Multiplier { get; }
            public StatementType Type { get; }
        }

        private enum StatementType
        {
            CIRCULAR,
            SLICED,
            BAR
        }

        // Attributes
        private InteractiveFraction _inputFraction;
        private SlicedObject _currentFractionObject;
        private int _helpAndStepsNumber;
        private int _statementsCounter;

        // Holds the statements that will be presented to the Player
        private A123StatementData _lastEnqueued;
        private A123StatementData _currentStatement;
        private Queue<A123StatementData> _statementsQueue;

        // Constructor
        public A123VariationBlock()
        {
            _helpAndStepsNumber = 2;

            _statementsQueue = new Queue<A123StatementData>();
        }

        // Protected methods
        protected override Motor2Controller.Statement GenerateVariation(string variation)
        {
            Motor2Controller.Statement statement = new Motor2Controller.Statement();

            Dependencies.MotorController.SetStatementText("S3866");
            Dependencies.MotorController.SetFractionInput();

            // Change the helps and steps number depending on the variation
            if (variation == "499")
            {
                _helpAndStepsNumber = 1;
            }
            else if (variation == "500" || variation == "501")
            {
                _helpAndStepsNumber = 2;
            }
            
            // Set help and steps number in the controller
            Dependencies.MotorController.ChangeHelpsComposition(_helpAndStepsNumber);
            Dependencies.MotorController.ChangeStepComposition(_helpAndStepsNumber);

            // "Pull out" the next statement in the queue
            _currentStatement = _statementsQueue.Dequeue();

            // Set input fields depending on the variation
            if (variation == "499")
            {
                _inputFraction.Denominator.InputField.Text = _currentStatement.Denominator.ToString();
                _inputFraction.Denominator.InputField.IsLocked = true;
                _inputFraction.DenominatorHardLock = true;
                _inputFraction.Numerator.InputField.ManualSelect();
            }
            else if (variation == "501")
            {
                _inputFraction.Numerator.InputField.Text = _currentStatement.Numerator.ToString();
                _inputFraction.Numerator.InputField.IsLocked = true;
                _inputFraction.NumeratorHardLock = true;
                _inputFraction.Denominator.InputField.ManualSelect();
            }
            else
            {
                _inputFraction.Numerator.InputField.ManualSelect();
            }

            // The expected answer is the reduced fraction, not the multiplied one drawn in the
            // picture.
            statement.SetResults(new OrderedDoubleIntResult(_currentStatement.Numerator, _currentStatement.Denominator));

            // Here we instantiate the fraction illustration so the player can see how the fraction looks like
            InstantiateStatementItem(_currentStatement.MultipliedDenominator,
                                     _currentStatement.MultipliedNumerator,
                                     _currentStatement.Type);
            
            // Decrement the statements counter
            _statementsCounter--;
            return statement;
        }

        public override void ResetStatement()
        {
            // Destroys the previous picture before the next statement draws a new one.
            foreach (Transform child in Dependencies.Resources.ImagesContainer.transform)
            {
                UnityEngine.Object.Destroy(child.gameObject);
            }
            _currentFractionObject = null;

            // Initialize the UI
            _inputFraction = Dependencies.MotorController.FractionInput;
            _inputFraction.Numerator.InputField.MaxCharacters = MAX_INPUT_CHARACTERS;
            _inputFraction.Denominator.InputField.MaxCharacters = MAX_INPUT_CHARACTERS;

            // Hard locks from the previous statement or help are cleared before the next statement
            // may set them again.
            _inputFraction.NumeratorHardLock = false;
            _inputFraction.DenominatorHardLock = false;
            // Check if the queue is empty, if that's true, then refill the queue and reset the counter
            if (_statementsCounter <= 0)
            {
                FillStatementsQueue();
                _statementsCounter = NUMBER_OF_STATEMENTS;
            }

            // The button is hidden for the first statement of each type
            Dependencies.MotorController.SubmitButton.gameObject.SetActive(false);

            Dependencies.Resources.ImagesContainerImage.enabled = false;
            Dependencies.MotorController.ResetFractionInput();
            // At the ending of our statement initializing, call the base ResetStatement for any leftover verifications
            base.ResetStatement();
        }


        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);

            Dependencies.MotorController.LockUI();

            _inputFraction.ResetInputFields();

            QuavezoInputField inputField = null;
            // Configure what each help does depending on the variation and step being executed
            if (Dependencies.MotorController.CurrentStep == 1 && variation == "500")
            {
                Dependencies.MotorController.SetHelpText("C262", new string[1] { UtilFunctions.NumberToString(_currentStatement.Denominator) });
                _inputFraction.Denominator.InputField.Text = UtilFunctions.NumberToString(_currentStatement.Denominator);
                _inputFraction.DenominatorHardLock = true;
                _inputFraction.Denominator.InputField.IsLocked = true;
                inputField = _inputFraction.Numerator.InputField;
            }
            else if (Dependencies.MotorController.CurrentStep > 0 && variation == "501")
            {
                _currentFractionObject.Help(_currentStatement.Denominator);
                inputField = _inputFraction.Denominator.InputField;
            }
            else
            {
                Dependencies.MotorController.SetHelpText("S3863");
                inputField = _inputFraction.Numerator.InputField;
            }

            Dependencies.MotorController.UnLockUI();
            if (inputField != null)
            {
                inputField.ManualSelect();
            }
        }

        // Private methods
        private void InstantiateStatementItem(int denominator, int numerator, StatementType type)
        {
            GameObject slicedContainer = Dependencies.Resources.ImagesContainer;
            slicedContainer.SetActive(true);
            slicedContainer.GetComponent<RectTransform>().sizeDelta = Vector2.one * IMAGE_CONTAINER_SIZE;
            slicedContainer.transform.localScale = Vector3.one;

            switch (type)
            {
                case StatementType.CIRCULAR:
                    _currentFractionObject = Dependencies.Resources.SlicedCircleRepresentation.InstantiateAndGet<SlicedCircle>(slicedContainer.transform);
                    _currentFractionObject.InitializeFractionObject(IMAGE_CONTAINER_SIZE, denominator, numerator);
                    break;
                case StatementType.SLICED:
                    _currentFractionObject = Dependencies.Resources.SlicedImageRepresentation.InstantiateAndGet<SlicedImage>(slicedContainer.transform);
                    _currentFractionObject.InitializeFractionObject(IMAGE_CONTAINER_SIZE, denominator, numerator);
                    break;
                case StatementType.BAR:
                    _currentFractionObject = Dependencies.Resources.SlicedBarRepresentation.InstantiateAndGet<SlicedBar>(slicedContainer.transform);
                    _currentFractionObject.InitializeFractionObject(GRID_WIDTH, denominator, numerator);
                    break;
            }
        }

        /// <summary>
        /// This function is used to dynamically generate a random structure with random elements, 
        /// given a series of numbers as arguments that dictate the possibilities of the generation 
        /// Preferably used for ascending numbers, where the first number is smaller than the next, 
        /// and so on, so be careful when using the following methods
        /// It is also important to notice that, if 0 is used as an argument, it will result in 
        /// UnityEngine.Random.Range returning errors
        /// </summary>
        /// <returns>
        /// returns a new A123StatementData where all the elements have a random number while maintaining 
        /// a relation of assentuated numbers
        /// </returns>
        private A123StatementData GenerateRandomStatement(int[] denominatorsList, List<int> multipliersList, int maxDenominatorThreshold = 10, int maxThresholdMultiplier = 10)
        {
            int statementsTypesLength = Enum.GetNames(typeof(StatementType)).Length;
            StatementType type = (StatementType)UnityEngine.Random.Range(0, statementsTypesLength);

            int denominator = denominatorsList[UnityEngine.Random.Range(0, denominatorsList.Length)];
            int numerator = UnityEngine.Random.Range(1, denominator);
            int multiplier = 1;
            int multipliersLength = multipliersList.Count;

            // Wait, did you say multiplier? There it is!
            if (Dependencies.MotorController.Variation == "501")
            {
                // Using Do-While structure for the Denominators, explained further
                do
                {
                    denominator = denominatorsList[UnityEngine.Random.Range(0, denominatorsList.Length)];
                    numerator = UnityEngine.Random.Range(1, denominator);
                    // We can't have something like 8/4 as our numerator, that would make no sense, so we do another iteration in case that happens
                } while (UtilFunctions.GCD(denominator, numerator) != 1);

                // Denominators above the given threshold only get the multipliers below the given threshold multiplier
                // The next steps come from an assumption that denominatorsList+Length is normally a lot bigger than the multipliers length
                // This makes the generation of really high multipliers on small denominators really infrequent, as
                // it has to go through a lot of possibilites when randomizing the multipliers and only then generate an appropriate multiplier
                if(denominator > maxDenominatorThreshold)
                {
                    // This sorts the caller's list in place. IndexOf returns -1 when the limit is
                    // not present, which makes the range below invalid.
                    multipliersList.Sort();
                    multipliersLength = multipliersList.IndexOf(maxThresholdMultiplier);
                }
                
                // With the default list and limit 4, IndexOf gives 2, so only multipliers 2 and 3
                // are drawn.
                multiplier = multipliersList[UnityEngine.Random.Range(0, multipliersLength)];
            }
            
            return new A123StatementData(numerator, denominator, multiplier, type);
        }

        /// <summary>
        /// This function is used to fill the statements' queue with the defined amount
        /// of new statements every time it is called (preferably used when it is empty!)
        /// Do not worry, it checks if each statement is valid before enqueuing and 
        /// it keeps the last enqueued statement in a variable for the next check 
        /// Last but not least, always make sure to keep the queue empty when you are calling 
        /// the function so you get what you expect, unless, for some reason, you want to
        /// manually expand the queue with more statements
        /// </summary>
        private void FillStatementsQueue()
        {
            // Starts from the current count, so a partly filled queue is only topped up to five.
            int i = _statementsQueue.Count;

            while (i < NUMBER_OF_STATEMENTS)
            {
                A123StatementData newStatement = GenerateRandomStatement(DENOMINATORS, DENOMINATOR_MULTIPLIER, MAX_DENOMINATOR_LIMIT, MAX_LIMIT_MULTIPLIER);

                // Rejected candidates do not advance i, so the loop runs until five valid
                // statements are found.
                if (InvalidStatement(newStatement))
                {
                    continue;
                }

                _statementsQueue.Enqueue(newStatement);
                _lastEnqueued = newStatement;
                i++;
            }
        }

        /// <summary>
        /// This function verifies if the current instance of A123StatementData is invalid by comparing it with the last enqueued element,
        /// the last enqueued type and validates if the statement is SLICED (because it would be too visually complicated to resolve in V2)
        /// </summary>
        /// <param name="newStatement"> Statement to be checked</param>
        /// <returns>true if the statement is invalid, false otherwise</returns>
        private bool InvalidStatement(A123StatementData newStatement)
        {

            // Compared with the last statement enqueued in any batch, so type and denominator also
            // change across batch boundaries.
            bool sameType = _lastEnqueued.Type == newStatement.Type;
            bool sameDenominator = _lastEnqueued.Denominator == newStatement.Denominator;
            // SLICED pictures are never used in variation 501.
            bool isVariationV2 = newStatement.Type == StatementType.SLICED && Dependencies.MotorController.Variation == "501";
            // Struct equality compares every field, so only an exact duplicate counts.
            bool isAlreadyEnqueued = _statementsQueue.Contains(newStatement);

            return sameType || sameDenominator || isVariationV2 || isAlreadyEnqueued;
        }
    }
}
