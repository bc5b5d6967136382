/*
 * Builds a capacity question in which one large vessel is shared out among small ones. A variation
 * method picks the vessel types, the correct count, three wrong answers and the statement
 * locution. The large vessel and one empty small vessel are then placed and the four answer slots
 * filled. On help or on a correct submission, the count is read from the selected button, or the
 * smallest wrong answer is used. The small vessels slide left, more are added in rows, and both
 * fill levels are set. GenerateVariation must run before any help or submit, and ResetStatement
 * empties the vessel list so the next statement starts again from a single small vessel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Contents.Motors.Commons;
using Utils;
using Core.UI.Others;

namespace Contents.Motors.Motor1
{
    public class D43VariationBlock : VariationBlockM1
    {
        #region CONSTANTS

        /// <summary>
        /// Number of answer slots: SetCorrectOptions draws the correct slot from 0 to 3, and
        /// GetSmallestResultBox scans the same four buttons.
        /// </summary>
        private const int NUMBER_BOXES = 4;

        /// <summary>
        /// Multiplied by Time.deltaTime to give the Lerp factor in TranslateSmallContainers, so it
        /// is roughly the fraction of the remaining distance covered per second.
        /// </summary>
        private const float TRANSLATION_SPEED = 2.5f;
        /// <summary>
        /// Distance in local units at which the slide stops; Lerp only approaches its target, so
        /// the loop needs a margin to end.
        /// </summary>
        private const float TRANSLATION_MARGIN = 10.0f;
        /// <summary>
        /// Seconds waited after each new small vessel appears.
        /// </summary>
        private const float INSTANTIATION_SPEED = 0.1f;

        /// <summary>
        /// Local x beyond which InstantiateSmallContainers starts a new row of small vessels.
        /// </summary>
        private const float MAXIMUM_X_SMALL_CONTAINERS = 100;

        /// <summary>
        /// Glass count thresholds read by GlassPositionOffset: 3 or fewer keep the start position,
        /// 4–5 get the small offset, 6–11 medium, 12–15 large, above 15 large-plus.
        /// </summary>
        private const int MIN_SMALL_SELECTED_GLASS = 3;
        private const int MAX_SMALL_SELECTED_GLASS = 5;
        private const int MAX_MEDIUM_SELECTED_GLASS = 12;
        private const int MAX_LARGE_SELECTED_GLASS = 15;

        /// <summary>
        /// Cup count thresholds read by CupPositionOffset (also used for tins): 4 gets the small
        /// offset, 5–9 medium, 10–13 large, above 13 large-plus, fewer than 4 none.
        /// </summary>
        private const int MIN_SMALL_SELECTED_CUP = 4;
        private const int MAX_SMALL_SELECTED_CUP = 5;
        private const int MAX_MEDIUM_SELECTED_CUP = 10;
        private const int MAX_LARGE_SELECTED_CUP = 13;

        /// <summary>
        /// Large vessel types drawn by RandomLiquidContainerType in the cases of Var629Logic that
        /// do not fix one.
        /// </summary>
        private readonly LiquidContainer.VolumeType[] RANDOM_CONTAINER_TYPES = new[]{LiquidContainer.VolumeType.WATER_BOTTLE,
                                                                                        LiquidContainer.VolumeType.MILK_TETRABRICK,
                                                                                        LiquidContainer.VolumeType.COCACOLA_BOTTLE};

        /// <summary>
        /// Local start position of the first small vessel; GetPositionByNumContainers adds its
        /// offset to this point.
        /// </summary>
        private readonly Vector3 INITIAL_SMALL_CONTAINER_POSITION = new Vector3(-300.0f, 0.0f, 0.0f);

        /// <summary>
        /// Local position of the large vessel, which the animations never move.
        /// </summary>
        private readonly Vector3 BIG_CONTAINER_POSITION = new Vector3(300.0f, 0.0f, 0.0f);

        /// <summary>
        /// Per-type spacing between small vessels: x is the step to the right and y the drop to the
        /// next row, as read by InstantiateSmallContainers.
        /// </summary>
        private readonly Vector2 GLASS_CONTAINER_POSITION = new Vector2(120.0f, 140.0f);
        private readonly Vector2 CUP_CONTAINER_POSITION = new Vector2(150.0f, 140.0f);
        private readonly Vector2 TIN_CONTAINER_POSITION = new Vector2(130.0f, 175.0f);

        /// <summary>
        /// Offsets for the smallest group sizes, shifting the first vessel left so the added ones
        /// start further left on a single row.
        /// </summary>
        private readonly Vector2 GLASS_OFFSET_SMALL = new Vector2(-120, 0.0f);
        private readonly Vector2 CUP_OFFSET_SMALL = new Vector3(-130.0f, 0.0f);

        //a partir de 6
        private readonly Vector2 CONTAINER_OFFSET_MEDIUM = new Vector2(-150.0f, 75.0f);

        //a partir de 10
        private readonly Vector2 CONTAINER_OFFSET_LARGE = new Vector2(-150.0f, 150.0f);
        /// <summary>
        /// Used above the large thresholds; moves the first vessel further left and higher than the
        /// large offset.
        /// </summary>
        private readonly Vector2 CONTAINER_OFFSET_LARGE_PLUS = new Vector2(-180.0f, 250.0f);

        #endregion

        /// <summary>
        /// Statement being built; recreated on every GenerateVariation call and filled by
        /// SetCorrectOptions and SetOptionsTexts.
        /// </summary>
        private Motor1Controller.Statement _statement;

        /// <summary>
        /// Maps a variation id to the method that sets up its case; built once, on the first call.
        /// </summary>
        private Dictionary<string, Action> _variationsDictionary;
        /// <summary>
        /// One prefab LiquidContainer per volume type, used as the template for every vessel
        /// created.
        /// </summary>
        private Dictionary<LiquidContainer.VolumeType, LiquidContainer> _volumesDictionary;

        /// <summary>
        /// Vessel being shared out; its fill level drops as more small vessels are selected.
        /// </summary>
        private LiquidContainer _bigLiquidContainer;

        /// <summary>
        /// Small vessels in creation order; index 0 is the reference for sliding, row wrapping and
        /// copied sprites.
        /// </summary>
        private List<LiquidContainer> _smallLiquidContainers = new List<LiquidContainer>();

        /// <summary>
        /// Slot index 0–3 holding the correct answer.
        /// </summary>
        private int _correctOptionNumber;
        /// <summary>
        /// Three wrong answer texts set by the variation method and shuffled into the other slots.
        /// </summary>
        private string[] _incorrectSolutions;

        /// <summary>
        /// How many small vessels the large one fills; it is the correct answer and the divisor for
        /// both fill levels.
        /// </summary>
        private float _proportionality;
        /// <summary>
        /// Scale passed to SetScale on the large vessel, set apart from the correct count.
        /// </summary>
        private float _volumeScale;
        private LiquidContainer.VolumeType _smallVolumeType;
        private LiquidContainer.VolumeType _bigVolumeType;

        /// <summary>
        /// Case indices already drawn by UnrepetitiveRandom; a single list shared by all variation
        /// ids.
        /// </summary>
        private List<int> _usedStatements = new List<int>();

        /// <summary>
        /// Count of small vessels the animation shows, taken from the selected answer button or
        /// from GetSmallestResultBox.
        /// </summary>
        private int _numSelectedContainers;

        /// <summary>
        /// Locution id for the statement text, set by the variation method.
        /// </summary>
        private string _locutionId;

        /// <summary>
        /// Guards the one-time setup in GenerateVariation.
        /// </summary>
        private bool _variationInitialized = false;

        /// <summary>
        /// Runs one-time setup on the first call, then builds a new statement. Order matters: the
        /// variation method must set types, scale and answers before SetFirstContainers creates the
        /// vessels, and SetCorrectOptions must choose the slot before SetOptionsTexts fills it. An
        /// id other than 299, 300 or 629 makes the dictionary lookup throw KeyNotFoundException.
        /// </summary>
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            _statement = new Motor1Controller.Statement();

            if (_variationInitialized == false)
            {
                _variationInitialized = true;
                Dependencies.MotorController.ChangeHelpsComposition(1);
                
                CreateLiquidContainersDictionary();

                _variationsDictionary = new Dictionary<string, Action>();
                _variationsDictionary.Add("299", Var299Logic);
                _variationsDictionary.Add("300", Var300Logic);
                _variationsDictionary.Add("629", Var629Logic);
                
                Dependencies.MotorController.SetTextSize(100,100);
            }

            // Re-registered on every call so that a correct submission plays the fill animation
            // before the submit.
            Dependencies.OnCorrectSubmitCallback = new UnityEngine.Events.UnityAction(OnCorrectSubmitCallback);

            _variationsDictionary[variationId]();

            SetFirstContainers();
            Dependencies.MotorController.SetStatementText(_locutionId);
            SetCorrectOptions();
            SetOptionsTexts();

            return _statement;
        }

        /// <summary>
        /// Draws one of six cases (0–5, with default covering 0) without repeating recent ones and
        /// sets the vessel pair, correct count, scale, wrong answers and locution. Count and scale
        /// are set separately: in case 4 the water bottle is scaled by 5 while four cups fill it.
        /// </summary>
        private void Var299Logic()
        {
            int random = UnrepetitiveRandom(0, 5);

            switch (random)
            {
                default:
                    _proportionality = _volumeScale = 5;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "1", "10", "15" };
                    
                    _locutionId = "S4728";
                    break;
                case 1:
                    _proportionality = _volumeScale = 5;

                    _bigVolumeType = LiquidContainer.VolumeType.MILK_TETRABRICK;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "1", "10", "15" };
                    _locutionId = "S4729";
                    break;
                case 2:
                    _proportionality = _volumeScale = 10;

                    _bigVolumeType = LiquidContainer.VolumeType.COCACOLA_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "1", "5", "15" };
                    _locutionId = "S4730";
                    break;
                case 3:
                    _proportionality = 1.5f;
                    _volumeScale = 1.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.TIN;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "5", "10", "15" };
                    _locutionId = "S4731";
                    break;
                case 4:
                    _volumeScale = 5.0f;
                    _proportionality = 4.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "1", "8", "12" };
                    _locutionId = "S4732";
                    break;
                case 5:
                    _volumeScale = 5.0f;
                    _proportionality = 4.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.MILK_TETRABRICK;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "1", "8", "12" };
                    _locutionId = "S4733";
                    break;
            }
        }

        /// <summary>
        /// Same scheme with seven cases (0–6). Cases 3 and 4 both pair the water bottle with cups
        /// under locution S4732, but with counts 2 and 6 and scales 2.5 and 7.5.
        /// </summary>
        private void Var300Logic()
        {
            int random = UnrepetitiveRandom(0, 6);

            switch (random)
            {
                default:
                    _proportionality = _volumeScale = 5;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "2", "3", "6" };
                    
                    _locutionId = "S4728";
                    break;
                case 1:
                    _proportionality = _volumeScale = 5;

                    _bigVolumeType = LiquidContainer.VolumeType.MILK_TETRABRICK;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "2", "3", "6" };
                    _locutionId = "S4729";
                    break;
                case 2:
                    _proportionality = _volumeScale = 10;

                    _bigVolumeType = LiquidContainer.VolumeType.COCACOLA_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "6", "8", "12" };
                    _locutionId = "S4730";
                    break;
                case 3:
                    _volumeScale = 2.5f;
                    _proportionality = 2.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "1", "3", "4" };
                    _locutionId = "S4732";
                    break;
                case 4:
                    _volumeScale = 7.5f;
                    _proportionality = 6.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "4", "5", "7" };
                    _locutionId = "S4732";
                    break;
                case 5:
                    _volumeScale = 5.0f;
                    _proportionality = 4.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.MILK_TETRABRICK;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "2", "5", "6" };
                    _locutionId = "S4733";
                    break;
                case 6:
                    _proportionality = _volumeScale = 10;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "2", "4", "6" };
                    _locutionId = "S4728";
                    break;
            }
        }

        /// <summary>
        /// Five cases (0–4). Cases 0 and 1 draw the large vessel at random from
        /// RANDOM_CONTAINER_TYPES, so one locution can appear with a bottle or a carton; the other
        /// cases fix the large vessel, two of them the bowl.
        /// </summary>
        private void Var629Logic()
        {
            int random = UnrepetitiveRandom(0, 4);

            switch (random)
            {
                default:
                    _volumeScale = 5.0f;
                    _proportionality = 3.0f;

                    _bigVolumeType = RandomLiquidContainerType();
                    _smallVolumeType = LiquidContainer.VolumeType.TIN;

                    _incorrectSolutions = new[] { "2", "5", "6" };
                    
                    _locutionId = "S4738";
                    break;
                case 1:
                    _proportionality = _volumeScale = 10;

                    _bigVolumeType = RandomLiquidContainerType();
                    _smallVolumeType = LiquidContainer.VolumeType.GLASS;

                    _incorrectSolutions = new[] { "8", "9", "12" };
                    _locutionId = "S4740";
                    break;
                case 2:
                    _proportionality = 16.0f;
                    _volumeScale = 20.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.BOWL;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "10", "12", "14" };
                    _locutionId = "S4741";
                    break;
                case 3:
                    _volumeScale = 7.5f;
                    _proportionality = 6.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.WATER_BOTTLE;
                    _smallVolumeType = LiquidContainer.VolumeType.CUP;

                    _incorrectSolutions = new[] { "4", "5", "7" };
                    _locutionId = "S4732";
                    break;
                case 4:
                    _volumeScale = 5.0f;
                    _proportionality = 3.0f;

                    _bigVolumeType = LiquidContainer.VolumeType.BOWL;
                    _smallVolumeType = LiquidContainer.VolumeType.TIN;

                    _incorrectSolutions = new[] { "2", "5", "6" };
                    _locutionId = "S4739";
                    break;
            }
        }

        /// <summary>
        /// Places the full large vessel, scaled by _volumeScale, and one empty small vessel tinted
        /// with the large vessel's liquid colour. That small vessel becomes index 0 of
        /// _smallLiquidContainers, from which later slides and spacing are measured. Initialize is
        /// called on each before the scale, proportion and colour setters.
        /// </summary>
        private void SetFirstContainers()
        {
            _bigLiquidContainer = InstantiateLiquidContainer(_bigVolumeType, BIG_CONTAINER_POSITION);
            _bigLiquidContainer.Initialize();
            _bigLiquidContainer.SetScale(_volumeScale);
            _bigLiquidContainer.SetProportion(1.0f);

            LiquidContainer initialSmallContainer = InstantiateLiquidContainer(_smallVolumeType, INITIAL_SMALL_CONTAINER_POSITION);
            initialSmallContainer.Initialize();
            initialSmallContainer.SetProportion(0.0f);

            initialSmallContainer.SetLiquidColor(_bigLiquidContainer.LiquidColor);

            _smallLiquidContainers.Add(initialSmallContainer);
        }

        /// <summary>
        /// Indexes the prefab list by each prefab's LiquidContainer type; if two prefabs share a
        /// type, the later one in the list replaces the earlier.
        /// </summary>
        public void CreateLiquidContainersDictionary()
        {
            _volumesDictionary = new Dictionary<LiquidContainer.VolumeType, LiquidContainer>();

            foreach(GameObject liquidContainer in Dependencies.Resources.LiquidContainerPrefabs) 
            {
                LiquidContainer liquidContainerClass = liquidContainer.GetComponent<LiquidContainer>();

                _volumesDictionary[liquidContainerClass.Type] = liquidContainerClass;
            }
        }

        /// <summary>
        /// Clones the prefab for the type and parents it under PrefabContainer with
        /// worldPositionStays false, so the given position becomes the clone's localPosition, the
        /// space all later moves use. A type with no prefab makes the lookup throw.
        /// </summary>
        private LiquidContainer InstantiateLiquidContainer(LiquidContainer.VolumeType type, Vector3 position)
        {
            GameObject instantiatedLiquidContainerObject = GameObject.Instantiate(_volumesDictionary[type].GameObjectModel, position, Quaternion.identity);
            instantiatedLiquidContainerObject.transform.SetParent(Dependencies.Resources.PrefabContainer.transform, false);

            return instantiatedLiquidContainerObject.GetComponent<LiquidContainer>();
        }

        /// <summary>
        /// Picks the correct slot uniformly from 0–3, because the integer Range excludes its upper
        /// bound. Exactly one _OPnCorrecta flag is set true with its _OPnEsDescarta flag false; the
        /// other three get the reverse.
        /// </summary>
        private void SetCorrectOptions()
        {
            _correctOptionNumber = UnityEngine.Random.Range(0, NUMBER_BOXES);

            switch (_correctOptionNumber)
            {
                case 0:
                    _statement._OP1Correcta = true;
                    _statement._OP1EsDescarta = false;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;

                case 1:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = true;
                    _statement._OP2EsDescarta = false;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;

                case 2:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = true;
                    _statement._OP3EsDescarta = false;
                    _statement._OP4Correcta = false;
                    _statement._OP4EsDescarta = true;
                    break;

                case 3:
                    _statement._OP1Correcta = false;
                    _statement._OP1EsDescarta = true;
                    _statement._OP2Correcta = false;
                    _statement._OP2EsDescarta = true;
                    _statement._OP3Correcta = false;
                    _statement._OP3EsDescarta = true;
                    _statement._OP4Correcta = true;
                    _statement._OP4EsDescarta = false;
                    break;
            }
        }

        /// <summary>
        /// Puts the correct count, cast to int (so any fraction is dropped) and formatted by
        /// NumberToString, into the slot chosen by SetCorrectOptions. The remaining slots take the
        /// wrong answers in their shuffled order, so _incorrectSolutions must hold three entries.
        /// </summary>
        private void SetOptionsTexts()
        {
            UtilFunctions.ShuffleArray(_incorrectSolutions);

            switch (_correctOptionNumber)
            {
                case 0:
                    _statement._OP1Text = UtilFunctions.NumberToString((int)_proportionality);
                    _statement._OP2Text = _incorrectSolutions[0];
                    _statement._OP3Text = _incorrectSolutions[1];
                    _statement._OP4Text = _incorrectSolutions[2];
                    break;

                case 1:
                    _statement._OP2Text = UtilFunctions.NumberToString((int)_proportionality);
                    _statement._OP1Text = _incorrectSolutions[0];
                    _statement._OP3Text = _incorrectSolutions[1];
                    _statement._OP4Text = _incorrectSolutions[2];
                    break;

                case 2:
                    _statement._OP3Text = UtilFunctions.NumberToString((int)_proportionality);
                    _statement._OP1Text = _incorrectSolutions[0];
                    _statement._OP2Text = _incorrectSolutions[1];
                    _statement._OP4Text = _incorrectSolutions[2];
                    break;

                case 3:
                    _statement._OP4Text = UtilFunctions.NumberToString((int)_proportionality);
                    _statement._OP1Text = _incorrectSolutions[0];
                    _statement._OP2Text = _incorrectSolutions[1];
                    _statement._OP3Text = _incorrectSolutions[2];
                    break;
            }
        }

        /// <summary>
        /// Plays the fill animation without submitting. The base help runs only when an answer
        /// button is selected; with no selection the animation uses the smallest wrong answer
        /// instead.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            FillAnimation(false);

            if(Dependencies.MotorController.SelectedResultRegister >= 0)
                base.Help(variation, calledByHelper);
        }

        /// <summary>
        /// Plays the fill animation, then submits two seconds after it finishes.
        /// </summary>
        private void OnCorrectSubmitCallback()
        {
            FillAnimation(true);
        }

        /// <summary>
        /// Sets _numSelectedContainers from the selected button's text, which int.Parse requires to
        /// be an integer. When nothing is selected, the smallest wrong answer is used instead. The
        /// animation then starts on the shared coroutine holder.
        /// </summary>
        private void FillAnimation(bool performSubmitButtonClick)
        {
            if (Dependencies.MotorController.SelectedResultRegister >= 0)
            {
                string buttonText = Dependencies.Resources.ButtonComponents[Dependencies.MotorController.SelectedResultRegister].Text.text;

                _numSelectedContainers = int.Parse(buttonText);
            }
            else
            {
                _numSelectedContainers = GetSmallestResultBox();
            }

            Dependencies.CoroutineHolder.StartCoroutine(HelpAnimation(performSubmitButtonClick));
        }

        /// <summary>
        /// Returns the smallest value among the three wrong answer buttons, skipping the correct
        /// slot. Example: with correct slot 1 and texts 10, 5, 15 and 1, it checks 10, 15 and 1 and
        /// returns 1. If every wrong value is 100 or more, it returns 100.
        /// </summary>
        private int GetSmallestResultBox()
        {
            int minValue = 100; //Lo hago así para evitar el caso de que se elija el nº mayor y se autombruye porque no entra en pantalla.

            for (int i = 0; i < NUMBER_BOXES; i++)
            {
                if (i != _correctOptionNumber)
                {
                    int buttonValue = int.Parse($"{(Dependencies.Resources.ButtonComponents[i].Text.text)}");

                    if (buttonValue < minValue)
                    {
                        minValue = buttonValue;
                    }
                }
            }

            return minValue;
        }

        /// <summary>
        /// The two-second submit wait only begins once the whole slide, creation and fill sequence
        /// has finished.
        /// </summary>
        private IEnumerator HelpAnimation(bool performSubmitButtonClick)
        {
            yield return TranslateInstantiateAndFillAnimation();

            if(performSubmitButtonClick)
            {
                yield return new WaitForSeconds(2.0f);

                Dependencies.MotorController.OnSubmitButtonClick();
            }
        }

        /// <summary>
        /// Slides and adds vessels only when fewer exist than the selected count; none are removed
        /// here, so a smaller later selection reuses the existing ones. The large vessel's level is
        /// set before the small ones.
        /// </summary>
        private IEnumerator TranslateInstantiateAndFillAnimation()
        {
            if (_smallLiquidContainers.Count < _numSelectedContainers)
            {
                yield return TranslateSmallContainers(GetPositionByNumContainers());

                yield return InstantiateSmallContainers();
            }

            SetBigContainerProportion();

            SetSmallContainersProportions();

            yield break;
        }

        /// <summary>
        /// Returns the target for the first small vessel: the start position plus an offset for the
        /// count. Glasses use the glass thresholds; every other type, tins included, uses the cup
        /// ones. Example: 8 glasses give (-300,0,0) + (-150,75,0) = (-450,75,0).
        /// </summary>
        private Vector3 GetPositionByNumContainers()
        {
            Vector3 containerPosition;
            Vector3 positionOffset;

            if (_smallVolumeType == LiquidContainer.VolumeType.GLASS)
                positionOffset = GlassPositionOffset();
            else
                positionOffset = CupPositionOffset();

            containerPosition = INITIAL_SMALL_CONTAINER_POSITION + positionOffset;

            return containerPosition;
        }

        /// <summary>
        /// Offset for glasses by count; 3 or fewer returns zero, so the vessel stays at the start
        /// position.
        /// </summary>
        private Vector3 GlassPositionOffset()
        {
            Vector3 offsetToReturn = Vector3.zero;

            if (_numSelectedContainers > MIN_SMALL_SELECTED_GLASS && _numSelectedContainers <= MAX_SMALL_SELECTED_GLASS)
            {
                offsetToReturn = GLASS_OFFSET_SMALL;
            }
            else if (_numSelectedContainers > MAX_SMALL_SELECTED_GLASS && _numSelectedContainers < MAX_MEDIUM_SELECTED_GLASS)
            {
                offsetToReturn = CONTAINER_OFFSET_MEDIUM;
            }
            else if (_numSelectedContainers >= MAX_MEDIUM_SELECTED_GLASS && _numSelectedContainers <= MAX_LARGE_SELECTED_GLASS)
            {
                offsetToReturn = CONTAINER_OFFSET_LARGE;
            }
            else if (_numSelectedContainers > MAX_LARGE_SELECTED_GLASS)
            {
                offsetToReturn = CONTAINER_OFFSET_LARGE_PLUS;
            }

            return offsetToReturn;
        }

        /// <summary>
        /// Offset for cups and tins by count. The first check is a separate if, but its range (only
        /// 4) cannot overlap the chain below, so at most one offset applies; 3 or fewer returns
        /// zero.
        /// </summary>
        private Vector3 CupPositionOffset()
        {
            Vector3 offsetToReturn = Vector3.zero;

            if (_numSelectedContainers >= MIN_SMALL_SELECTED_CUP && _numSelectedContainers < MAX_SMALL_SELECTED_CUP)
            {
                offsetToReturn = CUP_OFFSET_SMALL;
            }

            if (_numSelectedContainers >= MAX_SMALL_SELECTED_CUP && _numSelectedContainers < MAX_MEDIUM_SELECTED_CUP)
            {
                offsetToReturn = CONTAINER_OFFSET_MEDIUM;
            }
            else if (_numSelectedContainers >= MAX_MEDIUM_SELECTED_CUP && _numSelectedContainers <= MAX_LARGE_SELECTED_CUP)
            {
                offsetToReturn = CONTAINER_OFFSET_LARGE;
            }
            else if (_numSelectedContainers > MAX_LARGE_SELECTED_CUP)
            {
                offsetToReturn = CONTAINER_OFFSET_LARGE_PLUS;
            }

            return offsetToReturn;
        }

        /// <summary>
        /// Each frame, moves vessel 0 one Lerp step toward the target and applies the same step to
        /// every small vessel, so the group keeps its layout. Example: 120 units away with
        /// deltaTime 0.02 gives a factor of 0.05 and a 6-unit step. Distance is measured in x and y
        /// only, and the loop ends within TRANSLATION_MARGIN of the target rather than on it.
        /// </summary>
        private IEnumerator TranslateSmallContainers(Vector3 finalPosition)
        {
            while (Vector2.Distance(_smallLiquidContainers[0].gameObject.transform.localPosition, finalPosition) > TRANSLATION_MARGIN)
            {
                Vector3 offsetTranslation = Vector3.Lerp(_smallLiquidContainers[0].gameObject.transform.localPosition, finalPosition, TRANSLATION_SPEED * Time.deltaTime) - _smallLiquidContainers[0].gameObject.transform.localPosition;

                ApplyTranslationOffset(offsetTranslation);

                yield return new WaitForEndOfFrame();
            }
        }

        private void ApplyTranslationOffset(Vector3 offsetTranslation)
        {
            foreach(LiquidContainer container in _smallLiquidContainers)
            {
                container.gameObject.transform.localPosition += offsetTranslation;
            }
        }

        /// <summary>
        /// Adds small vessels one every INSTANTIATION_SPEED seconds until the selected count is
        /// reached, starting one step right of the last existing vessel. Past x = 100, a new row
        /// starts at vessel 0's x, separation.y lower. Example: 8 glasses with vessel 0 near x =
        /// -450 give five at about -450, -330, -210, -90 and 30, then three from -450 on a row 140
        /// lower.
        /// </summary>
        private IEnumerator InstantiateSmallContainers()
        {
            int currentNumberOfContainers = _smallLiquidContainers.Count;

            Vector3 position = _smallLiquidContainers[_smallLiquidContainers.Count - 1].gameObject.transform.localPosition;
            float initialX = _smallLiquidContainers[0].gameObject.transform.localPosition.x;
            Vector2 separation = GetSmallContainerSpecificSeparation();

            while (currentNumberOfContainers < _numSelectedContainers)
            {
                position += new Vector3(separation.x, 0, 0);

                if (position.x > MAXIMUM_X_SMALL_CONTAINERS)
                {
                    position = new Vector3(initialX, position.y + (-separation.y), position.z);
                }

                LiquidContainer liquidContainer = InstantiateLiquidContainer(_smallVolumeType, position);
                liquidContainer.Initialize();
                // Copies vessel 0's sprites, then starts empty in the large vessel's colour, like
                // the first small vessel.
                liquidContainer.CopySprites(_smallLiquidContainers[0]);
                liquidContainer.SetProportion(0);
                liquidContainer.SetLiquidColor(_bigLiquidContainer.LiquidColor);

                _smallLiquidContainers.Add(liquidContainer);

                yield return new WaitForSeconds(INSTANTIATION_SPEED);

                currentNumberOfContainers++;
            }
        }

        /// <summary>
        /// Spacing per small type; any type not listed falls back to the glass spacing.
        /// </summary>
        private Vector2 GetSmallContainerSpecificSeparation()
        {
            switch (_smallVolumeType)
            {
                case LiquidContainer.VolumeType.GLASS:
                    return GLASS_CONTAINER_POSITION;
                case LiquidContainer.VolumeType.CUP:
                    return CUP_CONTAINER_POSITION;
                case LiquidContainer.VolumeType.TIN:
                    return TIN_CONTAINER_POSITION;
            }

            return GLASS_CONTAINER_POSITION;
        }

        /// <summary>
        /// Shares _proportionality equally across the selected vessels, clamped to one full vessel.
        /// Example: a count of 5 over 10 vessels gives 0.5 each and shows a help text for glasses
        /// or cups, but none for tins. Over 3 vessels it gives 1.67, which is clamped to 1.
        /// </summary>
        private void SetSmallContainersProportions()
        {
            float proportion = _proportionality/_numSelectedContainers;
            proportion = Mathf.Clamp(proportion, 0.0f, 1.0f);

            if (proportion < 1.0f)
            {
                if(_smallVolumeType == LiquidContainer.VolumeType.GLASS)
                {
                    Dependencies.MotorController.SetHelpText("S4737", null, UIBaffle.BaffleType.horizontal, true, null, 0, 0);
                }
                else if(_smallVolumeType == LiquidContainer.VolumeType.CUP)
                {
                    Dependencies.MotorController.SetHelpText("S4787", null, UIBaffle.BaffleType.horizontal, true, null, 0, 0);
                }
            }
            else if(proportion == 1.0f)
            {
                // When every vessel is full, any vessel beyond the selected count is emptied, for
                // example one left over from a larger earlier selection.
                for (int i = _numSelectedContainers; i < _smallLiquidContainers.Count; i++)
                {
                    _smallLiquidContainers[i].LiquidProportion(0);
                }
            }

            for (int i = 0; i < _numSelectedContainers; i++)
            {
                _smallLiquidContainers[i].LiquidProportion(proportion);
            }
        }

        /// <summary>
        /// Sets the share of the large vessel not poured out: 1 - count / _proportionality while
        /// the count is below it, and empty otherwise. Float division applies since
        /// _proportionality is a float. Example: 2 of 5 leaves 0.6, and one glass against 1.5
        /// leaves about 0.33.
        /// </summary>
        private void SetBigContainerProportion()
        {
            float proportion = 0.0f;

            if (_numSelectedContainers < _proportionality)
            {
                proportion = 1.0f - (_numSelectedContainers / _proportionality);
            }

            _bigLiquidContainer.LiquidProportion(proportion);
        }

        /// <summary>
        /// Uniform pick among the three types; Range excludes its upper bound, so every index can
        /// be drawn.
        /// </summary>
        private LiquidContainer.VolumeType RandomLiquidContainerType()
        {
            int random = UnityEngine.Random.Range(0, RANDOM_CONTAINER_TYPES.Length);

            return RANDOM_CONTAINER_TYPES[random];
        }

        /// <summary>
        /// Returns an integer from min to max inclusive (hence max + 1) that is not yet in
        /// _usedStatements, redrawing until one is found. Before storing, the list is cleared once
        /// it holds max - 1 entries. Example with 0–5: after four draws, the fifth avoids those
        /// four, then the list is cleared and holds only the fifth.
        /// </summary>
        private int UnrepetitiveRandom(int min, int max)
        {
            int random;

            do
            {
                random = UnityEngine.Random.Range(min, max + 1);
            } while (_usedStatements.Contains(random));

            if (_usedStatements.Count == max - 1)
            {
                _usedStatements.Clear();
            }

            _usedStatements.Add(random);

            return random;
        }

        /// <summary>
        /// Reactivates all answer buttons and empties the small vessel list, so the next
        /// SetFirstContainers adds a new index 0 instead of appending to the old vessels.
        /// </summary>
        public override void ResetStatement()
        {
            Dependencies.MotorController.AllButtonsActivated();
            _smallLiquidContainers.Clear();

            base.ResetStatement();
        }
    }
}
