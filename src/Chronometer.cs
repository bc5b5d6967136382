/*
 * Animates a countdown dial: the fill image and arrow run from empty to full over a given time
 * while the fill color fades through three colors. On timeout it optionally shakes, optionally
 * rewinds, and raises OnTimeOutEvent. _timerCoroutine holds whichever of the timer or rewind is
 * running, so a new PlayTimer or ResetTimerAfterWait can stop it. _colorSequenceState is shared by
 * both directions, so each threshold fades once on the way up and once on the way back.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Chronometer : MonoBehaviour
{
    private enum ColorSequences
    {
        First =1,
        Second = 2,
        Third = 3
    }
    public delegate void OnTimeOut();
    public event OnTimeOut OnTimeOutEvent;

    [Space(5f)]
    [SerializeField] private Color32 _timerColor01;
    [SerializeField] private Color32 _timerColor02;
    [SerializeField] private Color32 _timerColor03;

    [Space(20f)]
    [SerializeField] private Image _fillImage;
    [SerializeField] private RectTransform _arrowPivot;
    [SerializeField] private Animator _chronometerAnimator;

    private bool _timerPaused;
    private Coroutine _timerCoroutine;
    private Coroutine _fadeCoroutine;

    private const float RESET_TIME = 1f;
    private const string SHAKE_TRIGGER = "Shake";
    /// <summary>
    /// Fill fractions at which the color moves from the first to the second and from the second to
    /// the third color.
    /// </summary>
    private const float TIMER_COLOR2_LIMIT = 0.5f;
    private const float TIMER_COLOR3_LIMIT = 0.87f;
    private const float FADE_COLOR_CHANGE_DURATION = 0.25f;

    private ColorSequences _colorSequenceState = ColorSequences.First;

    [SerializeField] private bool _enableAnimations = true;
    [SerializeField] private bool _autoResetTimer = true;

    #region Public Functions

    /// <summary>
    /// Stops a pending fade and sets the first color. The full state reset (pause off, fill 1,
    /// arrow upright, color stage First) happens only when a previous timer or rewind handle is
    /// held.
    /// </summary>
    public void PlayTimer(float time)
    {
        if (_fadeCoroutine != null)
        {
            StopCoroutine(_fadeCoroutine);
            _fadeCoroutine = null;
        }

        ChangeFillColor(_timerColor01);

        if (_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
            ResetChronometer();
        }

        _timerCoroutine = StartCoroutine(Timer(time));
    }

    /// <summary>
    /// Only Timer reads this flag; the rewind keeps running while paused.
    /// </summary>
    public void PauseTimer(bool pause = true)
    {
        _timerPaused = pause;
    }

    public void ResetTimerAfterWait(float waitSeconds = 1)
    {
        if(_timerCoroutine != null)
        {
            StopCoroutine(_timerCoroutine);
        }

        _timerCoroutine = StartCoroutine(ResetTimerAfterSeconds(waitSeconds));
    }
    #endregion

    #region Private Functions

    private IEnumerator Timer(float totalTime)
    {
        float elapsedTime = 0f;
        _fillImage.fillAmount = 0f;

        while (elapsedTime < totalTime)
        {
            elapsedTime += Time.deltaTime;
            _fillImage.fillAmount = elapsedTime / totalTime;
            _arrowPivot.localRotation = Quaternion.Euler(0, 0, -_fillImage.fillAmount * 360);

            // Example with a 10 s timer: the fill passes 0.5 at 5 s, starting the fade to the
            // second color, and passes 0.87 at 8.7 s, starting the fade to the third.
            if (_fillImage.fillAmount > TIMER_COLOR2_LIMIT && _fillImage.fillAmount < TIMER_COLOR3_LIMIT &&
                _colorSequenceState == ColorSequences.First)
            {
                _colorSequenceState = ColorSequences.Second;
                _fadeCoroutine = StartCoroutine(LerpColorCoroutine(_timerColor01, _timerColor02, _fillImage));
            }
            else if (_fillImage.fillAmount > TIMER_COLOR3_LIMIT && _colorSequenceState == ColorSequences.Second)
            {
                _colorSequenceState = ColorSequences.Third;
                _fadeCoroutine = StartCoroutine(LerpColorCoroutine(_timerColor02, _timerColor03, _fillImage));
            }

            // Time is added only before this wait, so paused frames do not advance elapsedTime.
            while (_timerPaused)
            {
                yield return null;
            }

            yield return null;
        }
        if(_enableAnimations)
        {
            _chronometerAnimator.SetTrigger(SHAKE_TRIGGER);
        }
        
        if(_autoResetTimer)
        {
            // Stored in the shared handle so a later PlayTimer or ResetTimerAfterWait can stop the
            // rewind. Its first frame runs inside StartCoroutine, before the event below fires.
            _timerCoroutine = StartCoroutine(ResetTimer(RESET_TIME));
        }

        OnTimeOutEvent?.Invoke();
    }

    private IEnumerator ResetTimer(float resetTime)
    {
        float elapsedTime = 0f;
        float fillAmount = _fillImage.fillAmount;
        while (elapsedTime < resetTime)
        {
            elapsedTime += Time.deltaTime;
            // Drains one full turn per resetTime seconds from wherever the fill stood; from 1 it
            // reaches 0 after 1 s.
            _fillImage.fillAmount = fillAmount - (elapsedTime / resetTime);
            _arrowPivot.localRotation = Quaternion.Euler(0, 0, -_fillImage.fillAmount * 360);

            // Mirror of the forward thresholds, fading back through the second color to the first.
            if (_fillImage.fillAmount < TIMER_COLOR3_LIMIT && _colorSequenceState == ColorSequences.Third)
            {
                _colorSequenceState = ColorSequences.Second;
                _fadeCoroutine = StartCoroutine(LerpColorCoroutine(_timerColor03, _timerColor02, _fillImage));
            }
            else if (_fillImage.fillAmount < TIMER_COLOR2_LIMIT && _colorSequenceState == ColorSequences.Second)
            {
                _colorSequenceState = ColorSequences.First;
                _fadeCoroutine = StartCoroutine(LerpColorCoroutine(_timerColor02, _timerColor01, _fillImage));
            }

            yield return null;
        }

        _chronometerAnimator.ResetTrigger(SHAKE_TRIGGER);
    }

    /// <summary>
    /// t advances by deltaTime / 0.25, so a fade spans about a quarter second of frames.
    /// </summary>
    private IEnumerator LerpColorCoroutine(Color32 origin, Color32 end, Image target)
    {
        float t = 0;
        while (t < 1)
        {
            target.color = Color.LerpUnclamped(origin, end, t);
            yield return new WaitForEndOfFrame();
            t += Time.deltaTime / FADE_COLOR_CHANGE_DURATION;
        }
    }

    private IEnumerator ResetTimerAfterSeconds(float waitSeconds)
    {
        yield return new WaitForSeconds(waitSeconds);
        // The wait and the rewind run as one coroutine under the same handle.
        yield return ResetTimer(RESET_TIME);
    }

    private void ChangeFillColor(Color32 color)
    {
        _fillImage.color = color;
    }

    private void ResetChronometer()
    {
        _timerPaused = false;
        _fillImage.fillAmount = 1f;
        _arrowPivot.localRotation = Quaternion.identity;
        _chronometerAnimator.ResetTrigger(SHAKE_TRIGGER);
        _colorSequenceState = ColorSequences.First;
    }
    #endregion

}
