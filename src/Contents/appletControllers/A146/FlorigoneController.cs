/*
 * Lets the player drag this object sideways along a numeric line and shows how good an estimate
 * was through its animator. Start records the current y and hooks the draggable's events. Drag
 * start switches on the subline feedback of the A146Controller's numeric line. Each drag step
 * snaps y back and moves that feedback to the new x, and drag end unlocks the submit button. The
 * position setters move only the transform and leave the feedback where it is.
 */
using Definitions;
using static Contents.AppletControllers.A146.StatementValidator;
using UnityEngine;
using Contents.Tools;

namespace Contents.AppletControllers.A146
{
    public class FlorigoneController : MonoBehaviour
    {
        [SerializeField] private GameObject _gameObject;
        [SerializeField] private Transform _transform;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private ProDraggable _proDraggable;
        [SerializeField] private Animator _animator;
        [SerializeField] private A146Controller _controller;
        
        /// <summary>
        /// Vertical position read when Start runs; every drag step snaps the object back to it, so
        /// dragging changes only x.
        /// </summary>
        private float _position_y;
        
        private const string FLOWER_STATE = "FlowerState";

        public Transform FlorigoneTransform => _transform;
        public GameObject GameObject => _gameObject;
        public ProDraggable Draggable => _proDraggable;
        public RectTransform RectTransform => _rectTransform;

        public void SetInitialPosition(float positionX)
        {
            _transform.position = new Vector3(positionX, _transform.position.y, _transform.position.z);
        }
        
        public float GetPosition()
        {
            return _transform.position.x;
        }
        
        public void SetPosition(float positionX)
        {
            _transform.position = new Vector3(positionX, _transform.position.y, _transform.position.z);
        }
        
        public void SetPosition(Vector3 position)
        {
            _transform.position = position;
        }
        
        /// <summary>
        /// Maps the estimation to the FlowerState animator integer: GREAT gives 2, GOOD 1 and BAD
        /// -1, while any other value keeps the default 0, the same value FlorigoneInitialState
        /// sets.
        /// </summary>
        public void FlorigoneReaction(EstimationType estimation)
        {
            int state = 0;

            switch (estimation)
            {
                case EstimationType.GREAT:
                    state = 2;
                    break;
                case EstimationType.GOOD:
                    state = 1;
                    break;
                case EstimationType.BAD:
                    state = -1;
                    break;
            }
            
            _animator.SetInteger(FLOWER_STATE, state);
        }

        public void FlorigoneInitialState()
        {
            _animator.SetInteger(FLOWER_STATE, 0);
        }

        private void InitializeFlorigone()
        {
            _position_y = _transform.position.y;
            
            _proDraggable.OnDragStartEvent += SetSublineFeedbackStatus;
            _proDraggable.OnDragEvent += MaintainYPosition;
            _proDraggable.OnDragEndEvent += UnlockSubmitButton;
        }
                
        private void MaintainYPosition(GameObject _)
        {
            Vector3 position = _transform.position;
            _transform.position = new Vector3(position.x, _position_y, position.z);
            
            // Runs after the y snap, so the feedback takes the x the object was left at.
            _controller.NumericLineController.SublineFeedbackController.SetPosition(_transform.position.x);
        }

        private void UnlockSubmitButton(GameObject _)
        {
            // The lock check means later drag ends skip calling Unlock once the button is already
            // unlocked.
            if (_controller.SubmitButton.IsLocked)
            {
                _controller.SubmitButton.Unlock();
            }
        }
        
        private void SetSublineFeedbackStatus(GameObject _)
        {
            _controller.NumericLineController.SublineFeedbackController.SetStatus(true);
        }
        
        public void SetDraggableStatus(bool status) => _proDraggable.enabled = status;
        
        private void Start()
        {
            InitializeFlorigone();
        }
    }
}
