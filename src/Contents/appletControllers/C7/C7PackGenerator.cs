/*
 * Abstract base for generators that build a C7Pack (grid size, id and a list of statements) and
 * then run one statement at a time on a geopla board. Initialize must be called before any other
 * member, because every helper reads the controllers and prefabs it stores. Subclasses load a
 * statement into _currentStatement, set _baseShape and _lastPin, and call the protected coroutines
 * and helpers below. Those coroutines use _nextStep as a shared completion flag: each one ends by
 * setting it true, so a caller can WaitUntil on it. Dashed lines created along the way collect in
 * _lines until a subclass destroys them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.UI.Components;
using static Definitions.General;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public abstract class C7PackGenerator
    {
        /// <summary>
        /// Output of Generate: the board size, an id string and the statements played in order.
        /// </summary>
        public struct C7Pack
        {
            public Vector2 GridSize { get; }
            public C7Statement[] Statements { get; }
            public string Id { get; }


            public C7Pack(Vector2 gridSize, string id, C7Statement[] statements)
            {
                GridSize = gridSize;
                Statements = statements;
                Id = id;
            }
        }

        /// <summary>
        /// One exercise; MainFigurePoints holds grid indices (x, y), which are turned into world
        /// positions with the same index formula as GetPinPosition.
        /// </summary>
        public struct C7Statement
        {
            public Vector2[] MainFigurePoints { get; }
            /// <summary>
            /// Each pair holds a grid index (Key) and an angle (Value); subclasses pass the Key as
            /// the rotation centre and the Value as the angle handed to the rotator.
            /// </summary>
            public KeyValuePair<Vector2, float>[] ParentAndRotation { get; }
            /// <summary>
            /// One entry per translated copy: Key[i] is a step count and Value[i] is the direction
            /// for that count, read in parallel by InstantiateTranslationShapes.
            /// </summary>
            public KeyValuePair<int[], Direction[]>[] TranslationDirection { get; }
            /// <summary>
            /// One entry per mirrored copy: the axis plus the same step-count/direction arrays that
            /// set the copy's offset.
            /// </summary>
            public KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>[] SymmetryDirection { get; }
            public GPShape.PolygonTypes PolygonToInstantiate { get; }	
            public int[] OccupiedSubGrids { get; }
            
            /// <summary>
            /// Every argument after parentAndRotation is optional and defaults to null or
            /// PolygonTypes.none.
            /// </summary>
            public C7Statement(Vector2[] mainFigurePoints,
                KeyValuePair<Vector2, float>[] parentAndRotation,
                KeyValuePair<int[], Direction[]>[] translationDirection = null,
                KeyValuePair<SymmetryAxis, KeyValuePair<int[], Direction[]>>[] symmetryDirection = null,
                GPShape.PolygonTypes polygon = GPShape.PolygonTypes.none,
                int[] occupiedSubGrids = null)
            {
                MainFigurePoints = mainFigurePoints;
                ParentAndRotation = parentAndRotation;
                TranslationDirection = translationDirection;
                SymmetryDirection = symmetryDirection;
                PolygonToInstantiate = polygon;
                OccupiedSubGrids = occupiedSubGrids;
            }
        }

        public enum SymmetryAxis
        {
            Y,
            X,
            Random
        }

        public enum PackType
        {
            IdentifyRotationsSingle,
            IdentifyRotations1,
            IdentifyRotations2,
            IdentifyRotations3,
            IdentifyFigureRotationCenter,
            IdentifyRotationCenter5,
            IdentifyRotationCenter6,
            IdentifyRotationCenter7,
            IdentifyRotationCenter8,
            BuildRotatedFigures
        }

        /// <summary>
        /// StayHere has no case in the offset switches, so it adds nothing to a translation.
        /// </summary>
        public enum Direction
        {
            Up,
            Right,
            Down,
            Left,
            StayHere
        }

        protected GPGeoplaController _geoplaController;
        protected GPPinTool _pinTool;
        protected C7Statement _currentStatement;
        protected UIHelpComponentPro _helpComponentPro;
        protected C7Controller _activity;
        protected DashedLineController _dashedLine;
        protected AngleRepresentationController _angleRepresentation;
        protected Transform _rotationObject;
        /// <summary>
        /// Holds every dashed line spawned by the line coroutines; they never clear it, so
        /// subclasses must destroy and clear these lines when resetting.
        /// </summary>
        protected readonly List<DashedLineController> _lines = new List<DashedLineController>();
        /// <summary>
        /// Completion flag shared by the coroutines; each sets it true when its animation ends.
        /// </summary>
        protected bool _nextStep;
        protected GPShape _baseShape;
        protected GPPoint _lastPin;
        private float PIN_ANIMATION_TIME = 0.5f;
        private float PIN_SCALE_MULTIPLIER = 1.5f;

        public void Initialize(GPGeoplaController geoplaController, GPPinTool pinTool, DashedLineController dashedLine,
            AngleRepresentationController angleRepresentationController, UIHelpComponentPro helpComponentPro, C7Controller activity, Transform rotationObject = null)
        {
            _pinTool = pinTool;
            _geoplaController = geoplaController;
            _dashedLine = dashedLine;
            _angleRepresentation = angleRepresentationController;
            _helpComponentPro = helpComponentPro;
            _activity = activity;
            _rotationObject = rotationObject;
        }

        public abstract void LoadStatement(C7Statement currentStatement);
        public abstract void SetPackValues();
        public abstract C7Pack Generate();
        public abstract void HelpAction();
        public abstract void ResetStatement();
        public abstract bool IsInputOk();
        public abstract void OnDestroy();

        /// <summary>
        /// Draws and animates dashed lines from the two vertices of _baseShape nearest to _lastPin,
        /// then sets _nextStep once every line in _lines has finished.
        /// </summary>
        protected IEnumerator GenerateAndAnimateCloserLines()
        {
            _nextStep = false;
            var closestIndex = new List<int>();
            // Selection by repeated minimum: each pass takes the nearest vertex not already
            // picked. Strict < keeps the lower index on a tie, e.g. distances [3, 1, 2, 1] give
            // index 1 first, then index 3.
            while(closestIndex.Count < 2)
            {
                float minDistance = Mathf.Infinity;
                int pointIndex = -1 ;
                for(var i = 0; i < _baseShape.VertexPositions.Length; i++)
                {
                    float distance = Vector2.Distance(_lastPin.transform.position, _baseShape.VertexPositions[i]);
                    if(distance < minDistance && !closestIndex.Contains(i))
                    {
                        minDistance= distance;
                        pointIndex =i;
                    }
                }
                closestIndex.Add(pointIndex);
            }

            for(var i = 0; i < closestIndex.Count; i++)
            {
                var lineTarget = (Vector3) _baseShape.VertexPositions[closestIndex[i]];
                // Lines are parented to the rotation object's parent, so _rotationObject must be
                // set in Initialize.
                var dashedLine = Object.Instantiate(_dashedLine.gameObject, _rotationObject.parent);
                // Keeps the prefab's z so the line's depth ordering is unchanged; only x and y
                // move to the vertex.
                dashedLine.transform.position = new Vector3(lineTarget.x, lineTarget.y, dashedLine.transform.position.z);
                dashedLine.SetActive(true);
                
                var dashedLineController = dashedLine.GetComponent<DashedLineController>();
                
                // Rotates the line so its local x axis points from the vertex toward the pin; a
                // pin offset of (1, 1) gives atan2 = 45 degrees.
                var direction = (Vector2) (_lastPin.transform.position - lineTarget);
                var rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                dashedLine.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));
                
                _lines.Add(dashedLineController);       
                dashedLineController.StartAnimation(_lastPin.transform);
            }
            
            // Waits on every entry of _lines, including lines left over from earlier calls, not
            // only the two created here.
            yield return new WaitUntil(() =>
            {
                var finishedAnim = true;
                for (int i = 0; i < _lines.Count; i++)
                {
                    if (!_lines[i].FinishedAnimation)
                    {
                        finishedAnim = false;
                        break;
                    }
                }

                return finishedAnim;
            });

            _nextStep = true;
        }
        /// <summary>
        /// Same as GenerateAndAnimateCloserLines, but draws a line from every vertex of _baseShape
        /// to _lastPin.
        /// </summary>
        protected IEnumerator GenerateAndAnimateAllLines()
        {
            _nextStep = false;
            for(var i = 0; i < _baseShape.VertexsCount; i++)
            {
                var lineTarget = (Vector3) _baseShape.VertexPositions[i];
                var dashedLine = Object.Instantiate(_dashedLine.gameObject, _rotationObject.parent);
                dashedLine.transform.position = new Vector3(lineTarget.x, lineTarget.y, dashedLine.transform.position.z);
                dashedLine.SetActive(true);
                
                var dashedLineController = dashedLine.GetComponent<DashedLineController>();
                
                var direction = (Vector2) (_lastPin.transform.position - lineTarget);
                var rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
                dashedLine.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));
                
                _lines.Add(dashedLineController);        
                dashedLineController.StartAnimation(_lastPin.transform);
            }
            
            yield return new WaitUntil(() =>
            {
                var finishedAnim = true;
                for (int i = 0; i < _lines.Count; i++)
                {
                    if (!_lines[i].FinishedAnimation)
                    {
                        finishedAnim = false;
                        break;
                    }
                }

                return finishedAnim;
            });

            _nextStep = true;
        }
        
        /// <summary>
        /// Creates an unpickable copy of the world-space figurePoints, moved by the step counts and
        /// directions in TranslationDirection[index].
        /// </summary>
        public void InstantiateTranslationShapes(Vector2[] figurePoints, int index)
        {
            var newFigurePoints = new Vector2[figurePoints.Length];
            // One grid step is measured from the board itself: width from points 0 and 1, height
            // from points 0 and 12.
            var gridPointWidth = (_geoplaController.Grid.PointPositions[1].x - _geoplaController.Grid.PointPositions[0].x);
            var gridPointheight = (_geoplaController.Grid.PointPositions[0].y - _geoplaController.Grid.PointPositions[12].y);
            var translationOffset = Vector2.zero;
            // Offsets add up step by step: Key {2, 1} with Value {Right, Up} gives (2 * width, 1 *
            // height).
            for (var i = 0; i < _currentStatement.TranslationDirection[index].Key.Length; i++)
            {
                for (var j = 0; j < _currentStatement.TranslationDirection[index].Key[i]; j++)
                {
                    switch (_currentStatement.TranslationDirection[index].Value[i])
                    {
                        case Direction.Up:
                            translationOffset += new Vector2(0, gridPointheight);
                            break;

                        case Direction.Down:
                            translationOffset += new Vector2(0, -gridPointheight);
                            break;

                        case Direction.Left:
                            translationOffset += new Vector2(-gridPointWidth, 0);
                            break;

                        case Direction.Right:
                            translationOffset += new Vector2(gridPointWidth, 0);
                            break;
                    }
                }
            }

            for (var j = 0; j < newFigurePoints.Length; j++)
            {
                newFigurePoints[j] = figurePoints[j] + translationOffset;
            }

            var gpShape = _geoplaController.ShapeGenerator.Generate(newFigurePoints, GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.none), GPShape.PolygonTypes.none);
            // Vertex raycasts are turned off so the player cannot grab or edit the copy.
            gpShape.UpdateCollider();
            for (var j = 0; j < gpShape.Vertices.Length; j++)
                gpShape.Vertices[j].DisableRaycastTarget();
        }

        /// <summary>
        /// Mirrors MainFigurePoints within a square subgrid of side subgridLength, shifts the
        /// result by SymmetryDirection[index], and spawns it as an unpickable shape. The caller's
        /// figurePoints array is overwritten with the mirrored world positions.
        /// </summary>
        public void InstantiateSymmetryShape(Vector2[] figurePoints, int index, int subgridLength)
        {
            var newFigurePoints = new Vector2[_currentStatement.MainFigurePoints.Length];
            var axis = _currentStatement.SymmetryDirection[index].Key;
            switch (axis)
            {
                case SymmetryAxis.X:
                    for (var i = 0; i < newFigurePoints.Length; i++)
                    {
                        // Indices are first reduced modulo subgridLength, then x is flipped: with
                        // length 4, point (5, 2) becomes (4 - 1 - 1, 2) = (2, 2).
                        newFigurePoints[i] = new Vector2(subgridLength - 1 - (_currentStatement.MainFigurePoints[i].x % subgridLength), _currentStatement.MainFigurePoints[i].y % subgridLength);
                    }

                    break;

                case SymmetryAxis.Y:
                    for (var i = 0; i < newFigurePoints.Length; i++)
                    {
                        newFigurePoints[i] = new Vector2(_currentStatement.MainFigurePoints[i].x % subgridLength, subgridLength - 1 - (_currentStatement.MainFigurePoints[i].y % subgridLength));
                    }

                    break;

                case SymmetryAxis.Random:
                    // Random picks the X or the Y mirror with roughly equal odds on each call.
                    if (UnityEngine.Random.value > 0.5f)
                    {
                        for (var i = 0; i < newFigurePoints.Length; i++)
                        {
                            newFigurePoints[i] = new Vector2(subgridLength - 1 - (_currentStatement.MainFigurePoints[i].x % subgridLength), _currentStatement.MainFigurePoints[i].y % subgridLength);
                        }
                    }
                    else
                    {
                        for (var i = 0; i < newFigurePoints.Length; i++)
                        {
                            newFigurePoints[i] = new Vector2(_currentStatement.MainFigurePoints[i].x % subgridLength, subgridLength - 1 - (_currentStatement.MainFigurePoints[i].y % subgridLength));
                        }
                    }

                    break;
            }
            
            // figurePoints is indexed up to its own length, so it may not be longer than
            // MainFigurePoints.
            for(int i = 0; i < figurePoints.Length; i++)
            {
                var indexs = newFigurePoints[i];
                figurePoints[i] = _geoplaController.Grid.PointPositions[(int) (indexs.x * _geoplaController.Grid.PointBounds.x) + (int) indexs.y];
            }
            
            var symmetryPoints = new Vector2[figurePoints.Length];
            var gridPointWidth = (_geoplaController.Grid.PointPositions[1].x - _geoplaController.Grid.PointPositions[0].x);
            var gridPointheight = (_geoplaController.Grid.PointPositions[0].y - _geoplaController.Grid.PointPositions[12].y);
            var translationOffset = Vector2.zero;
            // Offset is accumulated the same way as in InstantiateTranslationShapes, from the step
            // counts and directions stored in the symmetry entry.
            for (var i = 0; i < _currentStatement.SymmetryDirection[index].Value.Key.Length; i++)
            {
                for (var j = 0; j < _currentStatement.SymmetryDirection[index].Value.Key[i]; j++)
                {
                    switch (_currentStatement.SymmetryDirection[index].Value.Value[i])
                    {
                        case Direction.Up:
                            translationOffset += new Vector2(0, gridPointheight);
                            break;

                        case Direction.Down:
                            translationOffset += new Vector2(0, -gridPointheight);
                            break;

                        case Direction.Left:
                            translationOffset += new Vector2(-gridPointWidth, 0);
                            break;

                        case Direction.Right:
                            translationOffset += new Vector2(gridPointWidth, 0);
                            break;
                    }
                }
            }

            for (var j = 0; j < symmetryPoints.Length; j++)
            {
                symmetryPoints[j] = figurePoints[j] + translationOffset;
            }
            
            var gpShape =
                _geoplaController.ShapeGenerator.Generate(symmetryPoints, GPVector2.Type.rubber,
                    _geoplaController.GetColor(GPColorsTool.BucketColors.none), GPShape.PolygonTypes.none);
            gpShape.UpdateCollider();
            for (var j = 0; j < gpShape.Vertices.Length; j++)
                gpShape.Vertices[j].DisableRaycastTarget();
            
        }

        /// <summary>
        /// Maps a grid index to a world position as x * PointBounds.x + y; with PointBounds.x = 7,
        /// index (2, 3) reads point 17.
        /// </summary>
        protected Vector2 GetPinPosition(Vector2 indexs)
        {
            return _geoplaController.Grid.PointPositions[(int) (indexs.x * _geoplaController.Grid.PointBounds.x) + (int) indexs.y];
        }

        /// <summary>
        /// Spawns the angle arc at _lastPin, turned to face away from the centroid of _baseShape,
        /// and starts its animation for rotationAngle degrees.
        /// </summary>
        protected void InstantiateAngleRepresentation(float rotationAngle)
        {
            var angleRepresentation = Object.Instantiate(_angleRepresentation.gameObject, _rotationObject.parent);
            var centerPoint = Vector2.zero;

            foreach (var vertex in _baseShape.VertexPositions)
            {
                centerPoint = centerPoint + vertex;
            }

            var lineTarget = (Vector2) _lastPin.transform.position;

            angleRepresentation.transform.position = new Vector3(lineTarget.x, lineTarget.y, angleRepresentation.transform.position.z);
            
            // Centroid is the plain average of the vertex positions.
            centerPoint /= _baseShape.VertexsCount;

            var direction = lineTarget - centerPoint;
            var rotZ = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            angleRepresentation.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));
            angleRepresentation.GetComponent<AngleRepresentationController>().StartAnimation(rotationAngle);
        }

        /// <summary>
        /// Pulses the object up to PIN_SCALE_MULTIPLIER times its scale over PIN_ANIMATION_TIME
        /// seconds, then back, and finally sets _nextStep. It never clears _nextStep itself.
        /// </summary>
        protected IEnumerator HighlightObject(GameObject gameObject)
        {
            var initialScale = gameObject.transform.localScale;
            var time = 0f;

            // Lerp clamps t at 1, so once time reaches PIN_ANIMATION_TIME the scale equals the
            // target and the grow loop ends.
            while (gameObject.transform.localScale.x < initialScale.x * PIN_SCALE_MULTIPLIER)
            {
                gameObject.transform.localScale = Vector3.Lerp(initialScale, initialScale * PIN_SCALE_MULTIPLIER, time / PIN_ANIMATION_TIME);
                time += Time.deltaTime;
                yield return null;
            }

            time = 0;

            // The shrink loop stops once the x scale drops back to the starting scale, or the
            // animation time has passed. The final line then restores the starting scale.
            while (gameObject.transform.localScale.x > initialScale.x && time < PIN_ANIMATION_TIME)
            {
                gameObject.transform.localScale = Vector3.Lerp(initialScale * PIN_SCALE_MULTIPLIER, initialScale, time / PIN_ANIMATION_TIME);
                time += Time.deltaTime;
                yield return null;
            }
            
            // Forces the exact starting scale, since the last shrink frame may stop slightly above
            // it.
            gameObject.transform.localScale = initialScale;
            _nextStep = true;
        }
    }
}
