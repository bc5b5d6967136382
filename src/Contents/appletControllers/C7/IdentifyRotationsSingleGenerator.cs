/*
 * Runs a geoboard exercise in which the player must pick, from several shapes, the one that is a
 * rotation of a yellow base figure. LoadStatement turns the statement's grid coordinates into
 * point positions and draws the base shape and the instantly rotated correct shape. It also draws
 * the shapes built from the statement's translation and symmetry entries. IsInputOk compares the
 * single selected shape by reference with _correctShape. On a right answer, or when the activity's
 * current step equals its maximum, it starts SubmitCoroutine. That coroutine highlights the pivot
 * pin, draws lines, animates a shadow copy rotating about the pin, then unlocks the UI and
 * submits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.UI.Others;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public class IdentifyRotationsSingleGenerator : C7PackGenerator
    {
        /// <summary>
        /// Two factories: the instant one rotates the correct shape at load time, the animated one
        /// rotates the shadow copy during submission.
        /// </summary>
        private Contents.Widgets.Geopla.Others.RotatorsFactory _instantRotatorsFactory;
        private Contents.Widgets.Geopla.Others.RotatorsFactory _animatedRotatorsFactory;
        private IShapeRotators _instantRotator;
        private IShapeRotators _animatedRotator;
        /// <summary>
        /// Set to the last shape made in the ParentAndRotation loop; IsInputOk and HelpAction
        /// compare selections against it by reference.
        /// </summary>
        private GPShape _correctShape;
        /// <summary>
        /// Pin colour saved by HighlightPin before it turns the pin yellow, so ResetStatement can
        /// put it back.
        /// </summary>
        private Color _lastPinInitialColor;

        /// <summary>
        /// First pivot entry of the statement: the key is the pin's grid coordinate and the value
        /// the angle handed to the rotators. First() throws InvalidOperationException if
        /// ParentAndRotation is empty.
        /// </summary>
        private KeyValuePair<Vector2, float> FirstRotation => _currentStatement.ParentAndRotation.First();

        public override void LoadStatement(C7Statement c7Statement)
        {
            _currentStatement = c7Statement;
            // Grid coordinates are flattened as x * PointBounds.x + y; for example, with
            // PointBounds.x of 12, coordinate (2, 1) reads PointPositions[25]. Both parts are
            // truncated to int.
            var figurePoints = new Vector2[_currentStatement.MainFigurePoints.Length];
            for (var i = 0; i < figurePoints.Length; i++)
            {
                var originPos = _currentStatement.MainFigurePoints[i];
                figurePoints[i] = _geoplaController.Grid.PointPositions[
                    (int) (originPos.x * _geoplaController.Grid.PointBounds.x) + (int) originPos.y];
            }

            // Factories must exist before InstantiateRotatedShape, which asks
            // _instantRotatorsFactory for a rotator.
            _animatedRotatorsFactory = new AnimatedRotatorsFactory();
            _instantRotatorsFactory = new InstantRotatorsFactory();
            InstantiateRotatedShape(figurePoints);

            // One extra shape is built per translation entry and per symmetry entry, reusing the
            // same resolved figure points.
            for (var i = 0; i < _currentStatement.TranslationDirection.Length; i++)
                InstantiateTranslationShapes(figurePoints, i);

            for (var i = 0; i < _currentStatement.SymmetryDirection.Length; i++)
                InstantiateSymmetryShape(figurePoints, i, 4);
        }

        /// <summary>
        /// Locks the pin tool, allows one pin, and lets only one shape be selected at a time, which
        /// IsInputOk relies on when reading SelectedShapes[0].
        /// </summary>
        public override void SetPackValues()
        {
            _pinTool.Lock();
            _pinTool.MaxPins = 1;
            _geoplaController.MaxSelectableShapes = 1;
        }

        /// <summary>
        /// Five statements on a 12 by 12 pack. Each gives the figure's vertex grid coordinates, one
        /// pivot coordinate with an angle, translation step counts with directions, and a symmetry
        /// axis with its steps and directions.
        /// </summary>
        public override C7Pack Generate() => new C7Pack
        (
            new Vector2(12, 12),
            "S5064",
            new[]
            {
                new C7Statement(
                    new[]
                    {
                        new Vector2(0f, 0f), new Vector2(0f, 1f), new Vector2(2f, 1f), new Vector2(2f, 2f),
                        new Vector2(3f, 2f), new Vector2(3f, 0f)
                    },
                    new[]
                    {
                        new KeyValuePair<Vector2, float>(new Vector2(2f, 5f), 90f)
                    },
                    new[]
                    {
                        new KeyValuePair<int[], Direction[]>(new[] {8}, new[] {Direction.Right})
                    },
                    new[]
                    {
                        new KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>(SymmetryAxis.X,
                            new KeyValuePair<int[], Direction[]>(new[] {8}, new[] {Direction.Down}))
                    },
                    GPShape.PolygonTypes.none,
                    null
                ),
                new C7Statement(
                    new[]
                    {
                        new Vector2(0f, 4f), new Vector2(0f, 7f), new Vector2(3f, 7f), new Vector2(3f, 5f), new Vector2(2f, 5f),
                        new Vector2(2f, 6f), new Vector2(1f, 6f), new Vector2(1f, 4f)
                    },
                    new[]
                    {
                        new KeyValuePair<Vector2, float>(new Vector2(5f, 6f), 180f)
                    },
                    new[]
                    {
                        new KeyValuePair<int[], Direction[]>(new[] {4, 4},
                            new[] {Direction.Down, Direction.Left})
                    },
                    new[]
                    {
                        new KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>(SymmetryAxis.Y,
                            new KeyValuePair<int[], Direction[]>(new[] {4, 8}, new[] {Direction.Down, Direction.Right}))
                    },
                    GPShape.PolygonTypes.none,
                    null
                ),
                new C7Statement(
                    new[]
                    {
                        new Vector2(4f, 11f), new Vector2(7f, 11f), new Vector2(7f, 8f), new Vector2(6f, 8f),
                        new Vector2(6f, 10f),
                    },
                    new[]
                    {
                        new KeyValuePair<Vector2, float>(new Vector2(6f, 6f), 180f)
                    },
                    new[]
                    {
                        new KeyValuePair<int[], Direction[]>(new[] {4, 4}, new[] {Direction.Up, Direction.Left})
                    },
                    new[]
                    {
                        new KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>(SymmetryAxis.X,
                            new KeyValuePair<int[], Direction[]>(new[] {8, 8}, new[] {Direction.Down, Direction.Right}))
                    },
                    GPShape.PolygonTypes.none,
                    null
                ),
                new C7Statement(
                    new[]
                    {
                        new Vector2(0f, 8f), new Vector2(0f, 9f), new Vector2(1f, 9f), new Vector2(1f, 11f), new Vector2(3f, 11f),
                        new Vector2(3f, 8f)
                    },
                    new[]
                    {
                        new KeyValuePair<Vector2, float>(new Vector2(3f, 6f), 270f)
                    },
                    new[]
                    {
                        new KeyValuePair<int[], Direction[]>(new[] {8, 8}, new[] {Direction.Left, Direction.Down})
                    },
                    new[]
                    {
                        new KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>(SymmetryAxis.Y,
                            new KeyValuePair<int[], Direction[]>(new[] {0}, new[] {Direction.Down}))
                    },
                    GPShape.PolygonTypes.none,
                    null
                ),
                new C7Statement(
                    new[]
                    {
                        new Vector2(8f, 8f), new Vector2(8f, 11f), new Vector2(9f, 11f), new Vector2(9f, 10f), new Vector2(11f, 9f),
                        new Vector2(11f, 8f)
                    },
                    new[]
                    {
                        new KeyValuePair<Vector2, float>(new Vector2(7f, 7f), 180f)
                    },
                    new[]
                    {
                        new KeyValuePair<int[], Direction[]>(new[] {8}, new[] {Direction.Left})
                    },
                    new[]
                    {
                        new KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>(SymmetryAxis.X,
                            new KeyValuePair<int[], Direction[]>(new[] {8}, new[] {Direction.Right}))
                    },
                    GPShape.PolygonTypes.none,
                    null
                )
            });


        /// <summary>
        /// Shows the help text and drops a wrong selection, while a correct selection stays
        /// selected.
        /// </summary>
        public override void HelpAction()
        {
            _helpComponentPro.ShowHelpText("S5068", null, UIBaffle.BaffleType.horizontal);
            if (_geoplaController.SelectedShapes.Count > 0 && _geoplaController.SelectedShapes[0] != _correctShape)
                _geoplaController.SelectedShapes[0].Deselect();
        }

        public override void ResetStatement()
        {
            // Lines are destroyed from the end backwards, and the list is then cleared so the next
            // submission starts with none.
            for (var i = _lines.Count - 1; i >= 0; i--) Object.Destroy(_lines[i].gameObject);
            _lines.Clear();

            // Restores the pin only when HighlightPin has set _lastPin at some point.
            if (_lastPin != null) _lastPin.PointColor = _lastPinInitialColor;
        }

        public override bool IsInputOk()
        {
            // Reference comparison, so only the exact object stored in _correctShape counts, not a
            // shape with the same vertices.
            var isCorrectShape = _geoplaController.SelectedShapes.Count != 0 && ReferenceEquals(_geoplaController.SelectedShapes[0], _correctShape);

            // A wrong answer on the final step still runs the full demonstration, but the method
            // still returns false.
            var shouldSubmit = isCorrectShape || _activity.CurrentStep == _activity.MaxSteps;
            
            if (shouldSubmit)
                _activity.StartCoroutine(SubmitCoroutine());

            return isCorrectShape;
        }

        public override void OnDestroy()
        {
        }


        /// <summary>
        /// Draws the yellow base shape and stores it in _baseShape, whose vertices SubmitCoroutine
        /// later copies. Then, for each pivot entry, it draws an uncoloured shape and rotates it
        /// instantly about that entry's key. The key is passed as it is here, while the animated
        /// rotation first converts it with GetPinPosition.
        /// </summary>
        private void InstantiateRotatedShape(Vector2[] figurePoints)
        {
            var shape = _geoplaController.ShapeGenerator.Generate(
                figurePoints,
                GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.yellow),
                GPShape.PolygonTypes.none,
                true,
                false,
                false,
                false
            );
            shape.DisableAllVerticesRayCast();
            _baseShape = shape;

            foreach (var shapeParentAndRotation in _currentStatement.ParentAndRotation)
            {
                shape = _geoplaController.ShapeGenerator.Generate(
                    figurePoints,
                    GPVector2.Type.rubber,
                    _geoplaController.GetColor(GPColorsTool.BucketColors.none),
                    GPShape.PolygonTypes.none,
                    true,
                    false,
                    false,
                    true
                );
                // With several pivot entries, both _correctShape and _instantRotator end up
                // holding the last ones.
                _correctShape = shape;
                _instantRotator = _instantRotatorsFactory.Generate(_correctShape);
                // The collider is updated before rotating, and vertex raycasts are turned off on
                // this shape as on the base shape.
                shape.UpdateCollider();
                shape.DisableAllVerticesRayCast();
                _instantRotator.Rotate(
                    _geoplaController,
                    _rotationObject,
                    shapeParentAndRotation.Key,
                    shapeParentAndRotation.Value,
                    null
                );
            }
        }


        /// <summary>
        /// Clears _nextStep so the caller can wait on it. It looks up the pivot pin with the same x
        /// * PointBounds.x + y index used for figure points, saves its colour, paints it yellow and
        /// starts its highlight coroutine.
        /// </summary>
        private void HighlightPin()
        {
            _nextStep = false;
            _lastPin = _geoplaController.Grid.GridGPPoints[
                (int) (FirstRotation.Key.x * _geoplaController.Grid.PointBounds.x) + (int) FirstRotation.Key.y];
            _lastPinInitialColor = _lastPin.PointColor;
            _lastPin.PointColor = Color.yellow;
            _activity.StartCoroutine(HighlightObject(_lastPin.gameObject));
        }


        /// <summary>
        /// Sequence for showing the answer. The UI stays locked from the start until EndAnimation
        /// unlocks it. The steps run in order, each waiting for _nextStep to turn true.
        /// </summary>
        private IEnumerator SubmitCoroutine()
        {
            _activity.LockUI();
            HighlightPin();
            yield return new WaitUntil(() => _nextStep);

            // _nextStep is already true when the first wait ends, so this second wait only holds
            // if GenerateAndAnimateCloserLines clears it before its first yield.
            _activity.StartCoroutine(GenerateAndAnimateCloserLines());
            yield return new WaitUntil(() => _nextStep);

            // A shadow-coloured copy of the base shape's current vertices is what gets animated,
            // so the base shape itself stays in place.
            var shape = _geoplaController.ShapeGenerator.Generate(
                _baseShape.VertexPositions,
                GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.shadow),
                GPShape.PolygonTypes.none,
                true,
                false,
                false,
                true
            );
            _animatedRotator = _animatedRotatorsFactory.Generate(shape);

            Vector3 rotationCenterPoint = GetPinPosition(FirstRotation.Key);
            // Rotates about the pin's position, not its grid coordinate, and passes the drawn
            // lines to the rotator.
            _animatedRotator.Rotate(
                _geoplaController,
                _rotationObject,
                rotationCenterPoint,
                FirstRotation.Value,
                _lines
            );
            // The handler is attached after Rotate is called, and it finishes the step when the
            // animation reports its end.
            _animatedRotator.OnRotationAnimationEnd += EndAnimation;
        }

        /// <summary>
        /// Unlocks the UI before submitting, undoing the LockUI at the start of SubmitCoroutine.
        /// </summary>
        private void EndAnimation()
        {
            _activity.UnLockUI();
            _activity.ManualSubmit();
        }
    }
}
