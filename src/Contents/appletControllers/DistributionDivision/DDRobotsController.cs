/*
 * Creates the robots for one distribution and follows them until all are done. Every robot shares
 * the same three anchors, with the start and end pushed one robot width outward. Robots are
 * started one after another by a coroutine. Each RobotFinishedLerpEvent destroys that robot, and
 * when none remain the controller invokes the callback, raises OnAllRobotsFinishedLerping and
 * unsubscribes. InitializeRobots must come before StartRobotAnimations and
 * TriggerRecollectionAnimationOnRobot.
 */
using Core.EventManager;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision
{
    public class DDRobotsController : MonoBehaviour
    {
        public readonly struct RobotData
        {
            public int Value { get; }
            public Color Color { get; }

            public RobotData(int value, Color color)
            {
                Value = value;
                Color = color;
            }
        }

        [Header("Robot components")]
        [SerializeField] private GameObject _robotPrefab;
        [SerializeField] private float _robotBounds;

        [Header("Transform anchors")]
        [SerializeField] private Transform _startingPositionAnchor;
        [SerializeField] private Transform _middlePositionAnchor;
        [SerializeField] private Transform _finalPositionAnchor;

        private List<DDRobot> _activeRobots;
        /// <summary>
        /// Robots start one _robotBounds left of the start anchor and end one _robotBounds right of
        /// the final anchor.
        /// </summary>
        private Vector3 RobotInitialPosition => _startingPositionAnchor.localPosition 
            - new Vector3(_robotBounds, 0, 0);

        private Vector3 RobotMiddlePosition => _middlePositionAnchor.localPosition;
        private Vector3 RobotFinalPosition => _finalPositionAnchor.localPosition
            + new Vector3(_robotBounds, 0, 0);

        private UnityAction _onAllRobotsFinishedCallback;

        public void InitializeRobots(RobotData[] robotsData, float animationLength, 
            UnityAction onAllRobotsFinishedCallback = null)
        {
            DDRobot.RobotParameters[] robotsParameters = new DDRobot.RobotParameters[robotsData.Length];

            for (int i = 0; i < robotsData.Length; i++)
            {
                // A robot's id is its index in robotsData, which the grid also uses to pick that
                // robot's block of elements.
                robotsParameters[i] = new DDRobot.RobotParameters(
                    i, 
                    robotsData[i].Value,
                    robotsData[i].Color,
                    RobotInitialPosition, 
                    RobotMiddlePosition,
                    RobotFinalPosition,
                    animationLength);
            }

            _onAllRobotsFinishedCallback = onAllRobotsFinishedCallback;
            // The finish listener is added before the robots exist, and it is removed only after
            // the last robot finishes.
            AddListeners();
            InstantiateRobots(robotsParameters);
        }

        private void InstantiateRobots(DDRobot.RobotParameters[] robotParameters)
        {
            _activeRobots = new List<DDRobot>();

            for (int i = 0; i < robotParameters.Length; i++)
            {
                _activeRobots.Add(_robotPrefab.InstantiateAndGet<DDRobot>(transform));
                _activeRobots[i].InitializeRobot(robotParameters[i]);
            }
        }

        public void StartRobotAnimations(float ratio)
        {
            StartCoroutine(RobotAnimationsCoroutine(ratio));
        }

        public void TriggerRecollectionAnimationOnRobot(int id)
        {
            _activeRobots.Find(x => x.Id == id).TriggerRecollectionEffect();
        }

        /// <summary>
        /// Iterates over a copy because finished robots are removed from _activeRobots. Example: a
        /// ratio of 0.5 starts robot i 0.5 × i seconds after the first.
        /// </summary>
        private IEnumerator RobotAnimationsCoroutine(float ratio)
        {
            var robots = new List<DDRobot>(_activeRobots);

            foreach (var robot in robots)
            {
                robot.StartAnimation();
                yield return new WaitForSeconds(ratio);
            }
        }

        private void OnRobotFinishedLerp(RobotFinishedLerpEvent eventData)
        {
            RemoveRobotFromCurrent(eventData.RobotId);
            
            if (_activeRobots.Count > 0)
            {
                return;
            }
            
            // The callback runs before the global event is raised, and the listener is removed
            // last.
            _onAllRobotsFinishedCallback?.Invoke();
            EventManager.TriggerEvent(new OnAllRobotsFinishedLerping());
            RemoveListeners();
        }

        private void RemoveRobotFromCurrent(int robotId)
        {
            int index = _activeRobots.FindIndex(x => x.Id == robotId);
            Destroy(_activeRobots[index].GameObject);
            _activeRobots.RemoveAt(index);
        }

        private void AddListeners()
        {
            EventManager.AddListener<RobotFinishedLerpEvent>(OnRobotFinishedLerp);
        }

        private void RemoveListeners()
        {
            EventManager.RemoveListener<RobotFinishedLerpEvent>(OnRobotFinishedLerp);
        }
    }
}
