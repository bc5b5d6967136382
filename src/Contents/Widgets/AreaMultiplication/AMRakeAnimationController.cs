/*
 * Creates and removes rake views under a shared anchor, and plays one looping movement animation
 * at a time with a coroutine. Every rake made by CreateRake, including the animated one, is kept
 * in a list so that Reset, also run on destroy, can remove it. The animation moves a greyed rake
 * from origin to destination and fades it out over the last part of the trip, then starts again.
 * It repeats until StopMovementAnimation is called or the rake is destroyed. A separate element
 * list, handed in by the caller, gets its shadow switched on or off.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.AreaMultiplication
{
    public class AMRakeAnimationController : MonoBehaviour
    {
        [SerializeField] private AMRakeView _rakeViewPrefab;
        [SerializeField] private RectTransform _rakesAnchor;
        /// <summary>
        /// Seconds for one pass of the movement animation.
        /// </summary>
        [SerializeField] private int _rakeTravelTimeInSeconds;
        /// <summary>
        /// Fraction of each pass after which the moving rake starts to fade.
        /// </summary>
        [SerializeField, Range(0, 1)] private float _movementPercentageToStartDisablingAlpha;

        private List<AMRakeView> _instantiatedNonAnimationRakeViews;
        private Coroutine _movementAnimationCoroutine;
        private float _animationElapsedTime;
        private AMRakeView _movingAnimationRakeView;
        private AMRakeView _staticAnimationRakeView;
        private List<AMGridElement> _animatedRakeAffectedElements;

        public void Init()
        {
            // The prefab is hidden because each new rake is cloned from it; every clone is shown
            // explicitly.
            _rakeViewPrefab.Hide();
            _instantiatedNonAnimationRakeViews = new List<AMRakeView>();
        }

        public AMRakeView CreateRake(Vector2 newPosition, AMRakeView.VisibilityType visibilityType)
        {
            // Created inside _rakesAnchor without keeping world position, and then placed by
            // setting its anchor's world position.
            var rakeView = _rakeViewPrefab.gameObject.InstantiateAndGet<AMRakeView>(_rakesAnchor, false);
            rakeView.RakeAnchor.position = newPosition;
            rakeView.ChangeMode(visibilityType);
            rakeView.Show();

            switch (visibilityType)
            {
                case AMRakeView.VisibilityType.Normal:
                    // Normal rakes go last among siblings so they draw on top, and greyed rakes go
                    // first so they draw behind.
                    rakeView.transform.SetAsLastSibling();
                    break;
                case AMRakeView.VisibilityType.Greyed:
                    rakeView.transform.SetAsFirstSibling();
                    break;
            }

            _instantiatedNonAnimationRakeViews.Add(rakeView);
            return rakeView;
        }

        public void StartMovementAnimation(Vector2 origin, Vector2 destination)
        {
            // A second start while one runs is ignored; StopMovementAnimation must come first.
            if (_movementAnimationCoroutine == null)
            {
                // The moving rake also joins the list of created rakes, so Reset destroys it as
                // well.
                _movingAnimationRakeView = CreateRake(origin, AMRakeView.VisibilityType.Greyed);
                _movementAnimationCoroutine = StartCoroutine(MovementAnimation(_movingAnimationRakeView, origin, destination));
            }
        }

        public void StopMovementAnimation()
        {
            if (_movementAnimationCoroutine != null)
            {
                StopCoroutine(_movementAnimationCoroutine);
                
                if (_movingAnimationRakeView != null)
                {
                    Destroy(_movingAnimationRakeView.gameObject);
                }
                
                if (_staticAnimationRakeView != null)
                {
                    Destroy(_staticAnimationRakeView.gameObject);
                }
                
                // Clearing the handle lets a later StartMovementAnimation begin a fresh animation.
                _movementAnimationCoroutine = null;
            }
        }

        public void Reset()
        {
            if (_instantiatedNonAnimationRakeViews != null)
            {
                foreach (var rakeView in _instantiatedNonAnimationRakeViews)
                {
                    if (rakeView != null)
                    {
                        Destroy(rakeView.gameObject);
                    }
                }
                
                _instantiatedNonAnimationRakeViews.Clear();
            }

            if (_movingAnimationRakeView != null)
            {
                Destroy(_movingAnimationRakeView.gameObject);
            }
            
            if (_staticAnimationRakeView != null)
            {
                Destroy(_staticAnimationRakeView.gameObject);
            }
            
            // The stored list is the caller's own instance, so this empties the caller's list too.
            _animatedRakeAffectedElements?.Clear();
        }

        public void SetRakeAnimationAffectedElements(List<AMGridElement> animatedRakeAffectedElements)
        {
            // Keeps the reference, not a copy; later changes by the caller show up in the shadow
            // toggles.
            _animatedRakeAffectedElements = animatedRakeAffectedElements;
        }

        public void EnableShadowOnAffectedElements()
        {
            if (_animatedRakeAffectedElements != null)
            {
                foreach (var element in _animatedRakeAffectedElements)
                {
                    element.IsShadowed = true;
                }
            }
        }

        public void DisableShadowOnAffectedElements()
        {
            if (_animatedRakeAffectedElements != null)
            {
                foreach (var element in _animatedRakeAffectedElements)
                {
                    element.IsShadowed = false;
                }
            }
        }

        private void OnDestroy()
        {
            Reset();
        }

        private IEnumerator MovementAnimation(AMRakeView rakeView, Vector2 origin, Vector2 destination)
        {
            _animationElapsedTime = 0;
            // Runs until the rake's anchor is destroyed, which Unity reports as null, or until the
            // coroutine is stopped.
            while (rakeView.RakeAnchor != null)
            {
                var fraction = _animationElapsedTime / _rakeTravelTimeInSeconds;
                rakeView.RakeAnchor.position = Vector2.Lerp(origin, destination, fraction);
                if (fraction >= _movementPercentageToStartDisablingAlpha)
                {
                    // Fades over the remaining time; e.g. 2 s travel with threshold 0.5 at 1.5 s
                    // elapsed gives fraction 0.75 and alpha Lerp(1, 0, (1.5 - 1) / (2 - 1)) = 0.5.
                    rakeView.SetGroupAlpha(Mathf.Lerp(1, 0,
                        (_animationElapsedTime - _rakeTravelTimeInSeconds * _movementPercentageToStartDisablingAlpha) /
                        (_rakeTravelTimeInSeconds -
                         _rakeTravelTimeInSeconds * _movementPercentageToStartDisablingAlpha)));
                }

                yield return null;
                // The check happens after the frame has rendered the end position, then the pass
                // restarts from the origin at full alpha.
                if (fraction >= 1)
                {
                    _animationElapsedTime = 0;
                    rakeView.SetGroupAlpha(1);
                }
                else
                {
                    _animationElapsedTime += Time.deltaTime;
                }
            }
        }
    }
}
