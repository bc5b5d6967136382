/*
 * Runs one museum activity round, in which the player scrolls a picture and clicks every figure of
 * the pack's target polygon type. Start picks the pack, builds a C49HelpController and loads the
 * statement. LoadStatement instantiates the picture through C49Scroll, fills the panel's icon
 * slots and keeps figure clicks off until the statement audio is ready. Each click goes to
 * IsInputOk, which takes the correct or the error path; both can end in OnSubmitButtonClick with
 * LastResult set, sometimes only after a MuseumPanel animation event. HelpAction raises the level
 * of help by CurrentStep through the help controller.
 */
namespace Contents.AppletControllers.Museum.C49
{
    using System;
    using Core.Contents;
    using Core.UI;
    using Core.TranslationModule.Components;
    using Widgets;
    using Widgets.Geopla.Shape;
    using static Definitions.General;
    using Core.UI.Components;
    using Core.UI.Others;
    using UnityEngine;
    using Motors.Shared;

    public class C49Controller : Applet
    {
        private const string TEXT_ID = "C385";
        private const string HELP_ID_1 = "C386";
        private const string HELP_ID_2 = "C437";
        
        /// <summary>
        /// Errors allowed before a forced wrong submit. ResetStatement restores this value on every
        /// statement load, and each forced submit lowers _maxErrors by one.
        /// </summary>
        private const int STARTING_MAX_ERRORS = 3;
        [SerializeField] private C49PackBase[] _packInfos;
        [SerializeField] private C49Scroll _c49Scroll;
        [SerializeField] private MuseumPanel _museumPanel;
        [SerializeField] private InterfaceReferences _interfaceReferences;
        [SerializeField] private GameObject _correctParticles;
        
        private MuseumPicture _currentPicture;
        private GPShape.PolygonTypes _currentType;
        private C49PackBase _currentPackStruct;
        private C49Statement _currentStatementStruct;
        private C49HelpController _helpController;
        private Camera _mainCamera;
        private int _errorCount;
        /// <summary>
        /// Besides counting finds, _correctCount gives the next free icon slot when a figure has no
        /// index of its own.
        /// </summary>
        private int _correctCount;
        private int _maxErrors;

        #region Unity lifecycle

        public void Start()
        {
            base.OnInit();
            _mainCamera = Camera.main;
            // CurrentPack indexes _packInfos directly, so the serialized array needs an entry for
            // every pack number used.
            _currentPackStruct = _packInfos[CurrentPack];
            
            _currentType = _currentPackStruct._targetType;
            // The interface flag is the negation of _simplifiedUi, so a simplified pack passes
            // false.
            _interfaceReferences.ApplyInterfaceConfiguration(new InterfaceConfiguration(!_currentPackStruct._simplifiedUi));
            
            _helpController = new C49HelpController(this, HelpComponent, _museumPanel);
            
            LoadStatement();
            // The lock handlers read _currentPicture, so they are hooked only after LoadStatement
            // has created it.
            UI.OnLockEvent += OnLockUi;
            UI.OnUnlockEvent += OnUnlockUi;
        }
        #endregion

        #region ui events

        private void OnLockUi()
        {
            for (int i = 0; i < _currentPicture.Figures.Length; i++)
            {
                _currentPicture.Figures[i].Lock();
            }
        }

        private void OnUnlockUi()
        {
            for (int i = 0; i < _currentPicture.Figures.Length; i++)
            {
                _currentPicture.Figures[i].Unlock();
            }
        }

        #endregion

        #region statement handlers
        //overriden from Applet
        protected override void LoadStatement()
        {
            // Destroys any previous picture and resets the counters, icons and scroll before the
            // new statement's data is read.
            ResetStatement();
            _currentStatementStruct = _currentPackStruct._statements[CurrentStatement];
            _currentPicture = InstantiatePicture();
            // The statement text is set only once the scroll tutorial finishes, or at once when
            // the picture needs no scrolling.
            _c49Scroll.OnFinishedAnimation += SetText;
            // ShowPanel waits for the statement audio clips. Until then figure clicks stay
            // disabled by the call below, so no answer can be given before the help panel appears.
            StatementTextComponent.SoundTranslator.OnClipsAreUpdated += ShowPanel;
            ManageFiguresClickEvent();
            // One icon slot per figure to find; the images come from the picture's figures of the
            // target type.
            _museumPanel.InstantiateShapeIcons(_currentStatementStruct._numberOfFigures);
            _museumPanel.SetIconImages(_currentPicture.CheckFiguresOfType(_currentType));
            _currentPicture.EnableFiguresClick(false);
            _c49Scroll.StartScrollTutorial();
            base.LoadStatement();
        }

        private void SetText()
        {
            // One-shot handler. LoadStatement subscribes it again for every statement, so without
            // this removal the handlers would pile up and reset the text on later animations.
            _c49Scroll.OnFinishedAnimation -= SetText;
            SetStatementText(TEXT_ID, new String[] {Widgets.Geopla.Others.PolygonTextIds.POLYGON_TEXT_IDS[_currentType]});
        }

        private void ShowPanel()
        {
            StatementTextComponent.SoundTranslator.OnClipsAreUpdated -= ShowPanel;
            // The help panel stays up for the clip duration plus half a second, or 2.5 seconds
            // when the duration is zero.
            _helpController.ShowHelpPanel(StatementTextComponent.SoundTranslator.ClipsDuration);
            _museumPanel.SetExample(_currentType);
            _currentPicture.EnableFiguresClick(true);
        }

        private void ResetStatement()
        {
            if (_currentPicture != null)
            {
                // Removes the old figures together with the picture, so only the new statement's
                // figures take clicks.
                Destroy(_currentPicture.gameObject);
            }
            _maxErrors = STARTING_MAX_ERRORS;
            _errorCount = 0;
            _correctCount = 0;
            _museumPanel.DestroyInstantiatedShapeIcons();
            _c49Scroll.RestartScroll();
        }

        private MuseumPicture InstantiatePicture()
        {
            return _c49Scroll.InstantiatePicture(_currentStatementStruct._picture);
        }

        #endregion

        #region figures input

        private void ManageFiguresClickEvent()
        {
            for (int i = 0; i < _currentPicture.Figures.Length; i++)
            {
                // Subscribed once per statement on freshly instantiated figures, so a figure never
                // carries two handlers.
                _currentPicture.Figures[i].OnPointerClickEvent += IsInputOk;
            }
        }

        private void IsInputOk(MuseumFigure figure)
        {
            // A wrong figure is marked and counted and never reaches the correct path.
            if (!figure.CheckFigure(_currentType))
            {
                figure.Incorrect();
                ManageErrorInput();
                return;
            }
            ManageCorrectInput(figure);
        }

        #endregion

        #region inputs manager

        private void ManageCorrectInput(MuseumFigure figure)
        {
            _correctCount++;
            // Only the last needed figure, found with fewer errors than allowed, queues the
            // success submit, which runs after the panel's shape animation. For example, with
            // three figures the third correct click submits true once its animation ends.
            if (_correctCount == _currentStatementStruct._numberOfFigures && _errorCount < _maxErrors)
            {
                _museumPanel.OnShapeAnimationFinished += CorrectManualSubmit;
            }
            
            // Particles turn on when the shape grows and off when its animation ends. Both
            // handlers remove themselves, so each click gets one on/off pair.
            _museumPanel.OnShapeGrowFinished += ActivateParticles;
            _museumPanel.OnShapeAnimationFinished += DeActiveParticles;
            // Stops any running help-panel coroutine before the figure is moved to the panel.
            _helpController.CheckHelpCoroutine();
            // A figure with a negative Index takes a slot by find order: the first correct click
            // uses slot 0, the second uses slot 1.
            _museumPanel.InstantiateFigure(figure, figure.Index < 0 ? _correctCount - 1 : figure.Index);
            // Random.Range with int bounds excludes the maximum, so one of the first two correct
            // clips plays.
            SoundManager.Instance.PlaySoundEffect(AppletAudiosWrapper.Instance.
                    CorrectClips[UnityEngine.Random.Range(0, 2)], 1f, true);
        }

        private void DeActiveParticles()
        {
            _museumPanel.OnShapeAnimationFinished -= DeActiveParticles;
            _correctParticles.SetActive(false);
        }

        private void ActivateParticles()
        {
            _museumPanel.OnShapeGrowFinished -= ActivateParticles;
            _correctParticles.SetActive(true);
        }

        private void CorrectManualSubmit()
        {
            _museumPanel.OnShapeAnimationFinished -= CorrectManualSubmit;
            LastResult = true;
            OnSubmitButtonClick();
        }

        public void WrongManualSubmit()
        {
            // Public because C49HelpController.ShowCorrection calls it after the last correction
            // animation. It removes itself from the panel event before submitting.
            _museumPanel.OnShapeAnimationFinished -= WrongManualSubmit;
            LastResult = false;
            OnSubmitButtonClick();
        }

        private void ManageErrorInput()
        {
            _errorCount++;
            // Step 0 shows no help, and the middle steps show the incorrect-shape panel. The last
            // step bypasses the error limit: it plays the error sound and lets the help controller
            // click the remaining figures, then submit a wrong result. For example, with three to
            // find and one found, it clicks two.
            if (CurrentStep != 0 && CurrentStep != MaxSteps)
            {
                _helpController.IncorrectSelectedShape();
            }
            else if (CurrentStep == MaxSteps)
            {
                SoundManager.Instance.PlaySoundEffect(AppletAudiosWrapper.Instance.ErrorClips[0], 1);
                StartCoroutine(_helpController.ShowCorrection(_currentPicture, _currentType, 
                    _currentStatementStruct._numberOfFigures - _correctCount));
                return;
            }

            // Reaching the limit forces a wrong submit, clears the count and lowers the limit.
            // With 3, the third error submits, and later errors fail at 2 until ResetStatement
            // restores 3.
            if (_errorCount >= _maxErrors)
            {
                _errorCount = 0;
                _maxErrors--;
                LastResult = false;
                OnSubmitButtonClick();
            }
            else
            {
                SoundManager.Instance.PlaySoundEffect(AppletAudiosWrapper.Instance.ErrorClips[0], 1);
            }
        }

        #endregion

        #region help

        protected override void HelpAction(bool calledByHelper)
        {
            if (CurrentStep == 1)
            {
                _helpController.FirstHelp(HELP_ID_1, new String[] {Widgets.Geopla.Others.PolygonTextIds.POLYGON_TEXT_IDS[_currentType]});
            }
            else if (CurrentStep == 2)
            {
                // Two fixed text parameters, chosen by whether more than one figure is still to be
                // found.
                string [] param = {"#S5507#"};
                if (_currentStatementStruct._numberOfFigures - _correctCount > 1)
                {
                    param = new[] {"#S5506#"};
                }
                _helpController.SecondHelp(HELP_ID_2, param);
            }
            else if (CurrentStep == 3)
            {
                // Step 3 uses the main camera to pick one target figure that is currently in view.
                _helpController.ThirdHelp(_mainCamera, _currentPicture, _currentType);
            }
        }

        #endregion
    }
}
