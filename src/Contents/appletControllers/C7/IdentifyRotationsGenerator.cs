/*
 * Runs a geoboard exercise in which the player must find rotated copies of a base polygon.
 * LoadStatement turns the statement's grid indices into world positions and draws the yellow base
 * shape. It then adds two copies, each turned at once about a different pivot picked at random
 * from ParentAndRotation, and lets the pack's own statement generator add its shapes. IsInputOk
 * and HelpAction both start with CheckSelectedShapes, then run coroutines that light the pivot
 * pin, animate dashed lines toward it and play an animated rotation of a shadow copy. Those
 * coroutines move forward through the shared _nextStep flag, which each stage clears and a later
 * wait or rotation-end callback sets again.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using static Definitions.General;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Concrete C7PackGenerator for rotation packs; the RotationPack passed to the constructor
    /// decides which statement generator supplies pack data and extra shapes.
    /// </summary>
    public class IdentifyRotationsGenerator : C7PackGenerator
    {
        /// <summary>
        /// Only Pack01, Pack02 and Pack03 are registered, so LoadStatement and Generate look up the
        /// other enum values in vain.
        /// </summary>
        private readonly Dictionary<RotationPack, IdentifyRotationsStatementGenerator> _packsGenerators;

        /// <summary>
        /// Sizes the random-index, rotator, line and pin arrays, and also sets how many nearest
        /// base vertices GenerateAndAnimateLines joins to the pin, so changing it changes both.
        /// </summary>
        private const int NUMBER_OF_ROTATED_SHAPES = 2;
        
        private readonly RotationPack _packType;

        private RotatorsFactory _instantRotatorsFactory;// Evitar flickering al instanciar
        private RotatorsFactory _animatedRotatorsFactory;// Animar el movimiento, para indicar la ayuda
        /// <summary>
        /// Slot k of both rotator arrays belongs to the copy built from _randomNumbers[k].
        /// </summary>
        private IShapeRotators[] _instantRotators;
        private IShapeRotators[] _animatedRotators;

        /// <summary>
        /// Filled in the same order as _randomNumbers, so index k here, in _randomNumbers and in
        /// the rotator arrays all describe the same copy; HelpAction relies on this when it passes
        /// a list index to HelpCoroutine.
        /// </summary>
        private readonly List<GPShape> _correctShapes;
        /// <summary>
        /// One list of dashed lines per rotation slot, built by GenerateAndAnimateLines and emptied
        /// by DestroyInstantiatedLines.
        /// </summary>
        private List<DashedLineController>[] _linesArray;
        private GPPoint[] _lastPins;
        /// <summary>
        /// A single color shared by all pins: each HighlightPin overwrites it, and ResetPinsColor
        /// gives every stored pin the most recent value.
        /// </summary>
        private Color _lastPinInitialColor;
        /// <summary>
        /// Two distinct indices into the current statement's ParentAndRotation array, chosen in
        /// InstantiateRotatedShapes and reused by the help and submit animations.
        /// </summary>
        private int[] _randomNumbers;
        /// <summary>
        /// Replaced on every GenerateShapeAndRotate call; LastHelpStep destroys only the most
        /// recent one.
        /// </summary>
        private GPShape _helpShape;
        
        public enum RotationPack
        {
            Pack01,
            Pack02,
            Pack03,
            Pack05,
            Pack06,
            Pack07,
            Pack08,
        }

        /// <summary>
        /// Builds the pack table and remembers which pack to use; no shapes are made until
        /// LoadStatement runs.
        /// </summary>
        public IdentifyRotationsGenerator(RotationPack rotationPack)
        {
            _packsGenerators = new Dictionary<RotationPack, IdentifyRotationsStatementGenerator>()
            {
                {RotationPack.Pack01, new IdentifyRotationsPack01()},
                {RotationPack.Pack02, new IdentifyRotationsPack02()},
                {RotationPack.Pack03, new IdentifyRotationsPack03()},
            };
            _correctShapes = new List<GPShape>();
            _packType = rotationPack;
        }
        
        /// <summary>
        /// Order matters: both rotator factories must exist before InstantiateRotatedShapes uses
        /// the instant one, and the base and rotated shapes are made before the pack generator adds
        /// its own.
        /// </summary>
        public override void LoadStatement(C7Statement c7Statement)
        {
            _currentStatement = c7Statement;
            Vector2[] gridFigurePoints = new Vector2[_currentStatement.MainFigurePoints.Length]; 
            for (int i = 0; i < gridFigurePoints.Length; i++)
            {
                Vector2 gridIndexes = _currentStatement.MainFigurePoints[i];
                // Grid index (x, y) maps to the flat slot x * PointBounds.x + y; if PointBounds.x
                // were 12, point (3, 5) would read PointPositions[41].
                gridFigurePoints[i] = _geoplaController.Grid.PointPositions[(int) (gridIndexes.x * _geoplaController.Grid.PointBounds.x) + (int) gridIndexes.y];
            }
            
            _animatedRotatorsFactory = new AnimatedRotatorsFactory();
            _instantRotatorsFactory = new InstantRotatorsFactory();
            
            InstantiateBaseShape(gridFigurePoints);
            InstantiateRotatedShapes(gridFigurePoints, c7Statement);
            // The pack generator gets the already converted world positions, not the grid indices.
            _packsGenerators[_packType].LoadStatement(this, _geoplaController, _currentStatement, gridFigurePoints);
        }

        /// <summary>
        /// The pin tool is locked, so the player works only by selecting shapes.
        /// </summary>
        public override void SetPackValues()
        {
            _pinTool.Lock();
            _geoplaController.MaxSelectableShapes = -1;
        }
        
        public override C7Pack Generate()
        {
            // Pack content comes entirely from the registered statement generator for _packType.
            return _packsGenerators[_packType].GeneratePack();
        }

        /// <summary>
        /// Clears wrong selections first, then animates the first correct copy still unselected, or
        /// a random one if all are selected.
        /// </summary>
        public override void HelpAction()
        {
            // Only the side effect is wanted here: any selected shape that is not a correct copy
            // is deselected before help runs.
            CheckSelectedShapes(out _);
            // Se ayuda con el primero correcto que no haya sido seleccionado aun
            for (int i = 0; i < _correctShapes.Count; i++)
            {
                if (!_correctShapes[i].IsSelected)
                {
                    _activity.StartCoroutine(HelpCoroutine(i));
                    return;
                }
            }
            
            // Si todos fueron seleccionados, se ayuda con uno de forma aleatoria
            int randomIndex = Random.Range(0, _correctShapes.Count);
            _activity.StartCoroutine(HelpCoroutine(randomIndex));
        }
        
        /// <summary>
        /// Removes help lines and pin colors and forgets the correct copies; shapes already drawn
        /// are not destroyed here.
        /// </summary>
        public override void ResetStatement()
        {
            DestroyInstantiatedLines();
            ResetPinsColor();
            _correctShapes.Clear();
        }
        
        /// <summary>
        /// Right only when the selection is non-empty, contains no wrong shape and matches the
        /// number of copies. For example, with two copies and one correct one selected, the count
        /// check gives false. On the last step the full animation plays even for a wrong answer.
        /// </summary>
        public override bool IsInputOk()
        {
            bool correctInput = CheckSelectedShapes(out var selectedShapesArray);
            // Catches a partial selection, which CheckSelectedShapes alone would accept.
            if (selectedShapesArray.Length != _correctShapes.Count)
            {
                correctInput = false;
            }

            if (correctInput || _activity.CurrentStep == _activity.MaxSteps)
            {
                // SubmitCoroutine ends by calling ManualSubmit itself after its animations.
                _activity.StartCoroutine(SubmitCoroutine());
            }
            
            // An empty selection returns false even though CheckSelectedShapes reports true for
            // it.
            return selectedShapesArray.Length != 0 && correctInput;
        }

        public override void OnDestroy()
        {
        }
        
        /// <summary>
        /// The base is drawn yellow and its vertices ignore raycasts, so the player cannot drag its
        /// corners.
        /// </summary>
        private void InstantiateBaseShape(Vector2[] figurePoints)
        {
            GPShape originalShape = _geoplaController.ShapeGenerator.Generate(figurePoints, GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.yellow), GPShape.PolygonTypes.none,
                true, false, false, false);
            originalShape.DisableAllVerticesRayCast();
            _baseShape = originalShape;
        }
        
        /// <summary>
        /// Requires ParentAndRotation to hold at least two entries, or the loop that picks a
        /// distinct second index never ends.
        /// </summary>
        private void InstantiateRotatedShapes(Vector2[] figurePoints, C7Statement c7Statement)
        {
            _randomNumbers = new int[NUMBER_OF_ROTATED_SHAPES];
            _instantRotators = new IShapeRotators[NUMBER_OF_ROTATED_SHAPES];
            _animatedRotators = new IShapeRotators[NUMBER_OF_ROTATED_SHAPES];
            
            // Se instancian dos rotaciones con rotacion distinta a la base.
            _randomNumbers[0] = Random.Range(0, c7Statement.ParentAndRotation.Length);
            
            // El segundo random se hace distinto al primero y no repetible
            int i = 1;
            // Draws again until the second index differs from the first; i stays 1, so only slot 1
            // is redrawn.
            do
            {
                _randomNumbers[i] = Random.Range(0, c7Statement.ParentAndRotation.Length);
                
            } while (_randomNumbers[0] == _randomNumbers[i]);

            // Each copy starts on the base points and is turned at once about its pivot by its
            // angle, so it appears already rotated with no visible motion.
            for (int copyIndex = 0; copyIndex < _randomNumbers.Length; copyIndex++)
            {
                KeyValuePair<Vector2, float> pair = c7Statement.ParentAndRotation[_randomNumbers[copyIndex]];
                GPShape rotatedShape = _geoplaController.ShapeGenerator.Generate(
                    figurePoints, 
                    GPVector2.Type.rubber,
                    _geoplaController.GetColor(GPColorsTool.BucketColors.none), GPShape.PolygonTypes.none,
                    true, false, false, 
                    true);
                rotatedShape.UpdateCollider();
                rotatedShape.DisableAllVerticesRayCast();
                // Adding the copy here is what makes it count as a correct answer in
                // CheckSelectedShapes.
                _correctShapes.Add(rotatedShape);
                
                _instantRotators[copyIndex] = _instantRotatorsFactory.Generate(rotatedShape);
                _instantRotators[copyIndex].Rotate(_geoplaController, _rotationObject, pair.Key, pair.Value, null);
            }
        }

        /// <summary>
        /// Clears _nextStep so the caller's next WaitUntil blocks until the flag is set true again.
        /// It also saves the pin's color before painting it yellow.
        /// </summary>
        private void HighlightPin(Vector2 pinPosition, int i)
        {
            _nextStep = false;
            // Same x * PointBounds.x + y flattening as LoadStatement, but reading GridGPPoints
            // instead of positions.
            _lastPins[i] = _geoplaController.Grid.GridGPPoints[(int) (pinPosition.x * _geoplaController.Grid.PointBounds.x) +
                                                              (int) pinPosition.y];
            _lastPinInitialColor = _lastPins[i].PointColor;
            _lastPins[i].PointColor = Color.yellow;
            _activity.StartCoroutine(HighlightObject(_lastPins[i].gameObject));
        }

        /// <summary>
        /// Picks the NUMBER_OF_ROTATED_SHAPES base vertices nearest the pin, one per pass. For
        /// distances 2, 5, 3 and 6, it takes vertex 0 and then vertex 2. A dashed line is placed at
        /// each vertex and aimed at the pin, and _nextStep is set once every line finishes.
        /// </summary>
        private IEnumerator GenerateAndAnimateLines(int index)
        {
            // Busco los puntos mas cercanos en base al pin
            List<int> verticesIndex =  new List<int>();
            while(verticesIndex.Count < NUMBER_OF_ROTATED_SHAPES) 
            {
                float minDistance = Mathf.Infinity;
                int minIndex = -1;
                for (int j = 0; j < _baseShape.VertexPositions.Length; j++)
                {
                    float auxMinDistance = Vector2.Distance(_lastPins[index].transform.position,
                        _baseShape.VertexPositions[j]);
                    // The Contains check stops a vertex picked in an earlier pass from being
                    // picked again.
                    if (auxMinDistance < minDistance && !verticesIndex.Contains(j))
                    {
                        minDistance = auxMinDistance;
                        minIndex = j;
                    }
                }
                verticesIndex.Add(minIndex);
            }
            
            _nextStep = false;
            _linesArray[index] = new List<DashedLineController>();
            for (int i = 0; i < verticesIndex.Count; i++)
            {
                Vector3 vector = _baseShape.VertexPositions[verticesIndex[i]];
                
                // Instancia de las lineas.
                GameObject lineObject =
                    Object.Instantiate(_dashedLine.gameObject, _rotationObject.parent);
                
                // Moves the line to the front of its parent's child list, which draws it before,
                // and so beneath, its siblings in UI rendering.
                lineObject.transform.SetAsFirstSibling();
                // Keeps the prefab's own z so only the x and y position changes.
                lineObject.transform.position = new Vector3(vector.x, vector.y, lineObject.transform.position.z);
                DashedLineController dashedLineController = lineObject.GetComponent<DashedLineController>();
                
                // Roto las lineas en su eje Z, en base al angulo entre el pin y la forma
                Vector2 diff = _lastPins[index].transform.position - vector;
                // Atan2 of the vertex-to-pin offset gives the line's heading; an offset of (0, 3)
                // gives 90 degrees, pointing straight up.
                float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
                lineObject.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                
                _linesArray[index].Add(dashedLineController);
                dashedLineController.StartAnimation(_lastPins[index].transform);
            }
            // Sets _nextStep only after every line reports FinishedAnimation, which releases the
            // caller's wait.
            yield return new WaitUntil(() =>
            {
                bool allLinesAnimationFinished = true;
                for (int i = 0; i < _linesArray[index].Count; i++)
                {
                    if (!_linesArray[index][i].FinishedAnimation)
                    {
                        allLinesAnimationFinished = false;
                        break;
                    }
                }
                return allLinesAnimationFinished;
            });
            _nextStep = true;
        }
        
        /// <summary>
        /// For each of the two copies in turn: light its pin, draw its lines, then animate a shadow
        /// copy rotating into place. Each stage waits on _nextStep. The UI stays locked until both
        /// finish and the answer is submitted.
        /// </summary>
        private IEnumerator SubmitCoroutine()
        {
            _activity.LockUI();
            
            // New arrays are made on each submit, so the lists and pins of an earlier run are no
            // longer reachable by the cleanup methods.
            _linesArray = new List<DashedLineController>[NUMBER_OF_ROTATED_SHAPES];
            _lastPins = new GPPoint[NUMBER_OF_ROTATED_SHAPES];
            for (int i = 0; i < _randomNumbers.Length; i++)
            {
                HighlightPin(_currentStatement.ParentAndRotation[_randomNumbers[i]].Key, i);
                yield return new WaitUntil(() => _nextStep);
                _activity.StartCoroutine(GenerateAndAnimateLines(i));
                yield return new WaitUntil(() => _nextStep);
                GenerateShapeAndRotate(i, _linesArray[i]);
                // Subscribed after Rotate has started; GenerateShapeAndRotate has just cleared
                // _nextStep, so the wait that follows ends only when this event fires.
                _animatedRotators[i].OnRotationAnimationEnd += SetNextStep;
                yield return new WaitUntil(() => _nextStep);
                // Cleared again so the next slot's highlight stage starts from false.
                _nextStep = false;
            }

            _activity.UnLockUI();
            _activity.ManualSubmit();
        }

        private void SetNextStep()
        {
            _nextStep = true;
        }

        /// <summary>
        /// One pass of the submit sequence for a single copy, ending in LastHelpStep, which removes
        /// the shadow shape, lines and pin color before the UI is unlocked.
        /// </summary>
        private IEnumerator HelpCoroutine(int index)
        {
            // Para que no se pueda moviliza la cámara
            _activity.LockUI();
            
            // Only slot index is filled; the other slots stay null, and DestroyInstantiatedLines
            // and ResetPinsColor skip null slots.
            _linesArray = new List<DashedLineController>[NUMBER_OF_ROTATED_SHAPES];
            _lastPins = new GPPoint[NUMBER_OF_ROTATED_SHAPES];
            HighlightPin(_currentStatement.ParentAndRotation[_randomNumbers[index]].Key, index);
            yield return new WaitUntil(() => _nextStep);
            _activity.StartCoroutine(GenerateAndAnimateLines(index));
            yield return new WaitUntil(() => _nextStep);
            GenerateShapeAndRotate(index, _linesArray[index]);
            _animatedRotators[index].OnRotationAnimationEnd += LastHelpStep;
            _nextStep = false;

            // Input is unlocked here, after the rotation animation has finished.
            yield return new WaitUntil(() => _nextStep);
            _activity.UnLockUI();
        }

        /// <summary>
        /// Makes a shadow-colored copy of the base and plays an animated rotation about the pin
        /// position of slot i by that slot's angle, handing the dashed lines to the rotator. It
        /// then clears _nextStep so callers wait for the rotation-end event.
        /// </summary>
        private void GenerateShapeAndRotate(int i, List<DashedLineController> lines = null)
        {
            _helpShape = _geoplaController.ShapeGenerator.Generate(_baseShape.VertexPositions, GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.shadow), GPShape.PolygonTypes.none,
                    true, false, false, true);
            _animatedRotators[i] = _animatedRotatorsFactory.Generate(_helpShape);

            // Este metodo esta hecho solo para la base cuadrada, por si se quiere usar otros poligonos
            // Se debe agregar un metodo al RotationPack para que calcule la posición base
            Vector3 pinPosition = GetPinPosition(_currentStatement.ParentAndRotation[_randomNumbers[i]].Key);
            _animatedRotators[i].Rotate(_geoplaController, _rotationObject, pinPosition, _currentStatement.ParentAndRotation[_randomNumbers[i]].Value, lines);
            _nextStep = false;
        }

        /// <summary>
        /// Handler for the end of the help rotation: sets the flag that ends HelpCoroutine's wait,
        /// then removes the shadow shape, the dashed lines and the pin highlight.
        /// </summary>
        private void LastHelpStep()
        {
            _nextStep = true;
            Object.Destroy(_helpShape.gameObject);
            DestroyInstantiatedLines();
            ResetPinsColor();
        }

        /// <summary>
        /// Destroys every line game object and empties each list, but keeps the array so later
        /// calls remain harmless; null array or null slots are skipped.
        /// </summary>
        private void DestroyInstantiatedLines()
        {
            if (_linesArray != null)
            {
                for (int j = 0; j < _linesArray.Length; j++)
                {
                    if (_linesArray[j] != null)
                    {
                        for (int i = _linesArray[j].Count - 1; i >= 0; i--)
                        {
                            Object.Destroy(_linesArray[j][i].gameObject);
                        }

                        _linesArray[j].Clear();
                    }
                }
            }
        }
        
        /// <summary>
        /// Every stored pin gets _lastPinInitialColor, the color saved by the last HighlightPin
        /// call.
        /// </summary>
        private void ResetPinsColor()
        {
            if (_lastPins != null)
            {
                for (int i = 0; i < _lastPins.Length; i++)
                {
                    if (_lastPins[i] != null)
                    {
                        _lastPins[i].PointColor = _lastPinInitialColor;
                    }
                }
            }
        }
        
        /// <summary>
        /// Returns true when every selected shape is one of the correct copies, compared by
        /// reference, and deselects each one that is not. The out array is a snapshot taken before
        /// deselecting, so it still includes the wrong shapes; no selection gives true with an
        /// empty array.
        /// </summary>
        private bool CheckSelectedShapes(out GPShape[] selectedShapes)
        {
            bool correctInput = true;
            var selectedShapesArray = _geoplaController.SelectedShapes.ToArray();
            for (int i = 0; i < selectedShapesArray.Length; i++)
            {
                bool isCorrect = false;
                for (int j = 0; j < _correctShapes.Count; j++)
                {
                    if (selectedShapesArray[i] == _correctShapes[j])
                    {
                        isCorrect = true;
                    }
                }

                if (!isCorrect)
                {
                    // The wrong shape is deselected at once, so after HelpAction or a failed check
                    // only correct shapes can stay selected.
                    selectedShapesArray[i].Deselect();
                    correctInput = false;
                }
            }

            selectedShapes = selectedShapesArray;

            return correctInput;
        }
    }
}
