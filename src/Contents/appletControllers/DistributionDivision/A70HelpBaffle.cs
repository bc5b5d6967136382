/*
 * Shows a translated help text in a baffle, plays its audio once the sound translator has updated
 * its clips, and then waits. The wait is five seconds for clips of three seconds or less, and
 * otherwise the clip duration plus one second, so 7 s of audio keeps it open for 8 s. The callback
 * passed to SetText runs when that wait ends.
 */
namespace Contents.AppletControllers.DistributionDivision {
using System.Collections;
using Core.TranslationModule.Components;
using UnityEngine;
using UnityEngine.Events;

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
        // The handler removes itself when the clips arrive, so calling SetText again during
        // playback does not stack handlers.
        _soundTranslator.OnClipsAreUpdated += TriggerOnHelpClipsUpdatedCoroutine;
        _textTranslator.SetImmediate(id, parameters);
    }

    private void TriggerOnHelpClipsUpdatedCoroutine() {
        _soundTranslator.OnClipsAreUpdated -= TriggerOnHelpClipsUpdatedCoroutine;
        // The callback is captured as it is at this moment. The coroutine later compares it with
        // whatever SetText has stored since.
        StartCoroutine(OnHelpClipsUpdated(_onAudioFinishedCallback));
    }

    private IEnumerator OnHelpClipsUpdated(UnityAction onAudioFinishedCallback) {
        _soundTranslator.Play();
        yield return new WaitForSeconds(_soundTranslator.ClipsDuration <= 3f
            ? DEFAULT_BAFFLE_OPEN_TIME_IN_SECONDS
            : _soundTranslator.ClipsDuration + 1);
        // A newer text keeps the baffle open until its own playback ends.
        if (onAudioFinishedCallback == _onAudioFinishedCallback)
            _gameObject.SetActive(false);
        onAudioFinishedCallback?.Invoke();
    }
}
}
