/*
 * Drives one numbered ball in the A19 game. Set fills in the ball's sprite, number, slot and
 * movement target, and wires its button so a click hands the ball to A19Controller.SelectBall.
 * Selection and the three centering moves start through Animator parameters. The Event_ methods
 * set a flag and a start time, which Update then turns into motion toward the target. For a sum,
 * the result text and the explosion sprite are swapped in later by ChangeBallValue and
 * ChangeSprite. Set must run before any movement, because Update reads the origin, target and
 * distance it stores.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace A19
{
    public class Ball : MonoBehaviour
    {
        public int Id { get; set; }
        public bool IsSelected { get; set; }
        public int PositionOccuped { get; set; }
        public bool IsLocked { get; set; }
        
        public Vector3 Position { get => transform.position; set => transform.position = value; }

        /// <summary>
        /// Parses the displayed text, so the number is whatever the label shows; text that is not
        /// an integer yields -1.
        /// </summary>
        public int Value 
        {
            get
            {
                int value;

                if (int.TryParse(_ballValue.text, out value))
                    return value;
                else
                    return -1;
            }

            set => _ballValue.text = value.ToString();
        }
        
        [SerializeField]
        private Image _ballColorImage;
        
        private Sprite _ballExplosionSprite;

        [SerializeField]
        private TextMeshProUGUI _ballValue;
        
        [SerializeField]
        private AudioClip[] _effectsClips;

        private string _finalBallValue;

        [SerializeField]
        private Animator _animator;

        private bool _isMovingToCenterSuma;

        private bool _isMovingToCenterLittle;

        private bool _moveH;

        private bool _isMovingToCenterBig;
        
        private bool _locked;

        private bool _defaultAnimationStatus;

        private bool _helpIsCalling;

        private float _startTime;

        private Transform _target;

        /// <summary>
        /// Placeholder only; Set replaces it with the real distance from the start position to the
        /// target, which scales the speed of all three moves.
        /// </summary>
        private float _totalDistance = 3.3f;
    
        private Vector3 _originPosition;

        public void Set(Sprite bolaColor, Sprite bolaExplota, int value, int id, Vector3 position,int occupedPosition,Transform target)
        {
            Id = id;

            _target = target;

            _ballValue.text = value.ToString();
            
            _ballColorImage.sprite = bolaColor;
            
            _ballExplosionSprite = bolaExplota;
            
            transform.position = position;

            PositionOccuped = occupedPosition;

            _originPosition = position;

            // Update divides elapsed time by this distance, so every ball covers the same 4.5
            // units per second whatever its start point.
            _totalDistance = Vector3.Distance(Position, target.position);

            // The second child must carry a Button, or adding the listener fails.
            var buttonComponent = transform.GetChild(1).GetComponent<Button>();
            buttonComponent.onClick.AddListener(TaskOnClick);
        }

        private void TaskOnClick()
        {
            A19Controller.InstanceA19.SelectBall(this);
        }

        public void Select()
        {
            _animator.SetBool("ActiveSelect",true);
        }

        public void Deselect()
        {
            _animator.SetBool("ActiveSelect",false);
        }

        /// <summary>
        /// The result text is stored now and only shown when ChangeBallValue runs.
        /// </summary>
        public void BallToCenter_suma(string result)
        {
            _finalBallValue = result;   
            _animator.SetTrigger("Summ_toCenter");
        }

        public void BallToCenter_big()
        {
            _animator.SetTrigger("Big_toCenter");
        }

        public void BallToCenter_little()
        {
            _animator.SetTrigger("Little_toCenter");
        }

        public void EndStatement()
        {
            _animator.SetTrigger("OnEndStatement");
        }

        public void ChangeSprite()
        {
            _ballColorImage.sprite = _ballExplosionSprite;
        }

        public void ChangeBallValue()
        {
            _ballValue.text = _finalBallValue;
            Event_GrowSound();
        }

        public void Event_MoveToCenterSuma()
        {
            _isMovingToCenterSuma = true;
            _startTime = Time.time;
        }

        /// <summary>
        /// The inflate flag lives on the shared controller, so when several balls grow together
        /// only the first call plays the clip; the rest stay silent until something clears the
        /// flag.
        /// </summary>
        public void Event_GrowSound()
        {
            if (!A19Controller.InstanceA19.IsInflateSoundPlaying)
            {
                SoundManager.Instance.PlaySoundEffect(_effectsClips[1],1f);
                A19Controller.InstanceA19.IsInflateSoundPlaying = true;
            }
        }
        
        /// <summary>
        /// Same shared-flag rule as the grow sound, using the controller's pop flag and the first
        /// clip.
        /// </summary>
        public void Event_ExplodeSound()
        {
            if (!A19Controller.InstanceA19.IsPopSoundPlaying)
            {
                SoundManager.Instance.PlaySoundEffect(_effectsClips[0],1f);
                A19Controller.InstanceA19.IsPopSoundPlaying = true;
            }
        }

        

        public void Event_DestroyBall()
        {
            Destroy(gameObject);
        }

        public void Event_MoveToCenterLittle()
        {
            _isMovingToCenterLittle = true;
            _startTime = Time.time;
        }
        
        public void Event_MoveToCenterBig()
        {
            _isMovingToCenterBig = true;
            _startTime = Time.time;
        }

        /// <summary>
        /// Only one move runs per frame: the sum move takes precedence over big, and big over
        /// little. With a distance of 3.3, t reaches 1 after about 0.73 s. Vector3.Lerp clamps t to
        /// 1, so the ball lands exactly on the end point and the exact equality checks can succeed.
        /// </summary>
        private void Update()
        {
            if (_isMovingToCenterSuma)
            {
                float elapsedTime = (Time.time - _startTime);
                float jsonLerpSpeed = 4.5f;

                // Apply the adjusted lerp speed to the interpolation factor.
                float t = elapsedTime * jsonLerpSpeed / _totalDistance;

                // Lerp between the start and end positions.
                transform.position = Vector3.Lerp(_originPosition, _target.position, t);

                if (transform.position == _target.position)
                {
                    _isMovingToCenterSuma = false;
                }
            }

            else if (_isMovingToCenterBig)
            { 
                float elapsedTime = (Time.time - _startTime);
                float jsonLerpSpeed = 4.5f;

                float t = elapsedTime * jsonLerpSpeed / _totalDistance;

                transform.position = Vector3.Lerp(_originPosition, (_target.position + new Vector3(0.5f, 0, 0)), t);

                // Subtracting -0.5 is the same half-unit-right offset used in the lerp above, so
                // this matches the exact end point.
                if (transform.position == (_target.position - new Vector3(-0.5f, 0, 0))) {
                    _isMovingToCenterBig = false;
                }
            }

            else if(_isMovingToCenterLittle)
            {
                // Little balls first lerp to half a unit left of the target. Once there, _moveH
                // switches to a slow drift of 0.3 units per second toward 0.7 left; this branch
                // keeps running because its flag is not cleared here.
                if (!_moveH)
                {
                    float elapsedTime = (Time.time - _startTime);
                    float jsonLerpSpeed = 4.5f;
                    float t = elapsedTime * jsonLerpSpeed / _totalDistance;

                    transform.position = Vector3.Lerp(_originPosition, (_target.position - new Vector3(0.5f, 0, 0)), t);
                }
                else
                {
                    transform.position = Vector3.MoveTowards(Position, (_target.position - new Vector3(0.7f, 0, 0)), Time.deltaTime * 0.3f);
                }

                if (transform.position == (_target.position - new Vector3(0.5f, 0, 0)))
                {
                    _moveH = true;
                }
            }
        }

        public class MRelation
        {
            public int _n;
            public int _p;
            public int _m;
        }

    }
}
