/*
 * Runs the rotation-center exercise. Each statement shows a yellow base figure and green copies
 * rotated about grid points, and the student places one pin on the center of the first rotation.
 * Generate picks the pack from the RotationPack given to the constructor. LoadStatement draws the
 * figures and stores the expected grid point, and IsInputOk compares the student's pin with it. A
 * correct answer or the last step plays the solution in SubmitCoroutine. HelpAction animates a
 * shadow copy, and _hasSubmitted, set by IsInputOk and cleared by ResetStatement, decides which
 * center that copy turns about.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public class IdentifyRotationCenterGenerator : C7PackGenerator
    {
        /// <summary>
        /// Only Pack05 to Pack08 are mapped, so Generate with any other RotationPack fails with
        /// KeyNotFoundException from the dictionary indexer.
        /// </summary>
        private readonly Dictionary<IdentifyRotationsGenerator.RotationPack, IdentifyRotationCenterStatementGenerator> _packsGenerators;
        private readonly IdentifyRotationsGenerator.RotationPack _packType;
        private GPShape _helpShape;
        private RotatorsFactory _instantRotatorsFactory;
        private RotatorsFactory _animatedRotatorsFactory;
        private IShapeRotators _instantRotator;
        private IShapeRotators _animatedRotator;
        private bool _hasSubmitted;

        /// <summary>
        /// Only the first center and angle of a statement are used for the answer, the help and the
        /// solution; an empty ParentAndRotation makes First() throw.
        /// </summary>
        private KeyValuePair<Vector2, float> FirstRotation => _currentStatement.ParentAndRotation.First();

        public IdentifyRotationCenterGenerator(IdentifyRotationsGenerator.RotationPack packType)
        {
            _packsGenerators = new Dictionary<IdentifyRotationsGenerator.RotationPack, IdentifyRotationCenterStatementGenerator>
            {
                {IdentifyRotationsGenerator.RotationPack.Pack05, new IdentifyRotationCenterPack05()},
                {IdentifyRotationsGenerator.RotationPack.Pack06, new IdentifyRotationCenterPack06()},
                {IdentifyRotationsGenerator.RotationPack.Pack07, new IdentifyRotationCenterPack07()},
                {IdentifyRotationsGenerator.RotationPack.Pack08, new IdentifyRotationCenterPack08()}
            };

            _packType = packType;
        }

        public override void LoadStatement(C7Statement c7Statement)
        {
            _currentStatement = c7Statement;

            var pinsPositions = new Vector2[_currentStatement.MainFigurePoints.Length];

            for (var index = 0; index < pinsPositions.Length; index++)
            {
                var mainFigurePoint = _currentStatement.MainFigurePoints[index];
                // Maps a grid coordinate to a flat index as x * PointBounds.x + y, so with a
                // PointBounds.x of 6 the point (3, 2) becomes 3 * 6 + 2 = 20.
                pinsPositions[index] = _geoplaController.Grid.PointPositions[(int) (mainFigurePoint.x * _geoplaController.Grid.PointBounds.x) + (int) mainFigurePoint.y];
            }

            // Both factories must exist before InstantiateRotatedShape runs, because it uses the
            // instant factory for the green copies.
            _instantRotatorsFactory = new InstantRotatorsFactory();
            _animatedRotatorsFactory = new AnimatedRotatorsFactory();

            InstantiateRotatedShape(pinsPositions);

            // The grid point under the first rotation center, found with the same index formula,
            // is the expected answer that IsInputOk measures against.
            _lastPin = _geoplaController.Grid.GridGPPoints[(int) (FirstRotation.Key.x * _geoplaController.Grid.PointBounds.x) + (int) FirstRotation.Key.y];
        }

        public override void SetPackValues()
        {
            _pinTool.Unlock();
            _pinTool.MaxPins = 1;
            _geoplaController.MaxSelectableShapes = 1;
        }

        public override C7Pack Generate()
        {
            // The submit button stays hidden until the pin tool is first used; OnDestroy removes
            // this handler.
            _pinTool.OnUse += EnableSubmitButton;
            return _packsGenerators[_packType].GeneratePack();
        }

        public override void HelpAction()
        {
            _activity.LockUI();

            _helpShape = _geoplaController.ShapeGenerator
                .Generate(_baseShape.VertexPositions, GPVector2.Type.rubber, _geoplaController.GetColor(GPColorsTool.BucketColors.shadow), GPShape.PolygonTypes.none, true, false, false, true);

            _animatedRotator = _animatedRotatorsFactory.Generate(_helpShape);

            // Before any submission the help turns about the correct center. After a submission it
            // turns about the student's last pin, or about the correct center if no pin is active.
            if (!_hasSubmitted)
            {
                _pinTool.DestroyAllPins();
                var pinPosition = GetPinPosition(FirstRotation.Key);
                _animatedRotator.Rotate(_geoplaController, _rotationObject, pinPosition, FirstRotation.Value, null);
            }
            else if (_pinTool.LastActivedGPPin != null)
            {
                _animatedRotator.Rotate(_geoplaController, _rotationObject, _pinTool.LastActivedGPPin.transform.position, FirstRotation.Value, null);
            }
            else
            {
                var pinPosition = GetPinPosition(FirstRotation.Key);
                _animatedRotator.Rotate(_geoplaController, _rotationObject, pinPosition, FirstRotation.Value, null);
            }

            // Once the animation ends, LastHelpStep unlocks the UI, destroys the shadow shape and
            // removes this handler.
            _animatedRotator.OnRotationAnimationEnd += LastHelpStep;
        }

        public override void ResetStatement()
        {
            _pinTool.DestroyAllPins();
            _hasSubmitted = false;

            for (var i = _lines.Count - 1; i >= 0; i--)
            {
                Object.Destroy(_lines[i].gameObject);
            }

            _lines.Clear();

            _activity.SubmitButton.gameObject.SetActive(false);
        }

        public override bool IsInputOk()
        {
            _hasSubmitted = true;

            // With no pin placed the answer counts as wrong, but on the final step the solution is
            // still played.
            if (_pinTool.LastActivedGPPin == null)
            {
                if (_activity.MaxSteps == _activity.CurrentStep)
                {
                    _activity.StartCoroutine(SubmitCoroutine());
                }

                return false;
            }

            // A match means the two positions are less than 0.01 world units apart.
            var isCorrect = Vector2.Distance(_lastPin.transform.position, _pinTool.LastActivedGPPin.transform.position) < 0.01f;

            // A wrong answer with steps left only returns false and shows nothing.
            if (isCorrect || _activity.MaxSteps == _activity.CurrentStep)
            {
                _activity.StartCoroutine(SubmitCoroutine());
            }

            return isCorrect;
        }

        public override void OnDestroy()
        {
            _pinTool.OnUse -= EnableSubmitButton;
        }

        private void InstantiateRotatedShape(Vector2[] figurePoints)
        {
            var shape = _geoplaController.ShapeGenerator
                .Generate(figurePoints, GPVector2.Type.rubber, _geoplaController.GetColor(GPColorsTool.BucketColors.yellow), GPShape.PolygonTypes.none, true, false, false, false);

            // The yellow base figure becomes _baseShape, which HelpAction copies and
            // SubmitCoroutine rotates; its vertices are made non-raycastable.
            shape.DisableAllVerticesRayCast();

            _baseShape = shape;

            // Each rotation entry adds a green copy turned instantly to its final place, and only
            // the last rotator stays in _instantRotator. The entry key goes to Rotate as given,
            // without GetPinPosition.
            foreach (var rotation in _currentStatement.ParentAndRotation)
            {
                shape = _geoplaController.ShapeGenerator
                    .Generate(figurePoints, GPVector2.Type.rubber, _geoplaController.GetColor(GPColorsTool.BucketColors.green), GPShape.PolygonTypes.none, true, false, false, true);

                _instantRotator = _instantRotatorsFactory.Generate(shape);

                _instantRotator.Rotate(_geoplaController, _rotationObject, rotation.Key, rotation.Value, null);
            }
        }

        /// <summary>
        /// Moves the single pin to the correct center, highlights it, draws the helper lines, then
        /// animates the base figure about that center. Each stage waits for _nextStep before the
        /// next one starts.
        /// </summary>
        private IEnumerator SubmitCoroutine()
        {
            _activity.LockUI();

            _pinTool.DestroyAllPins();

            var position = GetPinPosition(FirstRotation.Key);

            _pinTool.AttachPin(position, true);

            yield return new WaitForSeconds(0.5f);

            _activity.StartCoroutine(HighlightObject(_pinTool.LastActivedGPPin.gameObject));

            yield return new WaitUntil(() => _nextStep);

            _activity.StartCoroutine(GenerateAndAnimateAllLines());

            yield return new WaitUntil(() => _nextStep);

            _animatedRotator = _animatedRotatorsFactory.Generate(_baseShape);
            _animatedRotator.Rotate(_geoplaController, _rotationObject, position, FirstRotation.Value, _lines);
            // ManualSubmit and the UI unlock happen only after this final animation ends.
            _animatedRotator.OnRotationAnimationEnd += LastSubmitStep;
        }

        private void LastHelpStep()
        {
            _activity.UnLockUI();
            Object.Destroy(_helpShape.gameObject);
            _pinTool.DestroyAllPins();

            _animatedRotator.OnRotationAnimationEnd -= LastHelpStep;
        }

        private void LastSubmitStep()
        {
            _activity.ManualSubmit();
            _activity.UnLockUI();

            _animatedRotator.OnRotationAnimationEnd -= LastSubmitStep;
        }
        
        private void EnableSubmitButton()
        {
            _activity.SubmitButton.gameObject.SetActive(true);
        }
    }
}
