namespace Contents.AppletControllers.DistributionDivision {
using System.Collections;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Shows a translated help text, plays its audio and hides itself afterwards.
/// </summary>
public class A70HelpBaffle : MonoBehaviour {
    private const float DEFAULT_BAFFLE_OPEN_TIME_IN_SECONDS = 5f;

    [SerializeField]
    private GameObject _gameObject;

    [SerializeField] private TextTranslator _textTranslator = default;
    [SerializeField] private SoundTranslator _soundTranslator = default;

    private UnityAction _onAudioFinishedCallback;

    public void SetText(string id, string[] parameters = null, UnityAction onAudioFinishedCallback = null) {
        _onAudioFinishedCallback = onAudioFinishedCallback;
        _gameObject.SetActive(true);
        // The subscription is removed only after playback ends, so calling SetText again before
        // that stacks handlers.
        _soundTranslator.OnClipsAreUpdated += TriggerOnHelpClipsUpdatedCoroutine;
        _textTranslator.SetImmediate(id, parameters);
    }

    private void TriggerOnHelpClipsUpdatedCoroutine() {
        StartCoroutine(OnHelpClipsUpdated(_onAudioFinishedCallback));
    }

    private IEnumerator OnHelpClipsUpdated(UnityAction onAudioFinishedCallback) {
        _soundTranslator.Play();
        // Short clips keep the baffle open 5 s; longer ones stay for the clip length plus 1 s,
        // e.g. 4 s gives 5 s.
        yield return new WaitForSeconds(_soundTranslator.ClipsDuration <= 3f
            ? DEFAULT_BAFFLE_OPEN_TIME_IN_SECONDS
            : _soundTranslator.ClipsDuration + 1);
        _gameObject.SetActive(false);
        onAudioFinishedCallback?.Invoke();
        _soundTranslator.OnClipsAreUpdated -= TriggerOnHelpClipsUpdatedCoroutine;
    }
}
}
