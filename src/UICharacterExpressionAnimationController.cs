/*
 * Relays a character animation's start and end to subscribers and voices the character through a
 * SoundTextTranslator. OnAnimationStart and OnAnimationEnd raise the matching events with this
 * controller as argument, and the end also deactivates the object. Each voice method picks a
 * random translation id from its array and passes it to the translator's SetImmediate.
 */
using UnityEngine.Events;
using UnityEngine;
using Core.TranslationModule.Components;

/// <summary>
/// Guarantees a SoundTextTranslator exists, so the fallback lookup in Start finds one.
/// </summary>
[RequireComponent(typeof(SoundTextTranslator))]
public class UICharacterExpressionAnimationController : MonoBehaviour
{
    public delegate void CharacterExpressionDelegate(UICharacterExpressionAnimationController characterController);
    public event CharacterExpressionDelegate OnAnimationStartEvent;
    public event CharacterExpressionDelegate OnAnimationEndEvent;

    [SerializeField] private string[] _expressionAudio;
    [SerializeField] private string[] _cheerAudio;
    [SerializeField] private string[] _goodAudio;
    [SerializeField] private string[] _veryGoodAudio;
    [SerializeField] private string[] _lastStepAudio;
    [SerializeField] private SoundTextTranslator _soundTranslator;

    private void Start()
    {
        if(!_soundTranslator)
        {
            _soundTranslator = GetComponent<SoundTextTranslator>();
        }
    }

    public void OnAnimationStart()
    {
        OnAnimationStartEvent?.Invoke(this);
    }

    public void OnAnimationEnd()
    {
        OnAnimationEndEvent?.Invoke(this);
        // Deactivation comes after the event, so handlers run while the object is still active.
        gameObject.SetActive(false);
    }

    public void CharacterStartTalking()
    {
    }

    public void CharacterStopTalking()
    {
    }

    public void PlayCharacterVoice()
    {
        // The integer Random.Range excludes its upper bound: a length of 3 yields 0, 1 or 2. An
        // empty array yields 0 and the index throws.
        PlayAudio(_expressionAudio[Random.Range(0, _expressionAudio.Length)]);
    }

    public void PlayCheerVoice()
    {
        PlayAudio(_cheerAudio[Random.Range(0, _cheerAudio.Length)]);
    }

    public void PlayGoodVoice()
    {
        PlayAudio(_goodAudio[Random.Range(0, _goodAudio.Length)]);
    }

    public void PlayVeryGoodVoice()
    {
        PlayAudio(_veryGoodAudio[Random.Range(0, _veryGoodAudio.Length)]);
    }

    public void PlayLastStepVoice()
    {
        PlayAudio(_lastStepAudio[Random.Range(0, _lastStepAudio.Length)]);
    }

    private void PlayAudio(string id)
    {
        _soundTranslator.SetImmediate(id);
    }
}
