/*
 * Shows a translated statement text and calls back once its audio is ready and has had time to
 * play. SetStatementText sets the text immediately, stores the callback and subscribes to the
 * sound translator's clips-updated event. The next notification unsubscribes and starts a timed
 * coroutine, stopping any earlier one first. Only the most recently passed callback is kept.
 */
using System.Collections;
using Core.TranslationModule.Components;
using Core.UI.Components;
using UnityEngine;
using UnityEngine.Events;

namespace Contents.AppletControllers.DistributionDivision {
    public class A70StatementTextWithCallback {
        /// <summary>
        /// Wait used when the clips last 3 seconds or less.
        /// </summary>
        private const float DEFAULT_TEXT_OPEN_TIME_IN_SECONDS = 5f;
        private UnityAction _onClipsAreUpdatedCallback;
        private UIStatementTextComponent StatementTextComponent { get; }
        private MonoBehaviour MonoBehaviour { get; }

        private Coroutine _soundTranslatorCoroutine;

        public A70StatementTextWithCallback(MonoBehaviour monoBehaviour, UIStatementTextComponent statementTextComponent)
        {
            MonoBehaviour = monoBehaviour;
            StatementTextComponent = statementTextComponent;
        }

        public void SetStatementText(string id, string[] parameters, UnityAction callback)
        {
            _onClipsAreUpdatedCallback = callback;
            StatementTextComponent.Translator.SetImmediate(id, parameters);
            // Subscribed after SetImmediate returns, so only a clips update raised after that call
            // is handled.
            StatementTextComponent.SoundTranslator.OnClipsAreUpdated += OnClipsAreUpdatedStartCoroutine;
        }
        
        private void OnClipsAreUpdatedStartCoroutine() {
            // Stopping a pending wait keeps a single callback timer running.
            if (_soundTranslatorCoroutine != null) {
                MonoBehaviour.StopCoroutine(_soundTranslatorCoroutine);
            }
            _soundTranslatorCoroutine = MonoBehaviour.StartCoroutine(OnClipsAreUpdatedCallback());
        }

        private IEnumerator OnClipsAreUpdatedCallback()
        {
            StatementTextComponent.SoundTranslator.OnClipsAreUpdated -= OnClipsAreUpdatedStartCoroutine;
            // Example: 2-second clips wait 5 seconds, and 6-second clips wait 7.
            yield return new WaitForSeconds(StatementTextComponent.SoundTranslator.ClipsDuration <= 3f ? DEFAULT_TEXT_OPEN_TIME_IN_SECONDS : 
                StatementTextComponent.SoundTranslator.ClipsDuration + 1f);
            // A null callback passed to SetStatementText throws here.
            _onClipsAreUpdatedCallback.Invoke();
        }
    }
}
