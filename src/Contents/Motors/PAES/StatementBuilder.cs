/*
 * Runs a PAES activity: at startup it caches the configured packs by number, builds one Operation
 * per operation type and loads the first statement. Each load advances a counter that cycles
 * through the current pack's statements and draws new numbers through the matching Operation. It
 * also sets up the options, image and question text, and locks submit until both an input and an
 * option are present. Submitting checks the answer the way the statement asks, shows colour
 * feedback for two seconds, then resets it. Help shows the sticky note on step one and, on later
 * steps, a widget chosen by the pack's Activity number.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using static Contents.AppletControllers.DistributionDivision.DDOperand;
using Contents.AppletControllers.DistributionDivision;
using Core.Contents;
using Core.ManipulativeZone;
using Core.TranslationModule.Components;
using Core.UI;
using Core.UI.Others;
using OperacionsVerticals;
using UnityEngine;
using UnityEngine.UI;
using MyBox;
using Core.ManipulativeZone.Configuration;
using static Core.ManipulativeZone.UIWidgetsComponent;
using Utils;
using Color = UnityEngine.Color;
using Object = UnityEngine.Object;

namespace Contents.Motors.PAES
{
    public class StatementBuilder : Applet
    {
        [SerializeField] private SoundTranslator _questionField;
        [SerializeField] private SerializedPack[] _paesPacks;
        [SerializeField] private StickyNote _stickyNote;
        [SerializeField] private OptionSelector _optionSelector;
        [SerializeField] private GameObject _statementImageObject;
        [SerializeField] private Image _statementImage;
        [SerializeField] private SoundTranslator _soundTranslator;
        [SerializeField] private Dependencies _dependencies;
        
        /// <summary>
        /// One generator per OperationType, filled by reflection in InitOperations; every
        /// statement's operation asset is resolved through it.
        /// </summary>
        private readonly Dictionary<Types.OperationType, Operation> OPERATIONS = new Dictionary<Types.OperationType, Operation>();
        /// <summary>
        /// Number of values inserted into a 'C' question text, so AnswerOrder needs at least this
        /// many entries.
        /// </summary>
        private readonly int STATEMENT_ANSWER_NUMBER = 2;
        private readonly Dictionary<int, SerializedStatement[]> _statements = new Dictionary<int, SerializedStatement[]>();
        private readonly Dictionary<int, SerializedPack> _orderedPacks = new Dictionary<int, SerializedPack>();

        /// <summary>
        /// Starts at -1 so that the first LoadStatement, which increments before reading, uses
        /// statement 0.
        /// </summary>
        private int _statementCounter;

        /// <summary>
        /// Wraps around the pack: with 3 statements, counter 4 selects index 1.
        /// </summary>
        private SerializedStatement CurrentStatementData
            => _statements[CurrentPack][_statementCounter % _statements[CurrentPack].Length];

        /// <summary>
        /// Several operation assets can share one type, as both subtraction assets do, and then
        /// they share one generator.
        /// </summary>
        private Operation ActualOperation => OPERATIONS[CurrentStatementData.Operation.OperationType];

        public Dependencies Dependencies => _dependencies;

        public override void OnSubmitButtonClick()
        {
            // Only when the selector reports a pressed button; the result check runs either way.
            if(_optionSelector.ButtonPressed)
                _optionSelector.ButtonOptionSelected(); 

            StartCoroutine(ManageResult());

        }

        protected override void OnSoundButtonClick()
        {
            _soundTranslator.Play();
            base.OnSoundButtonClick();
        }

        public void EnablesAndUseSticker()
        {
            _stickyNote.NoteVisibility(true);
            _stickyNote.SetHelpText(ActualOperation, CurrentStatementData);
        }

        private void Start()
        {
            // Order matters: the operations must exist and the pack caches must be filled before
            // LoadStatement resolves the current statement.
            OnInit();
            SetupEvents();
            ResetCounter();
            InitOperations();
            //Create Dictionary cache
            foreach (var pack in _paesPacks)
            {
                // Dictionary.Add throws if two packs share a Pack number.
                _statements.Add(pack.Pack, pack.PAESStatements.ToArray());
                _orderedPacks.Add(pack.Pack, pack);
            }

            DeactivateCalculatorManipulativeZone();
            LoadStatement();
        }

        private void ResetCounter()
        {
            _statementCounter = -1;
        }

        private void IncrementCounter()
        {
            _statementCounter++;
        }

        private void SetupEvents()
        {
            ActivityUI.Instance.OnLockEvent += _optionSelector.Lock;
            ActivityUI.Instance.OnUnlockEvent += _optionSelector.Unlock;
            InputField.OnValueIsModifiedEvent.AddListener(InputModified);
            _optionSelector.OnOptionSelected += CheckSubmitButtonStatus;
        }

        /// <summary>
        /// Submit unlocks from here only when text exists and an option is already selected;
        /// CheckSubmitButtonStatus covers the reverse order, so the button opens once both are
        /// present.
        /// </summary>
        private void InputModified(string value)
        {
            if (value.IsNullOrEmpty())
            {
                if(!SubmitButton.IsLocked)
                    SubmitButton.Lock();

                return;
            }
            if (_optionSelector.SelectedOptionId != -1 && SubmitButton.IsLocked)
                SubmitButton.Unlock();
        }

        private void CheckSubmitButtonStatus()
        {
            if (InputField.Text.IsNullOrEmpty())
            {
                return;
            }

            if (SubmitButton.IsLocked)
            {
                SubmitButton.Unlock();
            }
        }
        
        protected override void LoadStatement()
        {
            base.LoadStatement();
            // The counter advances before anything reads CurrentStatementData, so every step below
            // sees the new statement.
            IncrementCounter();

            _dependencies.ClearWidgets();

            ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations).Reset();

            if (!SubmitButton.IsLocked)
            {
                SubmitButton.Lock();
            }

            _stickyNote.NoteVisibility(false);
            if (CurrentStatementData.Sprite != null)
            {
                _statementImageObject.SetActive(true);
                _statementImage.sprite = CurrentStatementData.Sprite;
            }
            else
            {
                _statementImageObject.SetActive(false);
            }

            // Numbers are drawn before the option selector and the question text are set up,
            // because both read the generated Values.
            ActualOperation.GenerateNewOperation(CurrentStatementData);

            ChangeHelpsComposition(_orderedPacks[CurrentPack].Helps);
            ChangeStepComposition(_orderedPacks[CurrentPack].Steps);

            _optionSelector.InitOptionSelector(CurrentStatementData, ActualOperation);

            SetStatementText();
        }

        private void SetStatementText()
        {
            var questionParameters = new List<string>();
            // Only question ids starting with 'C' take parameters; with AnswerOrder {A, B}, A 12
            // and B 3, the text receives "12" and "3".
            if (CurrentStatementData.QuestionId[0] == 'C')
            {
                for (int i = 0; i < STATEMENT_ANSWER_NUMBER; i++)
                {
                    questionParameters.Add(ActualOperation.Values[CurrentStatementData.AnswerOrder[i]].NumberToString());
                }
            }
            _questionField.TargetTextTranslator.SetImmediate(CurrentStatementData.QuestionId, questionParameters.ToArray());
        }

        protected override void HelpAction(bool calledByHelper)
        {
            // At step one every generator's HelpAction shows the sticky note, and the base help
            // then runs.
            if (CurrentStep == 1)
            {
                ActualOperation.HelpAction();
                base.HelpAction(calledByHelper);
                return;
            }
            
            // Later steps pick a widget by the pack's Activity value: 64 opens multiplication and
            // 105 division, while 109 alternates by statement parity, even for multiplication and
            // odd for division; other values do nothing.
            switch (_orderedPacks[CurrentPack].Activity)
            {
                case 64:
                {
                    Dependencies.OpenRectangularMultiplicationWidget(ActualOperation.Values[Types.Answer.A], ActualOperation.Values[Types.Answer.B]);
                    break;
                }
                case 105:
                {
                    HelpDivision();
                    break;
                }
                case 109:
                {
                    if (CurrentStatement % 2 == 0)
                    {
                        Dependencies.OpenRectangularMultiplicationWidget(ActualOperation.Values[Types.Answer.A], ActualOperation.Values[Types.Answer.B]);
                    }
                    else
                    {
                        HelpDivision();
                    }

                    break;
                }
            }
        }

        private IEnumerator ManageResult()
        {
            bool correctAnswer = false;

            // NormalAnswer needs both the typed result and the option to be right, and InputAnswer
            // only the typed result. SelectOptionAnswer checks only the option and marks the input
            // as correct so it is not cleared.
            switch (CurrentStatementData.AnswerMethod)
            {
                case ProblemsMotor.AnswerMethod.NormalAnswer:
                    bool optionSelectedResult = _optionSelector.CheckCorrectOption(CurrentStatementData.CorrectOption);
                    correctAnswer = _optionSelector.CheckCorrectAnswer(ActualOperation.Result);
                    LastResult = correctAnswer && optionSelectedResult;
                    // The input and option colours come from separate checks, so one can be green
                    // while the other is red.
                    InputField.image.color = correctAnswer ? Color.green : Color.red;
                    _optionSelector.SetOptionsFeedback(optionSelectedResult ? Color.green : Color.red);

                    break;
                case ProblemsMotor.AnswerMethod.InputAnswer:
                    LastResult = _optionSelector.CheckCorrectAnswer(ActualOperation.Result);
                    InputField.image.color = LastResult ? Color.green : Color.red;
                    break;
                case ProblemsMotor.AnswerMethod.SelectOptionAnswer:
                    correctAnswer = true;
                    LastResult = _optionSelector.CheckCorrectOption(CurrentStatementData.CorrectOption);
                    _optionSelector.SetOptionsFeedback(LastResult ? Color.green : Color.red);
                    break;
            }

            base.OnSubmitButtonClick();

            // Feedback stays visible for two seconds before the reset below.
            yield return new WaitForSeconds(2);

            // With InputAnswer, correctAnswer is never set, so the input is cleared whatever the
            // result.
            if (!correctAnswer)
            {
                InputField.Text = "";
            }

            // A wrong result relocks submit until the input and option handlers open it again.
            if (!LastResult)
            {
                SubmitButton.Lock();
            }

            InputField.image.color = Color.white;
            _optionSelector.SetOptionsFeedback(Color.black);
        }

        private void InitOperations()
        {
            OPERATIONS.Clear();
            var type = typeof(Operation);
            // Every concrete Operation subclass in this assembly needs a public parameterless
            // constructor, and two subclasses sharing an OperationType make Add throw.
            var types = Assembly.GetAssembly(type).GetTypes().Where(t => typeof(Operation).IsAssignableFrom(t) && !t.IsAbstract); 

            foreach (Type operation in types)
            {
                if (Activator.CreateInstance(operation) is Operation t)
                {
                    t.Init(this);
                    OPERATIONS.Add(t.OperationType, t);
                }
            }
        }

        /// <summary>
        /// Opens the widget menu on the vertical operations widget, hides that widget's own menu,
        /// and creates a division widget set up with operand1 and operand2.
        /// </summary>
        private void OpenManipulativeZoneAndInitializeDivision(int operand1, int operand2)
        {
            ActivityUI.Instance.OpenWidgetMenuUI();

            ManipulativeZoneController.Instance.SelectWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations);

            var parent =
                ManipulativeZoneController.Instance.GetWidget(ManipulativeZoneController.WidgetTypes.VerticalOperations).RootGameObject.transform;

            var VerticalOpsRef = parent.GetComponent<UIVerticalOperationsReferences>();
            var VerticalOps = VerticalOpsRef.VerticalOps;

            VerticalOpsRef.VerticalOpsMenu.SetActive(false);

            DDWidget ddWidget = VerticalOps.NewDivisionOperation(parent);
            DDOperation operation = new DDOperation(operand1, operand2);
            var inputParameters = new InputParameters(3, false, 0);
            ddWidget.InitializeDivision(operation, inputParameters);
        }

        private void HelpDivision()
        {
            // The divisor is the first AnswerOrder entry other than C; if every entry is C it
            // stays NONE, which has no Values entry, so the lookup below throws.
            var divisorAnswer = Types.Answer.NONE;
            foreach (var operationAsk in CurrentStatementData.AnswerOrder)
            {
                if (operationAsk == Types.Answer.C) continue;
                divisorAnswer = operationAsk;
                break;
            }

            // C's value goes in as the first operand and the chosen answer's value as the second,
            // both truncated to int.
            OpenManipulativeZoneAndInitializeDivision((int)ActualOperation.Values[Types.Answer.C], (int)ActualOperation.Values[divisorAnswer]);
        }

        private void DeactivateCalculatorManipulativeZone()
        {
            // Only the calculator is switched off; everything else stays as the configuration
            // built from WidgetsInputs(true) leaves it.
            ActivityWidgetsConfiguration newConfiguration = new ActivityWidgetsConfiguration(new WidgetsInputs(true));
            newConfiguration.AllowedWidgets[ManipulativeZoneController.WidgetTypes.Calculator] = false;
            ManipulativeZoneController.Instance.SetActivityWidgetsConfiguration(newConfiguration);
        }
    }
}
