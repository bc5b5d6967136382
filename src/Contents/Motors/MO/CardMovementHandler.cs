/*
 * Moves a card's local position either instantly or through an eased coroutine run on the card's
 * MonoBehaviour. Starting a move stops the previous one first, so at most one move coroutine runs
 * per card.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MO
{
    public class CardMovementHandler
    {
        private const float MOVE_SPEED = 5f;
        /// <summary>
        /// Distance, in local units, under which the eased move stops and snaps to the target.
        /// </summary>
        private const float LERP_MARGIN = 1f;
        
        private Coroutine _cardMovement;
        private MonoBehaviour _coroutineHolder;

        private Transform _transform;

        public CardMovementHandler(Transform transform, MonoBehaviour coroutineHolder)
        {
            _transform = transform;
            _coroutineHolder = coroutineHolder;
        }

        public void MoveToPosition(Vector3 targetPosition, Action endAction = null)
        {
            StopCardMovement();
            _cardMovement = _coroutineHolder.StartCoroutine(LerpToPosition(targetPosition, endAction));
        }

        private IEnumerator LerpToPosition(Vector3 targetPosition, Action endAction)
        {
            while (Vector3.Distance(_transform.localPosition, targetPosition) > LERP_MARGIN)
            {
                // Each frame covers MOVE_SPEED * deltaTime of the remaining gap, about 8.3% at 60
                // fps. A 100-unit gap therefore shrinks below 1 unit in roughly 53 frames.
                _transform.localPosition = Vector3.Lerp(_transform.localPosition, targetPosition, MOVE_SPEED * Time.deltaTime);
                yield return null;
            }
            // The final snap removes the residual gap below LERP_MARGIN. endAction runs only when
            // the loop finishes, never when the move is stopped.
            _transform.localPosition = targetPosition;
            endAction?.Invoke();
        }

        public void SnapToPosition(Vector3 targetPosition)
        {
            _transform.localPosition = targetPosition;
        }

        public void StopCardMovement()
        {
            // Stops the last started move if there is one. The stopped move's endAction does not
            // run.
            if (_cardMovement != null) _coroutineHolder.StopCoroutine(_cardMovement);
        }
    }
}
