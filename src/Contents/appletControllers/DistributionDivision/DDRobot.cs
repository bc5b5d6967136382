/*
 * Animates one robot from its initial anchor to the middle anchor and then to the final anchor,
 * each leg taking half the lerp duration. On reaching the middle it raises RobotOnMiddleLerpEvent
 * with its id and world position, and at the end it raises RobotFinishedLerpEvent with its id.
 * InitializeRobot must run before StartAnimation, because it stores the parameters and binds the
 * lerper to the moving transform.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Core.EventManager;
using Utils;
using Utils.Lerping;

namespace Contents.AppletControllers.DistributionDivision
{
    [RequireComponent(typeof(TimeBasedLerping))]
    public class DDRobot : MonoBehaviour
    {
        /// <summary>
        /// Everything one robot needs for a run, fixed once built.
        /// </summary>
        public readonly struct RobotParameters
        {
            public int Id { get; }
            public int Value { get; }
            public Color Color { get; }
            public Vector3 InitialAnchor { get; }
            public Vector3 MiddleAnchor { get; }
            public Vector3 FinalAnchor { get; }
            public float LerpDuration { get; }

            public RobotParameters(int id, int value, Color color, Vector3 initialAnchor, Vector3 middleAnchor, Vector3 finalAnchor, float lerpDuration)
            {
                Id = id;
                Value = value;
                Color = color;
                InitialAnchor = initialAnchor;
                MiddleAnchor = middleAnchor;
                FinalAnchor = finalAnchor;
                LerpDuration = lerpDuration;
            }
        }

        [Header("Robot components")]
        [SerializeField] private Image _bodyImage;
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Transform _elementTransform;
        [SerializeField] private TextMeshProUGUI _numberText;

        [Header("Animation components")]
        [SerializeField] private Animator _animator;
        [SerializeField] private TimeBasedLerping _timeBasedLerping;

        /// <summary>
        /// The "Shake" hash drives the moving bool and "Collect" fires the collect trigger.
        /// </summary>
        private readonly int _movingAnimation = Animator.StringToHash("Shake");
        private readonly int _recollectedAnimation = Animator.StringToHash("Collect");
        private RobotParameters _parameters;

        public GameObject GameObject => _gameObject;
        public int Id => _parameters.Id;

        public void InitializeRobot(RobotParameters robotParameters)
        {
            _parameters = robotParameters;
            _timeBasedLerping.Initialize(_elementTransform);
        }

        private void EnableAnimation()
        {
            _animator.enabled = true;
            _animator.SetBool(_movingAnimation, true);
        }

        /// <summary>
        /// Shows the robot at its initial anchor with its colour and its value as text.
        /// </summary>
        private void SetParameters()
        {
            _gameObject.SetActive(true);
            _bodyImage.color = _parameters.Color;
            _numberText.text = UtilFunctions.NumberToString(_parameters.Value);
            _elementTransform.localPosition = _parameters.InitialAnchor;
        }

        public void TriggerRecollectionEffect()
        {
            _animator.SetTrigger(_recollectedAnimation);
        }

        public void StartAnimation()
        {
            SetParameters();
            EnableAnimation();
            // Example: a lerp duration of 2 seconds gives 1 second to the middle and 1 more to the
            // end.
            _timeBasedLerping.LerpElementLocal(_parameters.MiddleAnchor, _parameters.LerpDuration / 2.0f, NotifyMiddlePositionReached);
        }

        private void NotifyMiddlePositionReached()
        {
            // Sends the world position, not the local one, so listeners can aim other objects at
            // the robot.
            EventManager.TriggerEvent(new RobotOnMiddleLerpEvent(_parameters.Id, _elementTransform.position));
            _timeBasedLerping.LerpElementLocal(_parameters.FinalAnchor, _parameters.LerpDuration / 2.0f,
                NotifyEndOfLerpToController);
        }

        private void NotifyEndOfLerpToController()
        {
            EventManager.TriggerEvent(new RobotFinishedLerpEvent(_parameters.Id));
        }
    }
}
