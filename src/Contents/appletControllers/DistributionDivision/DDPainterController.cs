/*
 * Glides a painter transform between its starting position and a grid target over _duration
 * seconds, and raises one event on each arrival. Starting a new move stops the one still running,
 * so only the latest move ever raises its event.
 */
using System.Collections;
using Core.EventManager;
using UnityEngine;

namespace Contents.AppletControllers.DistributionDivision
{
    /// <summary>
    /// Moves the painter to the grid, where it receives the selected objects (PainterCycleCompleted),
    /// and back to its origin, after which its animation is over (PainterCompletedAnimation).
    /// </summary>
    public class DDPainterController : MonoBehaviour
    {
        [SerializeField] private Transform _painter;
        [SerializeField] private Transform _gridTarget;
        [SerializeField] private float _duration = 0.5f;

        private Vector3 _origin;
        private bool _hasOrigin;
        private Coroutine _moving;

        /// <summary>
        /// Falls back to this object's own transform when no painter is assigned.
        /// </summary>
        private Transform Painter => _painter != null ? _painter : transform;

        public void MovePainterToGrid()
        {
            // Only the first trip records the origin. Later trips to the grid therefore still
            // return to where the painter first stood.
            if (!_hasOrigin)
            {
                _origin = Painter.position;
                _hasOrigin = true;
            }

            Move(_gridTarget != null ? _gridTarget.position : Painter.position, new PainterCycleCompleted());
        }

        public void PainterToOrigin()
        {
            // With no trip to the grid yet, there is no origin, so the painter stays where it is.
            // The event still fires after _duration.
            Move(_hasOrigin ? _origin : Painter.position, new PainterCompletedAnimation());
        }

        private void Move(Vector3 target, GameEvent onArrival)
        {
            if (_moving != null)
            {
                StopCoroutine(_moving);
            }

            _moving = StartCoroutine(MoveCoroutine(target, onArrival));
        }

        private IEnumerator MoveCoroutine(Vector3 target, GameEvent onArrival)
        {
            var start = Painter.position;
            // If _duration is zero or less, the loop is skipped and the painter jumps straight to
            // the target.
            for (float t = 0; t < _duration; t += Time.deltaTime)
            {
                Painter.position = Vector3.Lerp(start, target, t / _duration);
                yield return null;
            }

            Painter.position = target;
            _moving = null;
            EventManager.TriggerEvent(onArrival);
        }
    }
}
