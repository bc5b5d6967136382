/*
 * Drives one falling melon that drops from above the middle lane toward the goal position of its
 * current lane. The controller moves it sideways through Move and changes its fall through Speed.
 * On landing it raises OnGoal once, and if it is still active more than 4 seconds later it raises
 * OnGoalFailed. SecondTry sends it back up to its start point, where any lane change made during
 * the climb is applied before it falls again.
 */
using UnityEngine;
using UnityEngine.UI;

public class Melon : MonoBehaviour
{
    [SerializeField]
    private TMPro.TextMeshProUGUI _value;
    [SerializeField]
    private Animator _animator;
    private int _solution;
    [SerializeField]
    private Image _ballColorImage;
    private Sprite _ballExplosionSprite;
    /// <summary>
    /// Lane index from 0 to 2 into _goalPositions and ResultLocations. Set starts every melon in
    /// lane 1.
    /// </summary>
    public int CurrentLocation { get; set; } = 0;
    private Transform[] _goalPositions;
    public bool[] ResultLocations { get; set; }
    public float Speed { get; set; } = 11f;
    private bool _isGoingUp = false;
    private bool _helpUsed = false;
    private bool _isMoving = false;
    private bool _goalReached = false;
    private bool _hasBeenMovedOnGoingUp = false;
    private string _helpText;


    public event Definitions.General.VoidDelegate OnGoal;
    public event Definitions.General.VoidDelegate OnGoalFailed;
    private Vector3 _offset;
    public bool IsMovable { get; set; }
    private Vector2 _lastMousePosition;
    public bool IsActive { get; set; }
    private float _timer;

    [SerializeField]
    private AudioClip[] _clips;

    private Vector3 _originPosition;


    /// <summary>
    /// Must be called before the first Update, which reads _goalPositions. The start point at
    /// height 3 above the middle lane is also where SecondTry returns the melon.
    /// </summary>
    public void Set(string value, Sprite bolaColor, Sprite bolaExplota, int solution, Transform[] goalPositions, bool[] resultLocation, string helpText)
    {
        _value.text = value;
        _ballColorImage.sprite = bolaColor;
        _ballExplosionSprite = bolaExplota;
        _helpText = helpText;
        ResultLocations = resultLocation;
        CurrentLocation = 1;
        _solution = solution;
        _goalPositions = goalPositions;
        transform.position = new Vector3(_goalPositions[1].transform.position.x, 3, 0);
        _originPosition = new Vector3(_goalPositions[1].transform.position.x, 3, 0);
        IsActive = true;
        IsMovable = true;
        _isMoving = true;
        _helpUsed = false;
    }

    /// <summary>
    /// Shows the burst sprite and removes the melon after 2 seconds.
    /// </summary>
    public void Explota()
    {
        _ballColorImage.sprite = _ballExplosionSprite;
        Destroy(gameObject, 2);
    }

    public void SecondTry()
    {
        _isGoingUp = true;
        Speed = 11f;
        _animator.SetTrigger("Suma");
        PlayRebota();
    }

    /// <summary>
    /// While the melon is rising the new lane is only flagged, and Update applies it at the top.
    /// CurrentLocation may already hold the new value, because the controller changes it before
    /// calling.
    /// </summary>
    public void Move(int newLocation)
    {
        if (_isGoingUp == false)
        {
            CurrentLocation = newLocation;
            transform.position = new Vector3(_goalPositions[CurrentLocation].position.x, transform.position.y, transform.position.z);
            SoundManager.Instance.PlaySoundEffect(_clips[2], 1, true);
        }
        else
        {
            _hasBeenMovedOnGoingUp = true;
        }
    }

    public void Event_suma()
    {
        _value.text = _helpText;
    }

    public void PlayRebota()
    {
        SoundManager.Instance.PlaySoundEffect(_clips[0], 1, true);
    }

    public void PlayPartido()
    {
        SoundManager.Instance.PlaySoundEffect(_clips[1], 1, true);
    }

    public void PlaySlideEffect()
    {
        SoundManager.Instance.PlaySoundEffect(_clips[2], 1, true);
    }
    private void Update()
    {
        // A disabled melon, such as one that has burst, does nothing.
        if (IsActive == false || (IsActive == false && _helpUsed == true))
            return;

        if (_isGoingUp == false)
        {
            // Falls until it is within one unit above the height of lane 0's goal.
            if (transform.position.y > _goalPositions[0].position.y + 1)
            {
                transform.position = Vector3.MoveTowards(transform.position, _goalPositions[CurrentLocation].position, Time.deltaTime * Speed);
            }
            else
            {
                if (OnGoal != null && _goalReached == false)
                {
                    _goalReached = true;
                    _animator.SetTrigger("Static");
                    OnGoal.Invoke();
                }
                _timer += Time.deltaTime;
                // Once 4 seconds have passed since landing, OnGoalFailed fires on each frame while
                // _timer mod 60 stays above 4.
                if (_timer % 60 > 4)
                {
                    Debug.Log("-------OnGoalEventHasFailed");
                    OnGoalFailed.Invoke();
                }
            }
        }
        else
        {
            // Rising resets the landed timer and climbs at a fixed speed of 20.
            _timer = 0;
            if (transform.position != _originPosition)
            {
                transform.position = Vector3.MoveTowards(transform.position, _originPosition, Time.deltaTime * 20);
            }
            else
            {
                _animator.SetTrigger("Move");
                _isGoingUp = false;
                _goalReached = false;
                _helpUsed = true;
                Speed = 11f;
                // Applies a lane change that was requested during the climb.
                if (_hasBeenMovedOnGoingUp)
                {
                    Move(CurrentLocation);
                    _hasBeenMovedOnGoingUp = false;
                }
            }
        }
    }
}
