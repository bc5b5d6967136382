/*
 * Runs one domino round: a chain is shown with one piece hidden, and the buttons offer candidate
 * pieces, one of which matches the gap. OnVariationInit creates the display and picks a starting
 * set and sprite theme. Each Generate advances both, lays out the display, and gives every chain
 * piece its value pair from CalculatePieceElements. It then builds the answer pieces under the
 * buttons and raises OnSpritesLoaded once, so every subscribed piece takes its sprites from the
 * theme list. Reset unsubscribes those pieces and destroys the chain; pressing the right answer
 * fades the hidden piece back in.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using static UnityEngine.Object;

namespace Contents.Motors.MSU
{
    public class B27VariationBlock : MSUVariationBlock
    {
        /// <summary>
        /// Keys of ImageLibrary.SpritesLibrary; NUMBER_TAGS has to equal the number of values here.
        /// </summary>
        public enum SpriteTag { Fruits = 0, GeometricAnimated = 1};

        #region Properties


        #endregion

        /// <summary>
        /// Raised once per Generate with the current theme's sprite list; chain and answer pieces
        /// subscribe their LoadSprites to it.
        /// </summary>
        public event UnityAction<List<Sprite>> OnSpritesLoaded;

        #region Public Methods

        protected override void OnVariationInit() 
        {
            _display = Instantiate(Dependencies.B27Display, Dependencies.DisplayZone);
            _setNumber = UnityEngine.Random.Range(0, _display.NumberSets);
            // Random.Range with int bounds excludes the top, so this gives 0 or 1, i.e. either
            // tag.
            _spriteTag = (SpriteTag)(UnityEngine.Random.Range(0, (int) SpriteTag.GeometricAnimated+1));

            base.OnVariationInit();
        }

        public override void ButtonsHelp(bool calledByHelper)
        {
            HelpController.HidePressedButtonAndDesiredTotal(BUTTONS_TO_LEAVE);
        }

        public override Shared.BackgroundConfiguration ConfigureBackground()
        {
            return _backgroundConfiguration;
        }

        public override ButtonsConfiguration ConfigureButtons()
        {
            return _buttonsConfiguration;
        }

        public override Shared.InterfaceConfiguration ConfigureInterface()
        {
            return _interfaceConfiguration;
        }

        public override Shared.StepsConfiguration ConfigureSteps()
        {
            return _stepsConfiguration;
        }

        public override int Generate(List<MSUButton> buttons)
        {
            // Set and theme advance cyclically each round: with three sets, set 2 wraps to 0, and
            // the theme alternates between its two values.
            _setNumber = (_setNumber + 1) % _display.NumberSets;

            _spriteTag = (SpriteTag)((int)_spriteTag + 1);
            _spriteTag = (SpriteTag)((int)_spriteTag % NUMBER_TAGS);

            // Variation 774 hides an end piece, index 0 or 5; every other variation hides one of
            // pieces 1 to 4, because the int Range excludes NUMBER_DOMINO_PIECES - 1.
            if(Variation == 774)
            {
                _dominoHidden = UnityEngine.Random.Range(0, 2); // 0 si false, 1 si true  (primer o ultim)
                _dominoHidden *= 5;
            }
            else
            {
                _dominoHidden = UnityEngine.Random.Range(1, NUMBER_DOMINO_PIECES - 1);
            }

            _display.SetDisplay(this,_setNumber,_dominoHidden,out bool isVertical, out bool direction);

            // Must follow SetDisplay, which spawns the pieces that SetDomino indexes.
            SetDominosSprites();

            _sprites = new List<Sprite>();
            GetSprites(_spriteTag);

            _buttonsDominos.Clear();

            // Index of the button that gets the matching piece; it is also the value returned as
            // the correct answer.
            int correct = UnityEngine.Random.Range(0, buttons.Count);
            for (int i = 0; i < buttons.Count; i++)
            {
                DominoPiece newPiece = Dependencies.B27Display.ButtonsPiecesPrefab.gameObject.InstantiateAndGet<DominoPiece>(buttons[i].InstantiationParent);
                newPiece.ConvertToButton();
                // The answer piece copies the gap's orientation, direction and double status and
                // is never a corner, so it is drawn the same way as the hidden piece.
                newPiece.Characteristics = new DominoPiece.DominoCharacteristics(isVertical,
                                                                                 _display.DoublePiecesDistribution().Contains(_dominoHidden),
                                                                                 false,
                                                                                 direction);
                DominoPiece.DominoSprites sprites = CalculatePieceElements(_dominoHidden);
                OnSpritesLoaded += newPiece.LoadSprites;

                if (correct == i)
                {
                    newPiece.SpritesIndexes = sprites;
                }
                else
                {
                    DominoPiece.DominoSprites wrongSprites;
                    bool isInvalid;
                    // Draws random pairs until one passes two checks. It must differ from the
                    // correct pair in at least one value. It must also not contain the value the
                    // hidden piece shares with its neighbour: sprite1, which equals the previous
                    // piece's sprite2, or sprite2 for piece 0. Piece 0 always passes the second
                    // test, so -1 is never kept. Example: hidden pair (2,3) at index 3 rejects any
                    // pair containing 2, while (4,3) or (3,3) is accepted.
                    do
                    {
                        wrongSprites = new DominoPiece.DominoSprites(UnityEngine.Random.Range(0, NUMBER_DOMINO_ELEMENTS),UnityEngine.Random.Range(0, NUMBER_DOMINO_ELEMENTS));
                        bool isMiddle = _dominoHidden != 0,
                             isLast = _dominoHidden != 5; //HARDCODEO el 5 el numero de peces del set

                        int eliminatorValue = -1;

                        if (isMiddle)
                        {
                            eliminatorValue = sprites.sprite1;
                        }
                        else if(isLast)
                        {
                            eliminatorValue = sprites.sprite2;
                        }

                        bool fst = sprites.sprite1 == wrongSprites.sprite1,
                             sec = sprites.sprite2 == wrongSprites.sprite2;

                        isInvalid = eliminatorValue == wrongSprites.sprite1 ||
                                    eliminatorValue == wrongSprites.sprite2 ||
                                    (fst && sec);
                        
                    } while (isInvalid);
                    newPiece.SpritesIndexes = wrongSprites;
                }

                _buttonsDominos.Add(newPiece);
            }
            
            // Fired only once every chain and answer piece has its indexes; LoadSprites skips
            // pieces whose indexes were never set.
            OnSpritesLoaded.Invoke(_sprites);
            Core.EventManager.EventManager.AddListener<OnButtonPressed>(FadeInDomino);


            // Kept so FadeInDomino can compare it with the pressed button.
            _correctButton = MotorController.CurrentButtons[correct];
            return correct;
        }

        public override void Reset()
        {
            // Unsubscribing first means the next round's OnSpritesLoaded reaches only new pieces;
            // the display's list is read before DestroyPieces runs.
            foreach (DominoPiece piece in _buttonsDominos)
            {
                OnSpritesLoaded -= piece.LoadSprites;
            }

            foreach (DominoPiece piece in _display.DominoPieces)
            {
                OnSpritesLoaded -= piece.LoadSprites;
            }
            
            _display.DestroyPieces();
        }

        public override Shared.StatementText SetStatementText()
        {
            return _statementText;
        }

        public override void Help(bool calledByHelper)
        {

        }
        

        #endregion

        #region Private Methods

        private void GetSprites(SpriteTag tag)
        {
            // SpritesLibrary hands back the library's own serialized list, not a copy.
            _sprites = Dependencies.B27Display.ImageLibrary.SpritesLibrary[tag];

        }

        /// <summary>
        /// Assumes every set holds at least NUMBER_DOMINO_PIECES pieces.
        /// </summary>
        private void SetDominosSprites()
        {
            for (int i = 0; i < NUMBER_DOMINO_PIECES; i++)
            {
                DominoPiece.DominoSprites sprites = CalculatePieceElements(i);
                _display.SetDomino(i, sprites);
            }
        }

                
        /// <summary>
        /// Values rise by one per non-double piece, and a double repeats its value. The first value
        /// is number minus the doubles before it; the second adds one unless the piece is itself a
        /// double. Example with a double at index 2: pieces 0 to 3 get (0,1), (1,2), (2,2) and
        /// (2,3). Each piece's first value therefore equals the previous piece's second, and with
        /// no doubles piece 5 reaches (5,6), within NUMBER_DOMINO_ELEMENTS.
        /// </summary>
        private DominoPiece.DominoSprites CalculatePieceElements(int number)
        {
            int simpleElements = 0;

            for (int i = 0; i < number; i++)
            {                
                if (_display.DoublePiecesDistribution().Contains(i))
                {
                    simpleElements++;
                }
            }

            int element1 = number - simpleElements;
            int element2 = number - simpleElements + (_display.DoublePiecesDistribution().Contains(number) ? 0 : 1);

            return new DominoPiece.DominoSprites(element1, element2);
        }


        /// <summary>
        /// Reveals the hidden chain piece when the correct button is pressed, or on any press while
        /// the current step is 1.
        /// </summary>
        private void FadeInDomino(OnButtonPressed eventData)
        {
            if(eventData.Button == _correctButton || MotorController.CurrentStep == 1)
            {
                _display.FadeInDomino(_dominoHidden);
            }
        }

        #endregion
        #region Variables

        //Constants
        private const int NUMBER_DOMINO_ELEMENTS = 7; //0-6
        /// <summary>
        /// Chain length assumed by SetDominosSprites and by Generate, which treats index 5 as the
        /// last piece.
        /// </summary>
        private const int NUMBER_DOMINO_PIECES = 6;
        private const int NUMBER_TAGS = 2;
        private const int BUTTONS_TO_LEAVE = 2;

        //Serialized

        //Private
        private List<DominoPiece> _buttonsDominos = new List<DominoPiece>();
        private List<Sprite> _sprites;
        private int _setNumber;
        private SpriteTag _spriteTag;
        private B27Display _display;
        private int _dominoHidden;
        private MSUButton _correctButton;

        //Configurations
        private readonly Shared.BackgroundConfiguration _backgroundConfiguration = new Shared.BackgroundConfiguration(Shared.BackgroundConfiguration.CompositionType.Bubbles);
        private readonly ButtonsConfiguration _buttonsConfiguration = new ButtonsConfiguration(MSUButtonHandler.ButtonType.Squared, 3); 
        private readonly Shared.InterfaceConfiguration _interfaceConfiguration = new Shared.InterfaceConfiguration(false);
        private readonly Shared.StepsConfiguration _stepsConfiguration = new Shared.StepsConfiguration(1, 1);
        private readonly Shared.StatementText _statementText = new Shared.StatementText("S5426", null);

        #endregion




    }
}
