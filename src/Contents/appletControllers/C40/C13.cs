/*
 * Runs a 3D brick exercise with two builders. `_modelBuilder` shows a target model made by a
 * statement creator, and the player rebuilds it in `_emptyBuilder`. For each pack, `LoadStatement`
 * pairs a color or shadow creator with the matching validator. `GenerateStatement` then picks the
 * statement either in order or by drawing from a pool of indices without repeats. Submitting
 * validates the player's model against the target and the pack's listed answers. A wrong answer on
 * the last step first breaks wrong bricks and rebuilds missing ones one by one, and only then
 * records the result.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Contents.Widgets.CityBuilder;
using Core.Contents;
using Core.UI.Others;
using UnityEngine;
using UnityEngine.UI;


namespace Contents.AppletControllers.C40
{
    public class C13 : Applet
    {
        /// <summary>
        /// Picks the validator and creator pair in `LoadStatement`; Color mode also makes
        /// `DeleteWrongBricks` break bricks whose color differs from the expected one.
        /// </summary>
        public enum PackDisplayMode
        {
            Color,
            Shadow
        }
        /// <summary>
        /// Sequential uses `CurrentStatement` as the model index; Random draws indices from
        /// `_rndStatements` so none repeats within a pack.
        /// </summary>
        public enum PackOrderMode
        {
            Sequential,
            Random
        }
        public enum PackEducationSystem
        {
            Infantil,
            Other
        }

        /// <summary>
        /// Per-pack setup edited in the Inspector; `Models` holds one entry per statement of the
        /// pack.
        /// </summary>
        [System.Serializable]
        private struct PackInfo
        {
            public PackEducationSystem EducationSystem;
            public PackDisplayMode DisplayMode;
            public PackOrderMode OrderMode;
            public Statement[] Models;
        }
        /// <summary>
        /// `CorrectAnswers[0]` is what the statement creator builds, while every entry is handed to
        /// the validator by `IsInputOk`.
        /// </summary>
        [System.Serializable]
        private struct Statement
        {
            public Model3D[] CorrectAnswers;
        }
        /// <summary>
        /// Indexed by `CurrentPack`, so it needs at least `CurrentPack + 1` entries.
        /// </summary>
        [SerializeField] 
        private PackInfo[] _packInfo;

        /// <summary>
        /// Holds the displayed target; the player's work lives in `_emptyBuilder`, which is what
        /// gets validated, broken and repaired.
        /// </summary>
        [SerializeField] 
        private Installer _modelBuilder;

        [SerializeField]
        private Installer _emptyBuilder;

        [SerializeField] 
        private AudioClip _clackSound;

        [SerializeField]
        private InterfaceReferences _infantilUI;
        [SerializeField]
        private Button _trashButton;
        [SerializeField]
        private Animator _viewsDisplacement;
        
        /// <summary>
        /// Set once by `LaunchTutorial` and never cleared, so its branch runs at most once for this
        /// applet.
        /// </summary>
        private bool _hasTutorialBeingPlayed;
        
        /// <summary>
        /// Active strategy pair, swapped in `LoadStatement` between the color and shadow instances
        /// that `Start` creates once and reuses.
        /// </summary>
        private StatementCreator _statementCreator;
        private StatementColorCreator _statementColorCreator;
        private StatementShadowCreator _statementShadowCreator;
        private Model3DValidator _validator;
        private Model3DColorValidator _colorValidator;
        private Model3DShadowValidator _shadowValidator;
        /// <summary>
        /// Target of the current statement, taken from `CorrectAnswers[0]` of the chosen model.
        /// </summary>
        private Model3D _currentCorrectModel;

        /// <summary>
        /// Indices of statements not yet shown in a Random pack; rebuilt whenever
        /// `CurrentStatement` is 0.
        /// </summary>
        private List<int> _rndStatements;
        /// <summary>
        /// Index into `Models` for the current statement; it differs from `CurrentStatement` only
        /// in Random packs, and `IsInputOk` relies on it.
        /// </summary>
        private int _customStatementId;
        
        
        /// <summary>
        /// Pause after each rebuilt brick's clack, so fixing n bricks takes n × 0.5 s after the
        /// initial delay.
        /// </summary>
        private const float SOUND_EFFECT_DELAY = 0.5f;
        private const float SHOW_CORRECT_MODEL_DELAY = 1.5f;

        void Start()
        {
            OnInit();
            _colorValidator = new Model3DColorValidator();
            _shadowValidator = new Model3DShadowValidator();
            _statementColorCreator = new StatementColorCreator(_modelBuilder,_emptyBuilder);
            _statementShadowCreator = new StatementShadowCreator(_modelBuilder, _emptyBuilder);

            // While the UI is locked the trash button and the player's build bar are disabled as
            // well, so the model can't be edited meanwhile.
            UI.OnLockEvent += delegate ()
            {
                _trashButton.interactable = false;
                _emptyBuilder.BuildBar.Locked(BuildBar.BuildBarStatus.Locked);
            };
            UI.OnUnlockEvent += delegate ()
            {
                _trashButton.interactable = true;
                _emptyBuilder.BuildBar.Locked(BuildBar.BuildBarStatus.Unlocked);

            };

            // Both builders start empty so the statement creator fills them from scratch.
            _emptyBuilder.InstallEmpty();
            _modelBuilder.InstallEmpty();
            
            // Switching the target's front or profile view advances the player's view too, keeping
            // both builders at matching angles.
            _modelBuilder.ViewsSidebar.OnFrontViewSwitched += _emptyBuilder.ViewsSidebar.NextFrontView;
            _modelBuilder.ViewsSidebar.OnProfileViewSwitched += _emptyBuilder.ViewsSidebar.NextProfileView;

            // The first statement loads only after validators, creators and event hooks are in
            // place.
            LoadStatement();
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();

            // The pool is refilled at the first statement of a Random pack, e.g. 4 models give
            // [0,1,2,3].
            if (CurrentStatement == 0 && _packInfo[CurrentPack].OrderMode == PackOrderMode.Random)
            {
                _rndStatements = new List<int>();

                for (int i = 0; i < _packInfo[CurrentPack].Models.Length; i++)
                {
                    _rndStatements.Add(i);
                }
            }
            
            // Validator and creator are switched together so validation matches how the statement
            // was drawn.
            if (_packInfo[CurrentPack].DisplayMode == PackDisplayMode.Color)
            {
                _validator = _colorValidator;
                _statementCreator = _statementColorCreator;
            }
            else
            {
                _validator = _shadowValidator;
                _statementCreator = _statementShadowCreator;
            }
            GenerateStatement();
        }
        private void GenerateStatement()
        {
            if (_packInfo[CurrentPack].OrderMode == PackOrderMode.Random)
            {
                // The int overload of `Random.Range` excludes its upper bound, so any pool entry
                // can come out; drawing 2 from [0,1,2,3] leaves [0,1,3]. The pool must not be
                // empty, so a pack can't have more statements than `Models` entries.
                _customStatementId = _rndStatements[Random.Range(0, _rndStatements.Count)];
                _rndStatements.Remove(_customStatementId);
            }
            else
            {
                // Requires `CurrentStatement` to be below `Models.Length`.
                _customStatementId = CurrentStatement;
            }
            
            StatementTextComponent.Translator.SetImmediate("S5520");
            _currentCorrectModel = _packInfo[CurrentPack].Models[_customStatementId].CorrectAnswers[0];
            _statementCreator.CreateStatement(_currentCorrectModel);
            // Resets the view animation that `Help1` turns on, so each statement starts with the
            // views in place.
            _viewsDisplacement.SetBool("Movement", false);
            LaunchTutorial();
        }
        public void LaunchTutorial()
        {
            if (!_hasTutorialBeingPlayed)
            {

                _hasTutorialBeingPlayed = true;
            }
        }

        public void TrashButtonAction()
        {
            // Hides every brick of the player's model, clearing the build area.
            _emptyBuilder.ModelsManager.LoadedModel.HideAllBricks(false);
        }

        public override void OnSubmitButtonClick()
        {
            // Set before branching so the base call made later by the reveal coroutine reports
            // this result.
            LastResult = IsInputOk();

            // Only a wrong answer on the final step reveals the solution; right answers and
            // earlier wrong ones go straight to the base handler.
            if (!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ShowCorrectResultCoroutine());
            }
            else
            {
                base.OnSubmitButtonClick();
            }
        }
        
        /// <summary>
        /// Submit stays locked during the reveal so the answer cannot be sent twice; once the reveal
        /// ends and SHOW_CORRECT_MODEL_DELAY seconds pass, the base submit records the wrong result.
        /// </summary>
        private IEnumerator ShowCorrectResultCoroutine()
        {
            
            SubmitButton.Lock();
            DeleteWrongBricks(false);
            // Waiting on the inner coroutine makes the fixed pause start only after all bricks are
            // rebuilt, e.g. 4 missing bricks take 0.7 + 4 × 0.5 = 2.7 s before the 1.5 s pause.
            yield return StartCoroutine(ShowCorrectBricksCoroutine(100, 0.7f));
            yield return new WaitForSeconds(SHOW_CORRECT_MODEL_DELAY);
            SubmitButton.Unlock();
            base.OnSubmitButtonClick();
        }
        private bool IsInputOk()
        {
            // The first candidate is the target now in `_modelBuilder`, then each configured
            // answer, so 2 `CorrectAnswers` give 3 models to `ValidateModels`.
            List<Model3D> comparableModels = new List<Model3D>()
            {
                _modelBuilder.ModelsManager.CreateModel3DFromCurrentModel()
            };
            foreach (Model3D model in _packInfo[CurrentPack].Models[_customStatementId].CorrectAnswers)
            {
                comparableModels.Add(model);
            }
            return _validator.ValidateModels(comparableModels, _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
        }
        /// <summary>
        /// Submit is locked while the help runs and unlocked after the base help, but the coroutine
        /// started by `Help2` keeps running past that point.
        /// </summary>
        protected override void HelpAction(bool calledByHelper)
        {
            if (!SubmitButton.IsLocked)
            {
                SubmitButton.Lock();
            }
            if (CurrentStep == 1)
            {
                    Help1();
            }
            if(CurrentStep == 2)
            {
                Help2();
            }
            base.HelpAction(calledByHelper);
            if (SubmitButton.IsLocked)
            {
                SubmitButton.Unlock();
            }
        }

        

        private void Help1()
        {
            // Starts the view animation, then chains two help texts: the second is shown from the
            // first one's callback.
            _viewsDisplacement.SetBool("Movement", true);
            SetHelpText("S5522", null, UIBaffle.BaffleType.vertical,true, delegate ()
            {
                SetHelpText("S5521", null, UIBaffle.BaffleType.vertical, true);
            });
              
        }
        private void Help2()
        {
            // Wrong bricks are broken and the remaining visible ones made undeletable, then at
            // most two missing bricks are rebuilt after 0.7 s.
            DeleteWrongBricks(true);
            ShowCorrectBricks(2, 0.7f);
        }
        

        private void DeleteWrongBricks(bool lockCorrectOnes = false)
        {
            List<Model3DWrongBrick> wrongBricks = _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            for (int i = 0; i < wrongBricks.Count; i++)
            {
                // A brick that should be hidden is broken; in Color mode a brick is also broken
                // when its current color differs from the expected one.
                if (wrongBricks[i].CorrectBrickParams._brickAspect == BrickAspects.Hidden)
                {
                    _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].BreakBrick(true);
                }
                if (_packInfo[CurrentPack].DisplayMode == PackDisplayMode.Color)
                {
                    if (WrongColor(wrongBricks[i]))
                    {
                        _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].BreakBrick(true);
                    }
                }
            }

            // Every brick whose aspect is not Hidden at this point becomes undeletable, keeping
            // the player from removing correct work.
            if (lockCorrectOnes)
            {
                foreach (IBrickModel brick in _emptyBuilder.ModelsManager.LoadedModel.Bricks)
                {
                    if (brick.CurrentAspect != BrickAspects.Hidden)
                    {
                        brick.IsDeletable = false;
                    }
                }
            }
        }
        private void ShowCorrectBricks(int maxBricksToFix = 100, float initialDelay = 0.0f)
        {
            StartCoroutine(ShowCorrectBricksCoroutine(maxBricksToFix, initialDelay));
        }
        private IEnumerator ShowCorrectBricksCoroutine(int maxBricksToFix, float initialDelay)
        {
            // Editing is disabled for the whole reveal and re-enabled once the loop ends.
            _trashButton.interactable = false;
            _emptyBuilder.BuildBar.Locked(BuildBar.BuildBarStatus.Locked);
            yield return new WaitForSeconds(initialDelay);

            // Recomputed after the delay so the list reflects bricks broken in the meantime.
            List<Model3DWrongBrick> wrongBricks = _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            // Only bricks meant to be visible count toward `maxBricksToFix`; with a maximum of 2
            // and wrong bricks [should-be-hidden, visible, visible, visible], the second and third
            // are fixed and the loop stops.
            for (int i = 0; i < wrongBricks.Count && maxBricksToFix > 0; i++)
            {
                bool playEffect = false;

                if (wrongBricks[i].CorrectBrickParams._brickAspect != BrickAspects.Hidden)
                {
                    BrickColorSetUp brickMaterial = _emptyBuilder.BrickMaterials.GetColorSetup(wrongBricks[i].CorrectBrickParams._brickColor);
                    // Built solid with the expected color's materials and locked, so the player
                    // can't delete a revealed brick.
                    _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].SetBuilt(brickMaterial.SolidMaterial, brickMaterial.TransparentMaterial, wrongBricks[i].CorrectBrickParams._brickColor, BrickAspects.Solid);
                    _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].IsDeletable = false;
                    playEffect = true;
                }
                
                if (playEffect)
                {
                    maxBricksToFix--;
                    SoundManager.Instance.PlaySoundEffect(_clackSound, 1);
                    yield return new WaitForSeconds(SOUND_EFFECT_DELAY);
                }
            }

            _trashButton.interactable = true;
            _emptyBuilder.BuildBar.Locked(BuildBar.BuildBarStatus.Unlocked);


        }

        private bool WrongColor(Model3DWrongBrick wrongBrick)
        {
            // True when the player's brick color is not the one the target expects at that id.
            return wrongBrick.CorrectBrickParams._brickColor != _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBrick.Id].CurrentColor;
        }
    }
}
