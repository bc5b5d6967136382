/*
 * Runs a fair mini-game in which the player makes a shaped object, sends it along a conveyor past
 * a row of painters that each add one pattern-and-color layer, and then drags the result into a
 * matching box or into the bin. LoadPack fills the boxes, the object machine and the painters from
 * the PacksInfo entry for CurrentPack. The animators report progress through callbacks registered
 * in Start, which carry the object stop by stop through MoveObject, ObjectStopped and PaintObject
 * until it rests on the stand. The counters objectsCounter, objectStops and objectActualStop, and
 * the objectAtScene and objectAtStand flags, link these steps, and ResetPack clears them. Once
 * every solution box is closed, the score comes from how many objects were created.
 */
using Core.Game.Fair;
using static Definitions.General;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    /// <summary>
    /// Scene controller that holds the per-pack game state and receives every button, drag and
    /// animation callback for this applet.
    /// </summary>
    public class F3Controller : FairApplet
    {
        
        /// <summary>
        /// Made non-interactable while an object is being created or moved and when all boxes are
        /// done. It is enabled again when the boxes arrive or the object lands on the stand. Start
        /// wires it to ResetPack.
        /// </summary>
        [SerializeField] private Button _resetButton;



        /// <summary>
        /// Groups the painters with the one animator that drives the painting machine's cover and
        /// vibration. Painter i paints layer i of the object and uses option set i of
        /// AvaliablePaintingOptions.
        /// </summary>
        [System.Serializable]
        public struct PaintingMachineStruct
        {
            [SerializeField] PainterController[] _painters;
            [SerializeField] AnimatorPaintingMachine _animator;

            public PainterController[] Painters { get { return _painters; } }
            public AnimatorPaintingMachine Animator { get { return _animator; } }
        }

        [Header("Scene references")]
        [SerializeField] PaintingMachineStruct _paintingMachine;
        /// <summary>
        /// Its EnterBoxes and ExitBoxes calls start the box conveyor movement, and the callbacks
        /// given to it in Start end the entry and begin the exit.
        /// </summary>
        [SerializeField] private AnimatorBoxes _boxesAnimator;
        [SerializeField] private AnimatorConveyer _objectConveyerAnimator;
        [SerializeField] private AnimatorConveyer _boxesConveyerAnimator;
        [SerializeField] private ObjectMachineController _objectMachine;
        /// <summary>
        /// Indexed in step with BoxesSolution, so the array must be at least as long as any pack's
        /// solution list.
        /// </summary>
        [SerializeField] private BoxController[] _boxes;
        /// <summary>
        /// The single object that is reused for every creation; ResetObject clears it between uses
        /// instead of making a new one.
        /// </summary>
        [SerializeField] private ObjectController _object;
        [SerializeField] private CounterController _counter;
        [SerializeField] private BinController _bin;
        [SerializeField] private WheelsController _objectConveyerWheelsController;
        [SerializeField] private WheelsController _boxesConveyerWheelsController;
        [SerializeField] private Elements _elements;
        [SerializeField] private Transform _initialObjectPosition;
        [SerializeField] private Transform _standObjectPosition;
        [SerializeField] private EventControllerTutorial _eventControllerTutorial;

        [SerializeField] private AudioSource _createObjectFX;
        [SerializeField] private AudioSource _paintObjectFX;
        [SerializeField] private AudioSource _grabObjectFX;
        [SerializeField] private AudioSource _fillBoxFX;
        [SerializeField] private AudioSource _wrongBoxFX;
        [SerializeField] private AudioSource _binFX;


        /// <summary>
        /// Each pack is addressed by CurrentPack and provides the box solutions, the available
        /// shapes and the painting options.
        /// </summary>
        [Header("Packs starting info")]
        [SerializeField] private PacksInfo _packsInfo;

        
        /// <summary>
        /// Objects created in the current pack. It is shown on the counter, raised by HelpAction as
        /// a penalty, and read by CalculateActivityScore.
        /// </summary>
        private int objectsCounter = 0;
        /// <summary>
        /// Number of painters the object must visit in this pack, equal to the number of painting
        /// options LoadPack finds.
        /// </summary>
        private int objectStops = 0;
        /// <summary>
        /// Index of the painter the object is heading to or being painted at. Once it equals
        /// objectStops, the next move goes to the stand.
        /// </summary>
        private int objectActualStop = 0;
        /// <summary>
        /// Seconds counted by InactivityShake since the last UserActivity call.
        /// </summary>
        private int inactivityTime = 0;
        /// <summary>
        /// True from object creation until the object is binned, boxed or the pack is reset. While
        /// it is true, the idle machine shake is suppressed.
        /// </summary>
        private bool objectAtScene = false;
        /// <summary>
        /// True only while the object rests on the stand; starting a drag clears it, and idle
        /// shakes of the object depend on it.
        /// </summary>
        private bool objectAtStand = false;
        /// <summary>
        /// Starts true so ResetObject shows no change-shape hint until EnterBoxesAnimationEnd sets
        /// it false for pack 1.
        /// </summary>
        private bool changeShapeButtonPressed = true;
        private bool tutorialActive = false;

        /// <summary>
        /// Packs with an index above this value get the painting-machine cover closed; at or below
        /// it, Start calls ChangeHelpsComposition(0).
        /// </summary>
        private int MAX_PACK_COVER_DISABLED = 4;
        /// <summary>
        /// Full size of a painter's color panel, captured from the first painter in Start. Painting
        /// shrinks the height toward zero, and FillPaintingMachine restores this size.
        /// </summary>
        private Vector2 colorPanelSize = Vector2.zero;

        #region Public methods

        /// <summary>
        /// Read-only access to the serialized scene references; all game logic below goes through
        /// these properties.
        /// </summary>
        public PaintingMachineStruct PaintingMachine { get { return _paintingMachine; } }
        public AnimatorBoxes BoxesAnimator { get { return _boxesAnimator; } }
        public AnimatorConveyer ObjectConveyerAnimator { get { return _objectConveyerAnimator; } }
        public AnimatorConveyer BoxesConveyerAnimator { get { return _boxesConveyerAnimator; } }
        public ObjectMachineController ObjectMachine { get { return _objectMachine; } }
        public BoxController[] Boxes { get { return _boxes; } }
        public ObjectController Object { get { return _object; } }
        public CounterController Counter { get { return _counter; } }
        public BinController Bin { get { return _bin; } }
        public WheelsController ObjectConveyerWheelsController { get { return _objectConveyerWheelsController; } }
        public WheelsController BoxesConveyerWheelsController { get { return _boxesConveyerWheelsController; } }
        public Elements Elements { get { return _elements; } }
        public Transform InitialObjectPosition { get { return _initialObjectPosition; } }
        public Transform StandObjectPosition { get { return _standObjectPosition; } }
        public EventControllerTutorial EventControllerTutorial { get { return _eventControllerTutorial; } }
        public AudioSource CreateObjectFX { get { return _createObjectFX; } }
        public AudioSource PaintObjectFX { get { return _paintObjectFX; } }
        public AudioSource GrabObjectFX { get { return _grabObjectFX; } }
        public AudioSource FillBoxFX { get { return _fillBoxFX; } }
        public AudioSource WrongBoxFX { get { return _wrongBoxFX; } }
        public AudioSource BinFX { get { return _binFX; } }
        public PacksInfo PacksInfo { get { return _packsInfo; } }

        #endregion

        #region Program flow methods

        /// <summary>
        /// The pack content is built before the base statement logic runs.
        /// </summary>
        protected override void LoadStatement()
        {
            LoadPack();
            base.LoadStatement();
        }

        /// <summary>
        /// Clears the scene and then fills it from the current pack. The indexing requires enough
        /// boxes, painters and per-box layer slots for the pack's solutions and options, and at
        /// least one available object.
        /// </summary>
        private void LoadPack()
        {
            objectsCounter = 0;
            Counter.SetNumber(objectsCounter);

            // Hiding everything first means boxes, layers and painters the pack does not use stay
            // hidden.
            DeactiveAll();

            // BOXES VISUAL INFORMATION
            for (int i = 0; i < PacksInfo.Packs[CurrentPack].BoxesSolution.Length; i++)
            {
                // Open boxes count as unfinished in CheckCompleted and can accept a correct drop.
                Boxes[i].closed = false;
                Boxes[i].BoxContainer.SetActive(true);

                // The shape, patterns and colors stored on the box are what CheckObject compares
                // against the painted object.
                Boxes[i].shape = PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object;
                // All four shape images get the same sprite and tint.
                Boxes[i].ShapeImage1.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage2.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage3.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage4.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage1.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage2.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage3.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);
                Boxes[i].ShapeImage4.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].BoxesSolution[i].Object);

                // Only the first SolutionLayers.Length layer images are shown; the rest stay
                // hidden from DeactiveAll.
                for (int j = 0; j < PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers.Length; j++)
                {
                    Boxes[i].LayersImages[j].gameObject.SetActive(true);

                    Boxes[i].patterns[j] = PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers[j].LayerPattern;
                    Boxes[i].colors[j] = PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers[j].LayerColor;

                    Boxes[i].LayersImages[j].sprite = Elements.GetPatternImage(PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers[j].LayerPattern);
                    Boxes[i].LayersImages[j].gameObject.transform.rotation = Quaternion.Euler(0, 0, Elements.GetPatternRotation(PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers[j].LayerPattern));
                    // Box layers are tinted with the 255 argument, while painter panels below use
                    // 160.
                    Boxes[i].LayersImages[j].color = Elements.GetPatternColor(PacksInfo.Packs[CurrentPack].BoxesSolution[i].SolutionLayers[j].LayerColor, 255);
                }
            }

            // OBJECT INFORMATION
            ResetObject();

            // OBJECT MACHINE
            ObjectMachine.ShapeImage1.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage2.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage3.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage4.sprite = Elements.GetObjectImage(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage1.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage2.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage3.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);
            ObjectMachine.ShapeImage4.color = Elements.GetObjectImageColor(PacksInfo.Packs[CurrentPack].AvaliableObjects[0]);

            // Runs before this pack's shapes are added to objectOptions.
            ObjectMachine.ResetObjectMachine();
            for (int i = 0; i < PacksInfo.Packs[CurrentPack].AvaliableObjects.Length; i++)
            {
                ObjectMachine.objectOptions.Add(PacksInfo.Packs[CurrentPack].AvaliableObjects[i]);
            }

            // PAINTERS
            objectStops = 0;
            // One stop is added per painting option, so three options give objectStops = 3, and
            // painters 0 to 2 are used.
            for (int i = 0; i < PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions.Length; i++)
            {
                objectStops++;

                // Runs before this pack's pattern and color options are added to the painter.
                PaintingMachine.Painters[i].ResetPainter();

                // PATTERN
                PaintingMachine.Painters[i].PatternImage.gameObject.SetActive(true);
                // The painter first shows pattern 0 and color 0. The full lists go into
                // patternOptions and colorOptions for cycling.
                PaintingMachine.Painters[i].PatternImage.sprite = Elements.GetPatternImage(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerPatterns[0]);
                PaintingMachine.Painters[i].PatternImage.gameObject.transform.rotation = Quaternion.Euler(0, 0, Elements.GetPatternRotation(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerPatterns[0]));
                for (int j = 0; j < PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerPatterns.Length; j++)
                {
                    PaintingMachine.Painters[i].patternOptions.Add(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerPatterns[j]);
                }

                // COLOR
                PaintingMachine.Painters[i].ColorImage.gameObject.SetActive(true);
                PaintingMachine.Painters[i].ColorImage2.gameObject.SetActive(true);
                PaintingMachine.Painters[i].ColorImage.color = Elements.GetPatternColor(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerColors[0], 160);
                PaintingMachine.Painters[i].ColorImage2.color = Elements.GetPatternColor(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerColors[0], 160);
                for (int j = 0; j < PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerColors.Length; j++)
                {
                    PaintingMachine.Painters[i].colorOptions.Add(PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerColors[j]);
                }
            }
        }

        /// <summary>
        /// Blanks all boxes, the machine display and every painter, whether or not the pack uses
        /// them, and disables all controls.
        /// </summary>
        private void DeactiveAll()
        {
            // Controls stay disabled until ResetPack or EnterBoxesAnimationEnd enables them again.
            SetActiveButtons(false);

            // BOXES
            for (int i = 0; i < Boxes.Length; i++)
            {
                Boxes[i].ShapeImage1.sprite = null;
                Boxes[i].ShapeImage2.sprite = null;
                Boxes[i].ShapeImage3.sprite = null;
                Boxes[i].ShapeImage4.sprite = null;
                for (int j = 0; j < Boxes[i].LayersImages.Length; j++)
                {
                    Boxes[i].LayersImages[j].sprite = null;
                    Boxes[i].LayersImages[j].gameObject.SetActive(false);
                }

                Boxes[i].BoxContainer.SetActive(false);
            }


            // OBJECT MACHINE
            ObjectMachine.ShapeImage1.sprite = null;
            ObjectMachine.ShapeImage2.sprite = null;
            ObjectMachine.ShapeImage3.sprite = null;
            ObjectMachine.ShapeImage4.sprite = null;
            ObjectMachine.ShapeImage1.color = Color.black;
            ObjectMachine.ShapeImage2.color = Color.black;
            ObjectMachine.ShapeImage3.color = Color.black;
            ObjectMachine.ShapeImage4.color = Color.black;

            // PAINTERS
            for (int i = 0; i < PaintingMachine.Painters.Length; i++)
            {
                PaintingMachine.Painters[i].PatternImage.sprite = null;
                PaintingMachine.Painters[i].PatternImage.gameObject.SetActive(false);

                PaintingMachine.Painters[i].ColorImage.color = Color.white;
                PaintingMachine.Painters[i].ColorImage2.color = Color.white;
                PaintingMachine.Painters[i].ColorImage.gameObject.SetActive(false);
                PaintingMachine.Painters[i].ColorImage2.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// The create button follows the argument. When enabling, the shape, pattern and color
        /// cycling buttons are turned on only where there is more than one option. For example, a
        /// pack with one shape keeps the shape arrows off. Disabling turns off every cycling button
        /// on every painter.
        /// </summary>
        private void SetActiveButtons(bool active)
        {
            ObjectMachine.CreateObjectButton.interactable = active;
            if (active)
            {
                if (PacksInfo.Packs[CurrentPack].AvaliableObjects.Length > 1)
                {
                    ObjectMachine.PreviousShapeButton.interactable = active;
                    ObjectMachine.NextShapeButton.interactable = active;
                }

                for (int i = 0; i < PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions.Length; i++)
                {
                    if (PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerPatterns.Length > 1)
                    {
                        PaintingMachine.Painters[i].PreviousPatternButton.interactable = active;
                        PaintingMachine.Painters[i].NextPatternButton.interactable = active;
                    }

                    if (PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions[i].LayerColors.Length > 1)
                    {
                        PaintingMachine.Painters[i].PreviousColorButton.interactable = active;
                        PaintingMachine.Painters[i].NextColorButton.interactable = active;
                    }
                }
            }
            else
            {
                // The shape arrows are disabled even when a pack has a single shape, so they never
                // stay on from an earlier pack.
                ObjectMachine.PreviousShapeButton.interactable = active;
                ObjectMachine.NextShapeButton.interactable = active;

                for (int i = 0; i < PaintingMachine.Painters.Length; i++)
                {
                    PaintingMachine.Painters[i].PreviousPatternButton.interactable = active;
                    PaintingMachine.Painters[i].NextPatternButton.interactable = active;
                    PaintingMachine.Painters[i].PreviousColorButton.interactable = active;
                    PaintingMachine.Painters[i].NextColorButton.interactable = active;
                }
            }
        }

        /// <summary>
        /// Puts the object back at the initial point, not draggable, with blank shape images and
        /// fully transparent layers, so PaintObject can fade each layer in from alpha 0.
        /// </summary>
        private void ResetObject()
        {
            ObjectMachine.Animator.SetActiveObjectContainerAnimation(true);

            Object.Position.SetParent(InitialObjectPosition);
            Object.Position.localPosition = Vector3.zero;
            Object.Drag.IsDraggable = false;
            Object.Drag.HasZoomAnimation = false;
            objectAtStand = false;

            Object.ShapeImage1.sprite = null;
            Object.ShapeImage2.sprite = null;
            Object.ShapeImage3.sprite = null;
            Object.ShapeImage4.sprite = null;
            Object.ShapeImage1.color = Color.black;
            Object.ShapeImage2.color = Color.black;
            Object.ShapeImage3.color = Color.black;
            Object.ShapeImage4.color = Color.black;
            for (int i = 0; i < Object.LayersImages.Length; i++)
            {
                Object.LayersImages[i].sprite = null;
                Object.LayersImages[i].color = new Color(1, 1, 1, 0);
            }

            // In pack 1, the change-shape hint comes back after each reset until the player has
            // used the shape buttons.
            if (CurrentPack == 1 && !changeShapeButtonPressed)
            {
                ObjectMachine.Animator.SetActiveTutorialChangeShape(true);
            }          
        }

        #endregion

        #region Press buttons methods

        /// <summary>
        /// Counts a new object, copies the shape currently shown on the machine onto it, and locks
        /// the controls while the animator moves it.
        /// </summary>
        public void CreateObjectButtonOnClick()
        {
            // The hint for the current step is hidden once the player acts on it.
            if (CurrentPack == 0)
            {
                ObjectMachine.Animator.SetActiveTutorialCreateObject(false);
            }
            if (CurrentPack == 1)
            {
                ObjectMachine.Animator.SetActiveTutorialChangeShape(false);
            }

            _resetButton.interactable = false;

            // Every creation counts, including objects later thrown in the bin, so extra attempts
            // lower the score.
            objectsCounter++;
            Counter.SetNumber(objectsCounter);

            // The shadow images share the same sprites as the visible shape images.
            Object.shape = ObjectMachine.GetShape();
            Object.ShapeImage1.sprite = Object.ShapeImageShadow1.sprite = ObjectMachine.ShapeImage1.sprite;
            Object.ShapeImage2.sprite = Object.ShapeImageShadow2.sprite = ObjectMachine.ShapeImage2.sprite;
            Object.ShapeImage3.sprite = Object.ShapeImageShadow3.sprite = ObjectMachine.ShapeImage3.sprite;
            Object.ShapeImage4.sprite = Object.ShapeImageShadow4.sprite = ObjectMachine.ShapeImage4.sprite;
            Object.ShapeImage1.color = ObjectMachine.ShapeImage1.color;
            Object.ShapeImage2.color = ObjectMachine.ShapeImage2.color;
            Object.ShapeImage3.color = ObjectMachine.ShapeImage3.color;
            Object.ShapeImage4.color = ObjectMachine.ShapeImage4.color;

            // Locking the cycling buttons keeps the machine and painters from changing while the
            // object is in flight.
            SetActiveButtons(false);

            CreateObjectFX.Play();

            ObjectMachine.Animator.CreateObject();
            // Marks the object as present so InactivityShake stops shaking the machine.
            objectAtScene = true;
        }


        #endregion

        #region AnimationEvents methods

        /// <summary>
        /// Runs from the animator callback ObjectInitialMoveAnimationEnd. It sends the object
        /// either to the next painter stop or, after the last layer, to the stand.
        /// </summary>
        private void MoveObject()
        {
            float timeOfMoving = 1;
            ObjectMachine.Animator.SetActiveObjectContainerAnimation(false);
            if (objectActualStop < objectStops)
            {
                StartCoroutine(MoveObjectToPoint(PaintingMachine.Painters[objectActualStop].StopPosition.position, timeOfMoving));
            }
            else
            {
                PaintingMachine.Animator.DeactivateVibration();
                // Each painter leg takes one second, and the leg to the stand takes what is left
                // of four seconds. With 3 stops this is 4 - 1*3 = 1 second, and with 2 stops it is
                // 2 seconds. At four or more stops the time is zero or less, so the move loop does
                // not run.
                timeOfMoving = 4 - (timeOfMoving * objectActualStop);
                StartCoroutine(MoveObjectToPoint(StandObjectPosition.position, timeOfMoving));
            }
        }

        /// <summary>
        /// Moves only along x toward the target, keeping the current y and z. Progress is the
        /// fraction elapsedTime / time, measured from the position at the start. The conveyor
        /// wheels and animation run only during the move.
        /// </summary>
        private IEnumerator MoveObjectToPoint(Vector3 endPoint, float time)
        {
            float elapsedTime = 0;
            Vector3 startingPos = Object.Position.position;

            ObjectConveyerWheelsController.SetActiveWheelsMovement(true);
            ObjectConveyerAnimator.Play();
            while (elapsedTime < time)
            {
                Object.Position.position = Vector3.Lerp(startingPos, new Vector3(endPoint.x, Object.Position.position.y, Object.Position.position.z), (elapsedTime / time));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            ObjectConveyerWheelsController.SetActiveWheelsMovement(false);
            ObjectConveyerAnimator.Pause();

            // Hands control back to the object-machine animator once the move ends.
            ObjectMachine.Animator.EndObjectMove();
        }

        /// <summary>
        /// Runs from ObjectFinalMoveAnimationEnd. While stops remain, it starts the current
        /// painter's animation; otherwise the object goes to the stand.
        /// </summary>
        private void ObjectStopped()
        {
            if (objectActualStop >= 0 && objectActualStop < objectStops)
            {
                PaintObjectFX.Play();
                PaintingMachine.Painters[objectActualStop].Animator.StartPainting();
            }
            else
            {
                ObjectToStand();

                if (CurrentPack == 0)
                {
                    // In the first pack, a hand hint invites the player to grab the finished
                    // object.
                    ObjectMachine.Animator.SetActiveTutorialGrabHand(true);
                }
            }
        }

        /// <summary>
        /// Parks the object on the stand, ready to drag. A failed or empty drop also calls this to
        /// snap the object back.
        /// </summary>
        private void ObjectToStand()
        {
            Object.Position.SetParent(StandObjectPosition);
            Object.Position.localPosition = Vector3.zero;
            Object.Drag.IsDraggable = true;
            Object.Drag.HasZoomAnimation = true;
            objectAtStand = true;
            _resetButton.interactable = true;

            // Landing on the stand restarts the idle countdown.
            UserActivity();
        }

        /// <summary>
        /// Started when a painter's intro animation ends. It tints the smoke with the painter
        /// color, fading from 0.5 alpha to 0, and records the painter's pattern and color into
        /// layer objectActualStop. Over one second the layer fades in while the panel drains.
        /// </summary>
        private IEnumerator PaintObject()
        {
            float time = 1;
            float elapsedTime = 0;
            float startingAlpha = 0;
            float finalAlpha = 1;
            float a = 0;

            ParticleSystem.ColorOverLifetimeModule ps = PaintingMachine.Painters[objectActualStop].PainterSmoke.colorOverLifetime;
            ps.enabled = true;
            Gradient gradient = new Gradient();
            gradient.SetKeys(
                new GradientColorKey[] { new GradientColorKey(PaintingMachine.Painters[objectActualStop].ColorImage.color, 0.0f), new GradientColorKey(PaintingMachine.Painters[objectActualStop].ColorImage.color, 1.0f) },
                new GradientAlphaKey[] { new GradientAlphaKey(0.5f, 0.0f), new GradientAlphaKey(0, 1.0f) }
            );
            ps.color = gradient;

            PaintingMachine.Painters[objectActualStop].PainterSmoke.Play();


            // These values, not the images, are what CheckObject later compares.
            Object.patterns[objectActualStop] = PaintingMachine.Painters[objectActualStop].GetPattern();
            Object.colors[objectActualStop] = PaintingMachine.Painters[objectActualStop].GetColor();
            Object.LayersImages[objectActualStop].sprite = PaintingMachine.Painters[objectActualStop].PatternImage.sprite;
            Object.LayersImages[objectActualStop].gameObject.transform.rotation = PaintingMachine.Painters[objectActualStop].PatternImage.gameObject.transform.rotation;

            while (elapsedTime < time)
            {
                a = Mathf.Lerp(startingAlpha, finalAlpha, (elapsedTime / time));
                Object.LayersImages[objectActualStop].color = new Color(PaintingMachine.Painters[objectActualStop].ColorImage.color.r, PaintingMachine.Painters[objectActualStop].ColorImage.color.g, PaintingMachine.Painters[objectActualStop].ColorImage.color.b, a);
                // The panel height drops as the layer becomes visible. At a = 0.25 the height is
                // 75% of colorPanelSize.y.
                PaintingMachine.Painters[objectActualStop].ColorImage.rectTransform.sizeDelta = new Vector2(colorPanelSize.x, colorPanelSize.y - ((colorPanelSize.y * a)));
                elapsedTime += Time.deltaTime;
                yield return new WaitForEndOfFrame();
            }
            // The panel height is set to exactly zero after the loop.
            PaintingMachine.Painters[objectActualStop].ColorImage.rectTransform.sizeDelta = new Vector2(colorPanelSize.x, colorPanelSize.y - (colorPanelSize.y * 1));

            PaintingMachine.Painters[objectActualStop].Animator.EndPainting();
            PaintingMachine.Painters[objectActualStop].PainterSmoke.Stop();

            // The stop is advanced before the next move starts, so MoveObject targets the next
            // painter or, after the last one, the stand.
            objectActualStop++;
            ObjectMachine.Animator.ObjectInitialMoveAnimationStart();
        }

        /// <summary>
        /// Restores every painter's color panel to the full size drained by PaintObject. It runs
        /// whenever the object leaves the scene.
        /// </summary>
        private void FillPaintingMachine()
        {
            for (int i = 0; i < PaintingMachine.Painters.Length; i++)
            {
                PaintingMachine.Painters[i].ColorImage.rectTransform.sizeDelta = new Vector2(colorPanelSize.x, colorPanelSize.y);
            }
        }

        /// <summary>
        /// Matches when the shape and the first N layers agree, where N is the number of painting
        /// options. With 2 painters, only layers 0 and 1 are compared, and any later box layers are
        /// ignored.
        /// </summary>
        private bool CheckObject(BoxController box)
        {
            bool equals = true;
            if (Object.shape != box.shape)
            {
                equals = false;
            }
            for (int i = 0; i < PacksInfo.Packs[CurrentPack].AvaliablePaintingOptions.Length; i++)
            {
                if (Object.patterns[i] != box.patterns[i] || Object.colors[i] != box.colors[i])
                {
                    equals = false;
                }
            }

            return equals;
        }

        /// <summary>
        /// The pack is complete only when every box used by the solution is closed; boxes beyond
        /// the solution count are not checked.
        /// </summary>
        private bool CheckCompleted()
        {
            bool completed = true;
            for (int i = 0; i < PacksInfo.Packs[CurrentPack].BoxesSolution.Length; i++)
            {
                if (!Boxes[i].closed)
                {
                    completed = false;
                }
            }

            return completed;
        }

        /// <summary>
        /// Public so scene input can reset the idle timer; the code here also calls it after drops
        /// and landings.
        /// </summary>
        public void UserActivity()
        {
            inactivityTime = 0;
        }

        /// <summary>
        /// Only acts in pack 1, where it records that the shape was changed so ResetObject stops
        /// showing the hint.
        /// </summary>
        public void StopChangeShapeTutorial()
        {
            if (CurrentPack == 1)
            {
                changeShapeButtonPressed = true;
                ObjectMachine.Animator.SetActiveTutorialChangeShape(false);
            }
        }

        /// <summary>
        /// Ticks once per second. When the count passes 5, which is the sixth tick without
        /// activity, it shakes the machine if no object exists and shakes the object if it sits on
        /// the stand. It then resets the count. It loops until StopAllCoroutines in ResetPack stops
        /// it.
        /// </summary>
        private IEnumerator InactivityShake()
        {
            UserActivity();
            while (true)
            {
                if (inactivityTime > 5)
                {
                    if (!objectAtScene)
                    {
                        ObjectMachine.Animator.ObjectMachineShake();
                    }
                    if (objectAtStand)
                    {
                        ObjectMachine.Animator.ObjectShake();
                    }

                    UserActivity();
                }

                inactivityTime++;
                yield return new WaitForSeconds(1);
            }


        }

        /// <summary>
        /// Restarts the current pack from scratch. StopAllCoroutines halts any move, paint or idle
        /// coroutine first, so none keeps writing to the object while state is cleared.
        /// </summary>
        private void ResetPack()
        {
            StopAllCoroutines();
            NextStatement();

            ObjectMachine.Animator.EndObjectMove();

            if (CurrentPack == 0)
            {
                ObjectMachine.Animator.SetActiveTutorialGrabHand(false);
            }

            // Packs past the cover threshold close the cover again, since HelpAction opens it.
            if (CurrentPack > MAX_PACK_COVER_DISABLED)
            {
                PaintingMachine.Animator.CloseCover();
            }


            // The object animation is reset only if an object was created.
            if (objectAtScene)
            {
                ObjectMachine.Animator.ResetAnimation();
            }

            // All run state goes back to its starting values before LoadPack rebuilds the scene.
            objectsCounter = 0;
            objectStops = 0;
            objectActualStop = 0;
            inactivityTime = 0;
            objectAtScene = false;
            objectAtStand = false;

            ObjectMachine.Animator.ObjectGoneScene();
            FillPaintingMachine();
            LoadPack();
            // LoadPack leaves the controls disabled through DeactiveAll, so they are re-enabled
            // here.
            SetActiveButtons(true);

            // A fresh idle timer replaces the one stopped above.
            StartCoroutine(InactivityShake());
        }


        /// <summary>
        /// Callback passed to the object-machine animator in Start; its end starts the next
        /// conveyor leg.
        /// </summary>
        private void ObjectInitialMoveAnimationEnd()
        {
            MoveObject();
        }

        /// <summary>
        /// Callback passed to the object-machine animator in Start for when the object arrives at a
        /// stop.
        /// </summary>
        private void ObjectFinalMoveAnimationEnd()
        {
            ObjectStopped();
        }

        /// <summary>
        /// Callback shared by all painters; painting always applies to the painter at
        /// objectActualStop.
        /// </summary>
        private void PainterInitialAnimationEnd()
        {
            StartCoroutine(PaintObject());
        }


        /// <summary>
        /// Sets draggability to the previous value of tutorialActive, then flips the flag. The
        /// first call makes the object not draggable and the second makes it draggable again.
        /// </summary>
        private void ChangeTutorialState()
        {
            Object.Drag.IsDraggable = tutorialActive;
            tutorialActive = !tutorialActive;
        }


        /// <summary>
        /// When the boxes finish arriving, this stops their conveyor and enables play. It also
        /// shows the first hint for packs 0 and 1.
        /// </summary>
        private void EnterBoxesAnimationEnd()
        {
            for (int i = 0; i < Boxes.Length; i++)
            {
                Boxes[i].Animator.StopBox();
            }
            BoxesConveyerWheelsController.SetActiveWheelsMovement(false);
            BoxesConveyerAnimator.Pause();
            if (CurrentPack > MAX_PACK_COVER_DISABLED)
            {
                PaintingMachine.Animator.CloseCover();
            }

            SetActiveButtons(true);
            _resetButton.interactable = true;

            if (CurrentPack == 0)
            {
                ObjectMachine.Animator.SetActiveTutorialCreateObject(true);
            }
            if (CurrentPack == 1)
            {
                ObjectMachine.Animator.SetActiveTutorialChangeShape(true);
                // Arms the pack 1 hint so ResetObject shows it again after each object until
                // StopChangeShapeTutorial runs.
                changeShapeButtonPressed = false;
            }
        }

        /// <summary>
        /// Starts the box animations and conveyor as the boxes leave after completion.
        /// </summary>
        private void ExitBoxesAnimationStart()
        {
            for (int i = 0; i < Boxes.Length; i++)
            {
                Boxes[i].Animator.StartBox();
            }
            BoxesConveyerAnimator.Play();
        }

        #endregion

        #region Object draggable methods

        private void OnDragObject(GameObject objectContainer)
        {
            // Picking the object off the stand stops the idle shake from targeting it.
            objectAtStand = false;
        }

        private void OnPointerDownObject(GameObject objectContainer)
        {
            GrabObjectFX.Play();

            if (CurrentPack == 0)
            {
                ObjectMachine.Animator.SetActiveTutorialGrabHand(false);
            }
        }

        /// <summary>
        /// Acts only on a draggable object. The bin is checked first, then the first box flagged
        /// with objectOver; with no target, the object returns to the stand. Each objectOver flag
        /// found is cleared so a later drop is not misread.
        /// </summary>
        private void OnReleaseObject(GameObject objectContainer)
        {
            if (Object.Drag.IsDraggable)
            {
                // Binning discards the object. The attempt still counts in objectsCounter, and the
                // machine and painters are reset for a new object.
                if (Bin.objectOver)
                {
                    BinFX.Play();
                    Bin.objectOver = false;
                    ObjectMachine.Animator.ResetAnimation();
                    ResetObject();
                    Bin.Animator.RemoveObject();
                    SetActiveButtons(true);
                    ObjectMachine.Animator.ObjectGoneScene();
                    FillPaintingMachine();
                    objectActualStop = 0;
                    UserActivity();
                    objectAtScene = false;
                }
                else
                {
                    for (int i = 0; i < Boxes.Length; i++)
                    {
                        if (Boxes[i].objectOver)
                        {
                            Boxes[i].objectOver = false;
                            // Dropping on a closed box leaves it closed and just returns the
                            // object to the stand.
                            if (!Boxes[i].closed)
                            {
                                if (CheckObject(Boxes[i]))
                                {
                                    FillBoxFX.Play();
                                    Boxes[i].closed = true;
                                    Boxes[i].Animator.CloseBox();
                                    // On the last box, the boxes leave, the score is reported and
                                    // the UI is locked.
                                    if (CheckCompleted())
                                    {
                                        _resetButton.interactable = false;
                                        ObjectMachine.Animator.ResetAnimation();
                                        ResetObject();

                                        BoxesConveyerWheelsController.SetWheelsClockwiseRotation();
                                        BoxesConveyerWheelsController.SetActiveWheelsMovement(true);
                                        BoxesAnimator.ExitBoxes();
                                       

                                        // The score is computed here from the current
                                        // objectsCounter.
                                        ManageFairActivityResult(CalculateActivityScore());
                                        LockUI();
                                    }
                                    else
                                    {
                                        // Other boxes remain, so the object is cleared and the
                                        // controls return for the next object.
                                        ObjectMachine.Animator.ResetAnimation();
                                        ResetObject();
                                        SetActiveButtons(true);
                                        ObjectMachine.Animator.ObjectGoneScene();
                                        FillPaintingMachine();
                                        objectActualStop = 0;
                                        UserActivity();
                                        objectAtScene = false;
                                    }
                                }
                                else
                                {
                                    // A wrong match shakes the box and returns the object to the
                                    // stand for another try.
                                    WrongBoxFX.Play();
                                    Boxes[i].Animator.ShakeBox();
                                    ObjectToStand();
                                }
                            }
                            else
                            {
                                ObjectToStand();
                            }
                            // Only the first flagged box is handled.
                            return;
                        }
                    }

                    ObjectToStand();
                }

            }
        }

        /// <summary>
        /// Scores by objects created compared with the number of boxes. With 3 boxes, 1 to 3
        /// objects is Perfect, 4 to 6 is Medium, and 7 or more is Lowest.
        /// </summary>
        private ActivityScore CalculateActivityScore()
        {
            ActivityScore score;
            if (objectsCounter <= PacksInfo.Packs[CurrentPack].BoxesSolution.Length)
            {
                score = ActivityScore.Perfect;
            }
            else if (objectsCounter <= PacksInfo.Packs[CurrentPack].BoxesSolution.Length * 2)
            {
                score = ActivityScore.Medium;
            }
            else
            {
                score = ActivityScore.Lowest;
            }
            return score;
        }

        #endregion

        /// <summary>
        /// Wires all callbacks before LoadStatement builds the pack, then starts the box entry and
        /// the idle timer. The painters array must not be empty, because colorPanelSize is read
        /// from painter 0.
        /// </summary>
        void Start()
        {
            OnInit();

            if (CurrentPack <= MAX_PACK_COVER_DISABLED)
            {
                ChangeHelpsComposition(0);
            }

            _resetButton.onClick.AddListener(ResetPack);

            Object.Drag.OnPointerUpEvent += OnReleaseObject;
            Object.Drag.OnDragStartEvent += OnDragObject;
            Object.Drag.OnPointerDownEvent += OnPointerDownObject;

            // These delegates drive the whole creation, move and paint chain above.
            ObjectMachine.Animator.Init(ObjectInitialMoveAnimationEnd, ObjectFinalMoveAnimationEnd);
            EventControllerTutorial.Init(ChangeTutorialState);
            BoxesAnimator.Init(EnterBoxesAnimationEnd, ExitBoxesAnimationStart);

            for (int i = 0; i < PaintingMachine.Painters.Length; i++)
            {
                PaintingMachine.Painters[i].Animator.Init(PainterInitialAnimationEnd);
            }

            // Captured before any painting, so FillPaintingMachine and PaintObject use the full
            // panel size.
            colorPanelSize = PaintingMachine.Painters[0].ColorImage.rectTransform.sizeDelta;

            // The reset button stays off until the boxes have arrived.
            _resetButton.interactable = false;
            LoadStatement();
            ObjectConveyerAnimator.Pause();
            // Its end callback, EnterBoxesAnimationEnd, enables play.
            BoxesAnimator.EnterBoxes();
            BoxesConveyerAnimator.Reverse();

            ObjectConveyerWheelsController.SetWheelsClockwiseRotation();

            BoxesConveyerWheelsController.SetWheelsCounterClockwiseRotation();
            BoxesConveyerWheelsController.SetActiveWheelsMovement(true);

            StartCoroutine(InactivityShake());
        }

        /// <summary>
        /// Removes the reset listener added in Start.
        /// </summary>
        private void OnDestroy()
        {
            _resetButton.onClick.RemoveListener(ResetPack);
        }

        /// <summary>
        /// Using help adds one full set of boxes to the counter as a penalty. With 3 boxes and 2
        /// objects made, the counter becomes 5, which at best scores Medium. Help also opens the
        /// painting-machine cover.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            base.HelpAction(calledByHelper);

            objectsCounter += PacksInfo.Packs[CurrentPack].BoxesSolution.Length;
            Counter.SetNumber(objectsCounter);
            PaintingMachine.Animator.OpenCover();
        }
    }
}
