/*
 * Runs a pack in which the player places one pin on the centre a figure turns about. Generate
 * returns seven statements on a 7 x 7 grid and hooks the pin tool so the submit button shows after
 * a pin is placed; OnDestroy removes that hook. LoadStatement draws the figure and stores the
 * expected centre in _lastPin, and SetPackValues limits input to one pin and no shape selection.
 * IsInputOk compares the player's pin with _lastPin. On a correct answer or the last step,
 * SubmitCoroutine plays the solution and then submits. HelpAction previews the rotation with a
 * shadow copy that LastHelpStep removes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Contents.Widgets.Geopla.Others;
using Contents.Widgets.Geopla.Shape;
using Contents.Widgets.Geopla.Tools;
using Core.UI.Components;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public class IdentifyFigureRotationCenterGenerator : C7PackGenerator
    {
        /// <summary>
        /// First centre/angle pair of the statement; First() throws if ParentAndRotation is empty.
        /// </summary>
        private KeyValuePair<Vector2, float> FirstRotation =>
            _currentStatement.ParentAndRotation.First();
        
        private const float SCALE_MULTIPLIER = 1.5f;
        private const float PIN_ANIMATION_TIME = 0.5f;

        private RotatorsFactory _animatedRotatorsFactory;
        private IShapeRotators _animatedRotator;
        private GPShape _helpShape;
        private bool _hasSubmmited;

        /// <summary>
        /// Converts the statement's grid indices to world positions, draws the figure in blue with
        /// its vertex raycasts off, and records the expected centre pin.
        /// </summary>
        public override void LoadStatement(C7Statement c7Statement)
        {
            _currentStatement = c7Statement;
            var openPoints = new Vector2[_currentStatement.MainFigurePoints.Length];

            for(var i =0; i < openPoints.Length; i++)
            {
                var indexs = _currentStatement.MainFigurePoints[i];
                openPoints[i] = _geoplaController.Grid.PointPositions[(int) (indexs.x * _geoplaController.Grid.PointBounds.x) + (int) indexs.y];
            }
            _animatedRotatorsFactory = new AnimatedRotatorsFactory();
            
            var gpShape =
                _geoplaController.ShapeGenerator.Generate(openPoints, GPVector2.Type.rubber,
                    _geoplaController.GetColor(GPColorsTool.BucketColors.blue), GPShape.PolygonTypes.none, visibleGridPoints: false);
            gpShape.DisableAllVerticesRayCast();
            _baseShape = gpShape;

            _animatedRotator = _animatedRotatorsFactory.Generate(gpShape);

            var firstRotation = FirstRotation.Key;
            var firstRotationPoint = _geoplaController.Grid.GridGPPoints[(int) (firstRotation.x * _geoplaController.Grid.PointBounds.x) + (int) firstRotation.y];
            // Tutorial guidance only runs on the activity's first statement, aimed at the expected
            // centre point.
            if (_activity.IsFirstStatement)
            {
                _pinTool.TargetTutorialEndPosition = firstRotationPoint.gameObject;
                _pinTool.TutorialMode(firstRotationPoint.gameObject);
            }

            // _lastPin is both the answer checked in IsInputOk and the target of the dashed lines
            // in the base coroutines.
            _lastPin = _geoplaController.Grid.GridGPPoints[(int) (FirstRotation.Key.x * _geoplaController.Grid.PointBounds.x) + (int) FirstRotation.Key.y];
        }

        public override void SetPackValues()
        {
            _pinTool.Unlock();
            _pinTool.MaxPins = 1;
            _geoplaController.MaxSelectableShapes = 0;
        }

        /// <summary>
        /// In each statement the listed centre is the mean of the vertex indices; for the first,
        /// (0+4+6+2)/4 = 3 and (2+6+4+0)/4 = 3 give (3, 3).
        /// </summary>
        public override C7Pack Generate()
        {
            // Added on every call; OnDestroy removes one subscription.
            _pinTool.OnUse += EnableSubmitButton;

            var gridSize = new Vector2(7f, 7f);
            var statements = new C7Statement[]
            {
                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(0, 2), new Vector2(4, 6), new Vector2(6, 4), new Vector2(2, 0)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(3, 3), 180) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(2, 1), new Vector2(2, 5), new Vector2(4, 5), new Vector2(4, 1)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(3, 3), 180) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(0, 3), new Vector2(3, 2), new Vector2(6, 3), new Vector2(3, 4)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(3, 3), 180) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(2, 4), new Vector2(3, 5), new Vector2(6, 2), new Vector2(5, 1)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(4, 3), 180) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(1, 2), new Vector2(1, 5), new Vector2(3, 4), new Vector2(3, 1)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(2, 3), 180) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(1, 3), new Vector2(3, 1), new Vector2(5, 3), new Vector2(3, 5)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(3, 3), 90) }),

                new C7Statement(mainFigurePoints: new Vector2[]
                    {
                        new Vector2(0, 2), new Vector2(0, 4), new Vector2(2, 4), new Vector2(2, 6), new Vector2(4, 6),
                        new Vector2(4, 4), new Vector2(6, 4), new Vector2(6, 2), new Vector2(4, 2), new Vector2(4, 0),
                        new Vector2(2, 0), new Vector2(2, 2)
                    },
                    parentAndRotation: new KeyValuePair<Vector2, float>[] { new KeyValuePair<Vector2, float>(new Vector2(3, 3), 90) })
            };

            return new C7Pack(gridSize, "S5085", statements);
        }

        /// <summary>
        /// Locks the UI and rotates a shadow copy of the figure. Before a submit it clears pins and
        /// turns about the expected centre; after a submit it turns about the player's last pin, or
        /// the expected centre if there is none.
        /// </summary>
        public override void HelpAction()
        {
            _activity.LockUI();
            var shape = _geoplaController.ShapeGenerator.Generate(_baseShape.VertexPositions, GPVector2.Type.rubber,
                _geoplaController.GetColor(GPColorsTool.BucketColors.shadow), GPShape.PolygonTypes.none);
            _helpShape = shape;
            // Replaces the shared rotator, so the rotation targets the shadow copy and not the
            // figure.
            _animatedRotator = _animatedRotatorsFactory.Generate(_helpShape);
            if(!_hasSubmmited)
            {
                _pinTool.DestroyAllPins();
                var anchorPoint = GetPinPosition(FirstRotation.Key);
                _animatedRotator.Rotate(_geoplaController, _rotationObject, anchorPoint,  FirstRotation.Value);
            }
            else
            {
                if(_pinTool.LastActivedGPPin != null)
                {
                    _animatedRotator.Rotate(_geoplaController, _rotationObject, _pinTool.LastActivedGPPin.transform.position,  FirstRotation.Value);
                }
                else
                {
                    var anchorPoint = GetPinPosition(FirstRotation.Key);
                    _animatedRotator.Rotate(_geoplaController, _rotationObject, anchorPoint,  FirstRotation.Value);
                }
            }   
            _animatedRotator.OnRotationAnimationEnd += LastHelpStep;
        }

        /// <summary>
        /// Clears _hasSubmmited so help previews the expected centre again, removes pins and
        /// spawned lines, and hides the submit button until the next pin.
        /// </summary>
        public override void ResetStatement()
        {
            _hasSubmmited = false;
            _pinTool.DestroyAllPins();
            for(int i = _lines.Count -1; i >= 0; i--)
            {
                Object.Destroy(_lines[i].gameObject);
            }
            _lines.Clear();
            _activity.SubmitButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Marks the statement as submitted. With no pin, it returns false but still plays the
        /// solution on the last step. Otherwise the answer is right when the pins lie within 0.01
        /// world units.
        /// </summary>
        public override bool IsInputOk()
        {
            _hasSubmmited = true;
            if (_pinTool.LastActivedGPPin == null)
            {
                if (_activity.MaxSteps == _activity.CurrentStep)
                {
                    _activity.StartCoroutine(SubmitCoroutine());
                }
                return false;
            }
            
            var isCorrect = Vector2.Distance(_lastPin.transform.position, _pinTool.LastActivedGPPin.transform.position) < 0.01f;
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
        
        /// <summary>
        /// Plays the solution in sequence: pin the correct centre, pulse it, draw lines from every
        /// vertex, then rotate the figure with those lines. Each WaitUntil on _nextStep keeps the
        /// next stage from starting before the previous animation ends.
        /// </summary>
        private IEnumerator SubmitCoroutine()
        {
            _activity.LockUI();
            _pinTool.DestroyAllPins();
            var point = GetPinPosition(FirstRotation.Key);
            _pinTool.AttachPin(point, true);
            yield return new WaitForSeconds(0.5f);
            _activity.StartCoroutine(HighlightObject(_pinTool.LastActivedGPPin.gameObject));
            
            yield return new WaitUntil(() => _nextStep);
            _activity.StartCoroutine(GenerateAndAnimateAllLines());

            yield return new WaitUntil(() => _nextStep);
            _animatedRotator = _animatedRotatorsFactory.Generate(_baseShape);
            // The spawned lines are passed to the rotator together with the figure.
            _animatedRotator.Rotate(_geoplaController, _rotationObject, point, FirstRotation.Value, _lines);
            _animatedRotator.OnRotationAnimationEnd += LastSubmitStep;
        }

        private void LastHelpStep()
        {
            _activity.UnLockUI();
            Object.Destroy(_helpShape.gameObject);
            _pinTool.DestroyAllPins();
            _animatedRotator.OnRotationAnimationEnd -= LastHelpStep;
        }

        /// <summary>
        /// Submits the result once the rotation ends, unlocks the UI and detaches itself so later
        /// rotations do not resubmit.
        /// </summary>
        private void LastSubmitStep()
        {
            _activity.ManualSubmit();
            _activity.UnLockUI();
            _animatedRotator.OnRotationAnimationEnd -= LastSubmitStep;
        }  
        
        /// <summary>
        /// Pin-tool OnUse handler: shows the submit button.
        /// </summary>
        private void EnableSubmitButton()
        {
            _activity.SubmitButton.gameObject.SetActive(true);
        }
    }
}
