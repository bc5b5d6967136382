/*
 * A Unity UI ball that shows a number in its text and a sprite, keeps an id and an occupied slot,
 * and moves itself to a target position. MoveBall records the start point, distance and start
 * time, then locks the ball. Update then lerps it each frame until it reaches the target, then
 * unlocks it. A static counter shared by all balls tracks how many are moving, and the stop event
 * fires only when the last moving ball arrives.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class BallController : MonoBehaviour
{
    [SerializeField] private Image _ballImage;
    [SerializeField] private TextMeshProUGUI _ballText;
    [SerializeField] private GridLayoutGroup _grid;
    [SerializeField] private RectTransform[] _bars;
    
    private int _id;
    private int _occupedPosition;
    private bool _readyToBeDestroyed;
    private bool _isLocked;
    private float _totalDistance;
    private float _startTime;
    private Vector3 _originPosition;
    private Vector3 _currentPosition;
    private Vector3 _targetPosition;
    /// <summary>
    /// Shared by every instance: MoveBall increments it, Update decrements it on arrival, and
    /// IsSomeBallMoving reads it.
    /// </summary>
    private static int _numOfMovingBalls;

    public int Id
    {
        get => _id;
        set => _id = value;
    }
    
    public bool IsMoving { get; private set; }
    
    public bool IsInteractable { get; set; } = true;
    public bool IsSelected { get; set; }

    public int PositionOccuped
    {
        get => _occupedPosition;
        set
        {
            _occupedPosition = value;

            if (TryGetComponent(out Effects.EndlessRotation rotation))
            {
                // The rotation runs only while the ball occupies a slot; setting -1 turns it off.
                rotation.enabled = value != -1;
            }
        }
    }

    public bool IsReadyToBeDestroyed
    {
        get => _readyToBeDestroyed;
        set => _readyToBeDestroyed = value;
    }

    public Vector3 Position
    {
        get => transform.position;
        set => transform.position = value;
    }

    public Vector3 OriginPosition
    {
        get => _originPosition;
        set => _originPosition = value;
    }

    public int Value
    {
        get
        {
            var value = 0;
            // The value lives only in the displayed text, so text that is not a number reads back
            // as -1.
            var result = int.TryParse(_ballText.text, out value);

            return result ? value : -1;
        }
        set => _ballText.text = value.ToString();
    }

    public bool IsLocked
    {
        get => _isLocked;
        set => _isLocked = value;
    }

    public TextMeshProUGUI TMPro => _ballText;
    public GridLayoutGroup Grid => _grid;
    public Image ImageInside => _ballImage;
    public RectTransform[] Bars => _bars;
    public Image ParentImage { get; private set; }
    public static bool IsSomeBallMoving => _numOfMovingBalls != 0;

    private void Start()
    {
        _isLocked = false;
        IsMoving = false;
        _readyToBeDestroyed = false;

        ParentImage = GetComponent<Image>();
    }

    public void Set(Sprite ballSprite, int value, int id, Vector3 originPosition, int occupedPosition)
    {
        _id = id;
        _ballText.text = value.ToString();
        _ballImage.sprite = ballSprite;
        _occupedPosition = occupedPosition;
        _originPosition = originPosition;
        _isLocked = false;
        IsInteractable = true;
    }

    public void Select()
    {
        GetComponent<Animator>().SetBool("ActiveSelect",true); 
    }

    public void Deselect()
    {
        GetComponent<Animator>().SetBool("ActiveSelect",false);
    }

    public delegate void BallDelegate(BallController ball);

    public event Definitions.General.VoidDelegate OnBallIsMoving;
    public event BallDelegate OnBallHasStoped;

    public void MoveBall(Vector3 targetPosition)
    {
        // MoveBall sets this lock, so a moving ball ignores new targets until Update clears the
        // lock on arrival.
        if (_isLocked) return;

        _currentPosition = gameObject.transform.position;
        _targetPosition = targetPosition;
        _totalDistance = Vector3.Distance(Position, _targetPosition);

        OnBallIsMoving?.Invoke();
        _isLocked = true;
        IsMoving = true;
        _numOfMovingBalls++;
        _startTime = Time.time;
    }

    public void ChangeSprite(Sprite newSprite)
    {
        _ballImage.sprite = newSprite;
    }

    public void ChangeValue(int newValue)
    {
        Value = newValue;
    }

    private void Update()
    {
        if (IsMoving)
        {
            // This gives a speed of 4 units per second. For example, 0.5 s into a move of distance
            // 4, elapsedTime is 2 and lerpRate is 0.5.
            var elapsedTime = (Time.time - _startTime) * 4;
            // Lerp clamps the rate at 1, so the position ends exactly on the target. With zero
            // distance, the rate is 0 and the position equals the start, which is already the
            // target, so the move ends on the first frame.
            var lerpRate = _totalDistance != 0 ? elapsedTime / _totalDistance : 0;

            transform.position = Vector3.Lerp(_currentPosition, _targetPosition, lerpRate);

            if (transform.position == _targetPosition)
            {
                IsMoving = false;
                _numOfMovingBalls -= 1;
                _isLocked = false;

                // While other balls are still moving, this arrival raises no event; only the last
                // ball to stop raises it and passes itself.
                if (_numOfMovingBalls == 0)
                {
                    OnBallHasStoped?.Invoke(this);
                }
            }
        }
    }
}
