/*
 * Shows translated statement text in a bubble that resizes to its content, plays the matching
 * voice clip and closes itself after a timeout. A text update from the attached `TextTranslator`
 * enters through the `Text` setter. If the bubble is already open, it animates closed for 0.5
 * seconds and then reopens with the new text. `Update` resizes the box each frame and counts idle
 * time while no voice is playing. At `TimeToClose` it either closes the bubble or switches the
 * translator to its micro statement. The `TextTranslator` and `SoundTranslator` are fetched from
 * the same GameObject in `Awake`, so both must be present.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.TranslationModule.Components;
using static Definitions.General;
using TMPro;
using UnityEngine;

namespace Core.UI.Components
{
    public class UIStatementTextComponent : UIComponent
    {
        [System.Serializable]
        public struct TextInputs
        {
            [SerializeField] private bool _fixed;
            [SerializeField] private int _timeToClose;

            public bool Fixed => _fixed;
            public int TimeToClose => _timeToClose;
        }

        private TextInputs _textInputs;

        [SerializeField] private TextMeshProUGUI _textToSize = null;
        [SerializeField] private RectTransform _rect = null;
        [SerializeField] private Animator _animator = null;

        /// <summary>
        /// `_isShowed` starts as true, so the very first text goes through the close-then-reopen
        /// path.
        /// </summary>
        private bool _isShowed = true, _autoPlay = true, _autoDot = false;
        private string _lastText;
        private bool _textSet = false;
        /// <summary>
        /// `_autoClose` is 0 while the countdown runs. It becomes 1 when the micro statement is
        /// triggered, steps to 2 on the next text update and back to 0 on the one after, so the
        /// countdown is skipped across those two updates.
        /// </summary>
        private int _autoClose;
        private bool _lastTextIsMicroStatement;
        private const float WIDTH = 1050;
        private const float HEIGHT = 70;
        /// <summary>
        /// Box sizing is a 150 base width plus 18 per character, and 38 extra height per line
        /// beyond the first.
        /// </summary>
        private const float LINE_HEIGHT_AUGMENT = 38;
        private const float LINE_WIDTH_AUGMENT = 18;
        private const string DOT = ".";
        
        private TextTranslator _attachedTextTranslator;
        private SoundTranslator _attachedSoundTranslator;
        private Vector2 _textBoxRect;

        private string _totalText;
        private string _resumeText;
        private float _counter;
        private bool _isFirstSet;
        private readonly int _openAnimatorBool = Animator.StringToHash("open");
        /// <summary>
        /// If text ends in one of these characters, AutoDot does not append a period.
        /// </summary>
        private readonly List<char> _nonLineEndingChars = new List<char>()
        {
            '?',
            '!',
            '.',
            ',',
            ':',
            ';'
        };
        private StatementText _lastStatementText = null;
        /// <summary>
        /// One cached 0.5 second wait is shared by both closing coroutines.
        /// </summary>
        private readonly WaitForSeconds _closePanelWaitTime = new WaitForSeconds(0.5f);
        private Coroutine _microStatementCoroutine = null;
        /// <summary>
        /// Incremented by every `Show`, so a pending close can tell whether the bubble was reopened
        /// during its wait.
        /// </summary>
        private int _showCount;

        public event VoidDelegate OnSoundReadyToPlay;
        
        public bool AutoPlay { set { _autoPlay = value; } }
        public bool AutoDot { set { _autoDot = value; } }
        public TextTranslator Translator => _attachedTextTranslator;
        public SoundTranslator SoundTranslator => _attachedSoundTranslator;
        
        public string Text
        {
            get => _totalText;

            private set
            {
                // An empty string is ignored entirely, so the bubble is neither closed nor shown.
                if(value == string.Empty) return;

                _totalText = value;
                _isFirstSet = true;
                if (!_isShowed)
                {
                    // With AutoDot on, "Hello" is displayed as "Hello.", while "Hello?" is left as
                    // is. The period goes only into the displayed text, not into `_totalText`.
                    if (_autoDot)
                    {
                        var lastChar = value[value.Length - 1];
                        if (CanTextEndInPoint(lastChar)) _textToSize.text = value + DOT;
                        else _textToSize.text = value;
                    }
                    else _textToSize.text = value;

                    Show();
                }
                else
                {
                    // The bubble is already open, so it closes and then reopens. On reopen the
                    // displayed text is rewritten from `_totalText`.
                    ClosePanelText(true);
                }
                _textSet = true;
            }
        }

        private bool CanTextEndInPoint(char lastChar)
            => !_nonLineEndingChars.Contains(lastChar);

        public string LastText => _lastText;

        public string ResumeText
        {
            set { _resumeText = value; }
            get { return _resumeText; }
        }
        
        /// <summary>
        /// This is a getter-only property initialised to true and never changed, so it is always
        /// true.
        /// </summary>
        private bool IsMicroStatement { get; } = true;

        protected override void OnInputsAreSet()
        {
            base.OnInputsAreSet();
            
            // `Inputs` must hold a boxed `TextInputs`; anything else throws.
            if(Inputs.GetType() != typeof(TextInputs))
            {
                throw new System.Exception("Invalid conversion!, input parameter must be TextInput type");
            }

            _textInputs = (TextInputs) Inputs;
        }

        private void Awake()
        {
            GetComponents();
            HandleCallbacks();
        }

        private void HandleCallbacks()
        {
            _attachedTextTranslator.OnTextIsUpdated += OnAttachedTextTranslatorTextIsUpdated;
            // Handlers run in the order they were subscribed, so the micro statement flag is
            // updated after the `Text` setter has already run for this text.
            _attachedTextTranslator.OnTextIsUpdated += CheckMicroStatement;
            _attachedSoundTranslator.OnClipsAreUpdated += OnAttachedSoundTranslatorClipsAreUpdated;
        }

        private void GetComponents()
        {
            _attachedTextTranslator = GetComponent<TextTranslator>();
            _attachedSoundTranslator = GetComponent<SoundTranslator>();
        }

        private void OnAttachedSoundTranslatorClipsAreUpdated()
        {
            // Micro statement texts never autoplay their sound. Other texts autoplay only when
            // AutoPlay is on and the clips have changed.
            if(_lastTextIsMicroStatement) return;
            var areDifferentClips = _attachedSoundTranslator.AreDifferentClips;
            
            if (_autoPlay && areDifferentClips)
            {
                _attachedSoundTranslator.Play();
            }
        }

        void CheckMicroStatement(string text) => _lastTextIsMicroStatement = Translator.IsMicroStatement;
        
        private void OnAttachedTextTranslatorTextIsUpdated(string text)
        {
            if (_autoClose == 1)
            {
                _autoClose = 2;
            }
            else if (_autoClose == 2)
            {
                _autoClose = 0;
            }
            // Keeps the previous text before the setter overwrites it.
            _lastText = Text;
            Text = text;
        }

        public void Show()
        {
            // Null or empty text leaves the bubble closed.
            if(string.IsNullOrEmpty(_totalText)) return;
            
            _isShowed = true;
            _showCount++;
            _animator.gameObject.SetActive(true);
            _animator.SetBool(_openAnimatorBool, true);
        }

        private void Update()
        {
            AdaptBoxSize();
            
            // Size is recomputed and applied every frame from the text's latest layout info.
            _rect.sizeDelta = _textBoxRect;
            
            if (_autoClose == 0 && _isFirstSet && _isShowed)
            {
                // Idle time only accumulates while no voice is playing and the text is not
                // `Fixed`.
                if (!SoundManager.Instance.VoiceChannelPlaying && !_textInputs.Fixed)
                {
                    _counter += Time.deltaTime;
                    
                    // Because `IsMicroStatement` is always true, this hinges on
                    // `HasMicroStatement`. Without one, the bubble closes once the counter passes
                    // `TimeToClose` (for example, after 5 idle seconds). With one, the bubble
                    // switches to the micro statement and pauses the countdown through
                    // `_autoClose`.
                    if (!(IsMicroStatement && _attachedTextTranslator.HasMicroStatement) &&
                        _counter > _textInputs.TimeToClose)
                    {
                        ClosePanelText(false);
                    }
                    else if(_counter > _textInputs.TimeToClose)
                    {
                        _autoClose = 1;
                        Translator.IsMicroStatement = true;
                        Translator.SetMicroStatementWithoutCallback(false);
                    }
                }
            }
        }

        private void LateUpdate()
        {
            // After a frame in which text was set, `LastText` is made to match the current text.
            if(!_textSet) return;
            
            _lastText = Text;
            _textSet = false;
        }

        public void ClosePanelText(bool open)
        {
            // Any playing voice is stopped before the close animation starts.
            CheckPlayingCoroutine();
            StartCoroutine(ClosePanelCoroutine(open));
        }

        public void ShowResumeText()
        {
            _textToSize.text = _resumeText;
        }

        private IEnumerator ClosePanelCoroutine(bool open = false)
        {
            // Snapshot of the show count. For example, 3 is captured, `Show` runs during the wait
            // and makes it 4, so a plain close stops here and leaves the newer text visible.
            var showCount = _showCount;
            _animator.SetBool(_openAnimatorBool, false);
            yield return _closePanelWaitTime;
            if (!open && showCount != _showCount) yield break;
            ResetAnimatedPanelParameters();
            // The reopen path always resets and shows, whatever happened during the wait.
            if(open) Show();
        }
        
        private void ResetAnimatedPanelParameters()
        {
            _isShowed = false;
            _textToSize.text = _totalText;
            _counter = 0;
        }

        private void AdaptBoxSize()
        {
            // For example, 30 characters on one line give 150 + 540 = 690 width at 70 height. If
            // the text wraps to 3 lines or exceeds 1050, the width is 1050 and the height is 70 +
            // 38 × 2 = 146.
            var hypotheticWidth = 150f + (_textToSize.textInfo.characterCount * LINE_WIDTH_AUGMENT);

            if (_textToSize.textInfo.lineCount == 1 && WIDTH >= hypotheticWidth)
            {
                _textBoxRect = new Vector2(hypotheticWidth, HEIGHT);
                return;
            }

            _textBoxRect = new Vector2(WIDTH, HEIGHT + (LINE_HEIGHT_AUGMENT * (_textToSize.textInfo.lineCount - 1)));
        }

        public void SetStatementText(string textId, string[] parameters = null)
        {
            OnSoundReadyToPlay?.Invoke();
            // Remembers the id and parameters so the audio button can later restore the full
            // statement after a micro statement replaced it.
            _lastStatementText = new StatementText(textId, parameters);
            Translator.SetImmediate(textId, parameters);
        }

        public void OnAudioButtonIsPressed()
        {
            // After a micro statement, the button brings back the full statement. Otherwise it
            // replays the current one, reopens the bubble and restarts the countdown.
            if (_lastStatementText != null && _lastTextIsMicroStatement)
            {
                OnMicroStatementShowText();
            }
            else
            {
                OnStatementShowText();
            }
        }

        private void OnMicroStatementShowText()
        {
            // Only one restore runs at a time; a newer press cancels the pending one.
            if (_microStatementCoroutine != null) 
                StopCoroutine(_microStatementCoroutine);
            
            // If the bubble is already closed, it restores immediately. If it is open, it first
            // plays the close animation and then restores.
            if (!_animator.GetBool(_openAnimatorBool))
            {
                UpdateMicroStatement();
                return;
            }

            _microStatementCoroutine = StartCoroutine(MicroStatementCoroutine());
        }

        private void OnStatementShowText()
        {
            PlayLastStatementText();
            Show();
            ResetCloseCounter();
        }

        private void PlayLastStatementText()
        {
            OnSoundReadyToPlay?.Invoke();
            SoundTranslator.Play();
        }

        private void UpdateMicroStatement()
        {
            // Puts the remembered statement's id and parameters back on the translator before
            // playing its sound.
            Translator.Id = _lastStatementText.Id;
            Translator.Parameters = _lastStatementText.Parameters;
            PlayLastStatementText();
        }

        public void ResetCloseCounter()
        {
            this._counter = 0;
        }

        public void CheckPlayingCoroutine()
        {
            if(!(_attachedSoundTranslator.IsPlaying)) return;
            
            _attachedSoundTranslator.Stop();
        }

        private IEnumerator MicroStatementCoroutine()
        {
            _animator.SetBool(_openAnimatorBool, false);
            yield return _closePanelWaitTime;
            UpdateMicroStatement();
            ResetAnimatedPanelParameters();
        }
    }
}
