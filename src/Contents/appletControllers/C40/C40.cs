/*
 * Runs a 3D brick exercise in which the player rebuilds a target from `_modelBuilder` inside
 * `_emptyBuilder`. Each pack selects a color or shadow pair of validator and statement creator.
 * Statements are taken in order or drawn without repeats, and their text is chosen from the pack
 * index. Help depends on step and mode: Shadow packs reveal the target's colors with a light,
 * either for five seconds or permanently. Color packs delete wrong bricks and rebuild some, after
 * a one-time delete-cube tutorial in pack 8. A wrong final answer rebuilds the solution before the
 * base submit records the result.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Shared;
using Contents.Widgets.CityBuilder;
using Core.Contents;
using UnityEngine;
using Core.UI.Others;
using UnityEngine.UI;
using MyBox;

namespace Contents.AppletControllers.C40
{
    public class C40 : Applet
    {
        public enum PackDisplayMode
        {
            Color,
            Shadow
        }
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

        [System.Serializable]
        private struct PackInfo
        {
            public PackEducationSystem EducationSystem;
            public PackDisplayMode DisplayMode;
            public PackOrderMode OrderMode;
            public Statement[] Models;
        }
        [System.Serializable]
        private struct Statement
        {
            public Model3D[] CorrectAnswers;
        }
        [SerializeField] 
        private PackInfo[] _packInfo;

        [SerializeField] 
        private Installer _modelBuilder;

        [SerializeField]
        private Installer _emptyBuilder;

        [SerializeField] 
        private AudioClip _clackSound;

        /// <summary>
        /// Switched on and off by `ShowModelColors` together with recoloring the target.
        /// </summary>
        [SerializeField]
        private Light _modelBuilderLight;

        [SerializeField]
        private InterfaceReferences _infantilUI;
        /// <summary>
        /// Started at most once by `StartDestroyCubeTutorial`; its `OnTutorialEnds` event leads on
        /// to `Color1stHelp`.
        /// </summary>
        [SerializeField]
        private DeleteCubeTutorial _deleteCubeTutorial;
        [SerializeField]
        private Button _trashButton;
        
        
        private bool _hasTutorialBeingPlayed;
        /// <summary>
        /// Keeps the delete-cube tutorial to the first step-1 help requested in pack 8.
        /// </summary>
        private bool _hasDestroyCubeTutorialBeingPlayed;
        
        private StatementCreator _statementCreator;
        private StatementColorCreator _statementColorCreator;
        private StatementShadowCreator _statementShadowCreator;
        private Model3DValidator _validator;
        private Model3DColorValidator _colorValidator;
        private Model3DShadowValidator _shadowValidator;
        private Model3D _currentCorrectModel;

        /// <summary>
        /// Indices of statements not yet shown in a Random pack, refilled at statement 0.
        /// </summary>
        private List<int> _rndStatements;
        /// <summary>
        /// Index into `Models` for the current statement; equals `CurrentStatement` except in
        /// Random packs.
        /// </summary>
        private int _customStatementId;

        /// <summary>
        /// Handle to the running five-second Shadow help so step 2 can stop it before it turns the
        /// target black; the coroutine clears it when it finishes.
        /// </summary>
        private IEnumerator _showModelColorHelp1Coroutine;
        
        
        /// <summary>
        /// Pause after each rebuilt brick's clack, also used in the reveal's wait estimate.
        /// </summary>
        private const float SOUND_EFFECT_DELAY = 0.5f;

        void Start()
        {
            OnInit();
            _colorValidator = new Model3DColorValidator();
            _shadowValidator = new Model3DShadowValidator();
            _statementColorCreator = new StatementColorCreator(_modelBuilder,_emptyBuilder);
            _statementShadowCreator = new StatementShadowCreator(_modelBuilder, _emptyBuilder);
            // The tutorial gets its owner before any help can start it.
            _deleteCubeTutorial.Init(this);
            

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
            
            
            
            // Decided once from the pack current at `Start`, before the first statement: Infantil
            // packs apply `InterfaceConfiguration(false)`, Other packs in Color mode set step and
            // help composition to 1, and Other Shadow packs keep the defaults.
            if (_packInfo[CurrentPack].EducationSystem == PackEducationSystem.Infantil)
            {
                _infantilUI.ApplyInterfaceConfiguration(new InterfaceConfiguration(false));
            }
            else if (_packInfo[CurrentPack].EducationSystem == PackEducationSystem.Other && _packInfo[CurrentPack].DisplayMode == PackDisplayMode.Color)
            {
                ChangeStepComposition(1);
                ChangeHelpsComposition(1);
            }
            LoadStatement();
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();

            // For a Random pack at its first statement the pool is rebuilt, e.g. 3 models give
            // [0,1,2].
            if (CurrentStatement == 0 && _packInfo[CurrentPack].OrderMode == PackOrderMode.Random)
            {
                _rndStatements = new List<int>();

                for (int i = 0; i < _packInfo[CurrentPack].Models.Length; i++)
                {
                    _rndStatements.Add(i);
                }
            }
            
            // Validator and creator are always switched together so validation matches the
            // statement's mode.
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
            // The id must be chosen before the model is read from `Models`.
            SetRndStatementId();
            SetStatementText();
            _currentCorrectModel = _packInfo[CurrentPack].Models[_customStatementId].CorrectAnswers[0];
            _statementCreator.CreateStatement(_currentCorrectModel);
            LaunchTutorial();
        }

        private void SetRndStatementId()
        {
            if (_packInfo[CurrentPack].OrderMode == PackOrderMode.Random)
            {
                // The int overload of `Random.Range` excludes its upper bound; removing the drawn
                // index prevents repeats, and the pool must not be empty when this runs.
                _customStatementId = _rndStatements[Random.Range(0, _rndStatements.Count)];
                _rndStatements.Remove(_customStatementId);
            }
            else
            {
                _customStatementId = CurrentStatement;
            }
        }

        private void SetStatementText()
        {
            // The text depends only on the pack index: 0 gives S5518, 1–3 S5519, 4–10 S5508, 11–14
            // S5509, and any other index keeps the initial S5518.
            string stringId = "S5518";

            switch (CurrentPack)
            {
                case 0:
                {stringId = "S5518";
                } 
                    break;
                case 1:
                case 2:
                case 3:
                    stringId = "S5519";
                    break;
                case 4:
                case 5:
                case 6:
                case 7:
                case 8:
                case 9:
                case 10:
                    stringId = "S5508";
                    break;
                case 11:
                case 12:
                case 13:
                case 14:
                    stringId = "S5509";
                    break;
                default:
                    break;
            }


            StatementTextComponent.Translator.SetImmediate(stringId);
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
            // Stored before branching so the delayed base call in the reveal coroutine reports
            // this result.
            LastResult = IsInputOk();

            // Only a wrong answer on the final step reveals the solution; other submissions go
            // straight to the base handler.
            if (!LastResult && CurrentStep == MaxSteps)
            {
                StartCoroutine(ShowCorrectResultCoroutine());
            }
            else
            {
                base.OnSubmitButtonClick();
            }
        }
        
        private IEnumerator ShowCorrectResultCoroutine()
        {
            SubmitButton.Lock();
            DeleteWrongBricks(false);
            // Started without waiting; the coroutine pauses 0.7 s before rebuilding, so the list
            // below is taken right after `DeleteWrongBricks`.
            ShowCorrectBricks(100, 0.7f);
            List<Model3DWrongBrick>  bricksToFix= _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            // The wait is estimated as one second per wrong brick plus 0.5 s, e.g. 3 wrong bricks
            // wait 3.5 s, while the rebuild itself takes 0.7 s plus 0.5 s per brick it fixes.
            yield return new WaitForSeconds(SOUND_EFFECT_DELAY + bricksToFix.Count);
            SubmitButton.Unlock();
            base.OnSubmitButtonClick();
        }

        private bool IsInputOk()
        {
            // The target now in `_modelBuilder` comes first, followed by each configured answer,
            // so 2 `CorrectAnswers` give 3 candidates.
            List<Model3D> comparableModels = new List<Model3D>()
                                                {
                                                    _modelBuilder.ModelsManager.CreateModel3DFromCurrentModel()
                                                };
            foreach (Model3D model in _packInfo[CurrentPack].Models[_customStatementId].CorrectAnswers)
            {
                comparableModels.Add(model);
            }
            return _validator.ValidateModels(comparableModels,_emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
        }
        
        protected override void HelpAction(bool calledByHelper)
        {
            // Submit is locked while the help runs and unlocked after the base help; coroutines
            // and the tutorial started here continue beyond that point.
            if (!SubmitButton.IsLocked)
            {
                SubmitButton.Lock();
            }
            if(CurrentStep == 1)
            {
                switch (_packInfo[CurrentPack].DisplayMode)
                {
                    case C40.PackDisplayMode.Color:
                        {
                            // In pack 8 the first request starts the tutorial, and `Color1stHelp`
                            // runs only when the tutorial reports its end; later requests call it
                            // directly.
                            if (CurrentPack == 8 && !_hasDestroyCubeTutorialBeingPlayed)
                            {
                                StartDestroyCubeTutorial();
                                _deleteCubeTutorial.OnTutorialEnds += Color1stHelp;
                            }
                            else
                            {
                                Color1stHelp();
                            }
                            break;
                        }
                    case C40.PackDisplayMode.Shadow:
                        {
                            Shadow1stHelp();
                           break;
                        }
                }

            }
            // On step 2 a Color pack rebuilds one brick, while a Shadow pack stops the timed
            // reveal so its ending can't turn the model black again, then shows grey with the
            // light on indefinitely.
            if(CurrentStep == 2)
            {
                switch (_packInfo[CurrentPack].DisplayMode)
                {
                    case C40.PackDisplayMode.Color:
                        {
                            Color2ndHelpInfantil();
                            break;
                        }
                    case C40.PackDisplayMode.Shadow:
                        {
                            if(_showModelColorHelp1Coroutine != null)
                            {
                                StopCoroutine(_showModelColorHelp1Coroutine);
                            }
                            ShowModelColors(true, BrickColoursOptions.Grey);
                            break;
                        }
                }
            }
            base.HelpAction(calledByHelper);
            if (SubmitButton.IsLocked)
            {
                SubmitButton.Unlock();
            }
        }

        

        //Shadow's
        private void Shadow1stHelp()
        {
            // The handle is kept so step 2 can stop this coroutine.
            _showModelColorHelp1Coroutine = ShowModelColorsFor5Seconds();
            StartCoroutine(_showModelColorHelp1Coroutine);
        }

        private IEnumerator ShowModelColorsFor5Seconds()
        {
            ShowModelColors(true, BrickColoursOptions.Grey);
            // After five seconds the target returns to black and the light goes off.
            yield return new WaitForSeconds(5.0f);
            ShowModelColors(false, BrickColoursOptions.Black);
            _showModelColorHelp1Coroutine = null;
        }
        //Color's
        private void Color1stHelp()
        {
            // Infantil Color packs only break wrong bricks and lock the rest; Other packs also
            // rebuild up to two bricks after 0.7 s.
            DeleteWrongBricks(true);
            if(_packInfo[CurrentPack].EducationSystem == C40.PackEducationSystem.Other)
            {
                ShowCorrectBricks(2, 0.7f);
            }
        }

        public void StartDestroyCubeTutorial()
        {
            
            // The tutorial brick is the first wrong brick still visible in the player's model.
            List<Model3DWrongBrick> wrongBricks = _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            IBrickModel brickToExplain;
            int brickId = 0;
            bool wrongBrickFound = false;

            if(wrongBricks.Count > 0)
            {
                for (int i = 0; i < wrongBricks.Count; i++)
                {
                    if(_emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].CurrentAspect != BrickAspects.Hidden)
                    {
                        brickId = (wrongBricks[i].Id);
                        wrongBrickFound = true;
                        break;
                    }
                }
            }

            // Without one, the scan goes from brick 0 to the first Hidden brick and makes it Solid
            // so there is something to delete; e.g. bricks 0 and 1 visible and 2 hidden makes
            // brick 2 Solid. The model needs at least one Hidden brick here.
            if (!wrongBrickFound)
            {
                while (_emptyBuilder.ModelsManager.LoadedModel.Bricks[brickId].CurrentAspect != BrickAspects.Hidden)
                {
                    brickId++;
                }
                _emptyBuilder.ModelsManager.LoadedModel.Bricks[brickId].SetAspect(BrickAspects.Solid);
            }

            brickToExplain = _emptyBuilder.ModelsManager.LoadedModel.Bricks[brickId];
            _deleteCubeTutorial.StartTutorial(brickToExplain);
            // Marked only after the tutorial has started, so a later step-1 help skips straight to
            // `Color1stHelp`.
            _hasDestroyCubeTutorialBeingPlayed = true;
        }

        private void Color2ndHelpInfantil()
        {
            DeleteWrongBricks(true);
            // Breaks wrong bricks, locks the visible ones, then rebuilds a single brick after 0.7
            // s.
            ShowCorrectBricks(1, 0.7f);
        }

        private void DeleteWrongBricks(bool lockCorrectOnes = false)
        {
            List<Model3DWrongBrick> wrongBricks = _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            for (int i = 0; i < wrongBricks.Count; i++)
            {
                // A brick that should be hidden is always broken; otherwise only Color packs break
                // it, and only when its color is wrong, so Shadow packs break nothing else.
                if (wrongBricks[i].CorrectBrickParams._brickAspect == BrickAspects.Hidden)
                {
                    _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].BreakBrick(true);
                }
                else if (_packInfo[CurrentPack].DisplayMode == PackDisplayMode.Color)
                {
                    if (IsWrongColor(wrongBricks[i]))
                    {
                        _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBricks[i].Id].BreakBrick(true);
                    }
                }
                // Logs each wrong brick's id to the Unity console through `MonoBehaviour.print`.
                print("Wrong brick id: " + wrongBricks[i].Id);
            }

            if (lockCorrectOnes)
            {
                LockCorrectBricksAfterDeletingWrongBricks();
            }
        }

        private void LockCorrectBricksAfterDeletingWrongBricks()
        {
            // Every brick not Hidden at this point becomes undeletable, protecting what the player
            // already built.
            foreach (IBrickModel brick in _emptyBuilder.ModelsManager.LoadedModel.Bricks)
            {
                if (brick.CurrentAspect != BrickAspects.Hidden)
                {
                    brick.IsDeletable = false;
                }
            }
        }
        private void ShowCorrectBricks(int maxBricksToFix = 100, float initialDelay = 0.0f)
        {
            StartCoroutine(ShowCorrectBricksCoroutine(maxBricksToFix, initialDelay));
        }
        private IEnumerator ShowCorrectBricksCoroutine(int maxBricksToFix, float initialDelay)
        {
            // Editing is disabled for the whole rebuild and re-enabled once the loop ends.
            _trashButton.interactable = false;
            _emptyBuilder.BuildBar.Locked(BuildBar.BuildBarStatus.Locked);
            yield return new WaitForSeconds(initialDelay);

            // Recomputed after the delay so the list reflects bricks broken meanwhile.
            List<Model3DWrongBrick> wrongBricks = _validator.GetWgrongBricks(_modelBuilder.ModelsManager.CreateModel3DFromCurrentModel(), _emptyBuilder.ModelsManager.CreateModel3DFromCurrentModel());
            // Only bricks meant to be visible count toward `maxBricksToFix`; with a maximum of 1,
            // the first such brick is rebuilt and the loop stops.
            for (int i = 0; i < wrongBricks.Count && maxBricksToFix > 0; i++)
            {
                bool playEffect = false;

                if (wrongBricks[i].CorrectBrickParams._brickAspect != BrickAspects.Hidden)
                {
                    BrickColorSetUp brickMaterial = _emptyBuilder.BrickMaterials.GetColorSetup(wrongBricks[i].CorrectBrickParams._brickColor);
                    // Built solid with the expected color's materials and locked so the player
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
        private void ShowModelColors(bool show, BrickColoursOptions newColor)
        {
            // The color is applied whatever `show` is, and `show` only toggles the light, so
            // `(false, Black)` recolors the target black and turns the light off.
            _modelBuilder.ModelsManager.LoadedModel.ChangeModelColor(newColor, _modelBuilder.BrickMaterials, BrickAspects.Solid);
            _modelBuilderLight.gameObject.SetActive(show);
        }
        private bool IsWrongColor(Model3DWrongBrick wrongBrick)
        {
            // True when the player's brick color differs from the one the target expects at that
            // id.
            return wrongBrick.CorrectBrickParams._brickColor != _emptyBuilder.ModelsManager.LoadedModel.Bricks[wrongBrick.Id].CurrentColor;
        }
    }
}
