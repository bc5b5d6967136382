/*
 * Draggable ball tool for the abacus. Trigger callbacks track which rod the ball is over and
 * highlight that rod. On drop, the ball is parented to the rod's pole if the rod has room, and
 * that parenting is what makes the ball count. Two flags record whether the ball is already seated
 * and whether the drag began over a rod; together they choose the arguments for
 * SetPostEndDragBehaviour. After every drop the widget is asked to recount.
 */
using Contents.Widgets.Abacus;
using Core.ManipulativeZone;
using Core.ManipulativeZone.Tools;
using UnityEngine;

namespace Contents.Widgets.Abacus.Tools
{
    public class AbacusBall : BaseTool
    {
        private AbacusWidgetController _controller;
        private AbacusController _currentAbacus;
        private Camera _mainCamera;

        private bool _insideAbacus;
        private bool _didDragStartFromAbacus;

        public override void OnBeginDrag(GameObject draggedGameObject)
        {
            base.OnBeginDrag(draggedGameObject);

            // Snaps the ball's centre to the pointer. The Vector2 cast sets z to 0; this matches
            // the drag offset being turned off in Start.
            transform.position = (Vector2)_mainCamera.ScreenToWorldPoint(Input.mousePosition);

            // Clearing the flag lets trigger callbacks pick a rod again during this drag.
            _insideAbacus = false;

            if (_currentAbacus != null)
            {
                _didDragStartFromAbacus = true;
                _currentAbacus.UpdateBalls();
            }
            else
            {
                _didDragStartFromAbacus = false;
            }
        }

        public override void OnEndDrag(GameObject draggedGameObject)
        {
            if (_currentAbacus != null)
            {
                // A full rod refuses the ball. A ball that comes from a rod and a new ball get
                // different post-drop settings.
                if (_currentAbacus.CanAddBall)
                {
                    _currentAbacus.Highlight(false);
                    transform.SetParent(_currentAbacus.AbacusType._pole.transform);
                    _insideAbacus = true;

                    if (_didDragStartFromAbacus)
                    {
                        SetPostEndDragBehaviour(false, false);
                    }
                    else
                    {
                        SetPostEndDragBehaviour(false, true);
                    }
                }
                else
                {
                    SetPostEndDragBehaviour(true);
                }
            }
            else
            {
                if (_didDragStartFromAbacus)
                {
                    SetPostEndDragBehaviour(true);
                }
                else
                {
                    SetPostEndDragBehaviour(false);
                }
            }

            base.OnEndDrag(draggedGameObject);

            // Needs _controller to have been set through LinkToWidget first.
            _controller.UpdateNumber();
        }

        public override void LinkToWidget(IWidget widget)
        {
            ((AbacusWidgetController)widget).LinkToolToWidget(this);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Once seated, the ball ignores overlaps with other rods so its rod does not change.
            if (_insideAbacus)
            {
                return;
            }

            // Any collider tagged "abacus" is expected to carry an AbacusController.
            if (collision.CompareTag("abacus"))
            {
                // Moves the highlight from the previous rod to the new one.
                if (_currentAbacus != collision.GetComponent<AbacusController>() && _currentAbacus != null)
                {
                    _currentAbacus.Highlight(false);
                }

                _currentAbacus = collision.GetComponent<AbacusController>();
                _currentAbacus.Highlight(true);
            }
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            // Leaving any collider clears the current rod, not just leaving the rod's collider.
            if (_currentAbacus != null)
            {
                _currentAbacus.Highlight(false);
            }

            _currentAbacus = null;
        }

        public AbacusWidgetController SetController { set { _controller = value; } }

        private void Start()
        {
            // Turning the offset off matches the pointer snapping done in OnBeginDrag.
            _draggable.IsUsingOffset = false;
            _currentAbacus = null;
            _mainCamera = Camera.main;
            _insideAbacus = false;
        }
    }
}
