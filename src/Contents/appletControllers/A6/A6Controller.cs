/*
 * Runs a matching activity: cards show numbers in different representations and are dragged into
 * solution holders, which are checked in pairs (holder 2k against 2k+1) by number. Start records
 * each card's rotation, builds the preschool table and loads a statement. Packs 4 to 11 draw three
 * distinct numbers and show each in two representations; other packs use the serialized
 * statements. Update makes the selected card follow the pointer, OnObjectSelected frees the card's
 * holder, and OnObjectDeselected drops it into a holder near the pointer or sends it back to its
 * container. Submit colours each pair, may animate the right answer, and passes the result to the
 * base applet.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Motors.Shared;
using Contents.Tools;
using Core.UI.TutorialHand;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Range = Contents.Motors.Commons.Range;
using RepresentationType = Contents.Motors.Commons.NumberRepresentation.RepresentationType;

namespace Contents.AppletControllers.A6
{
    public class A6Controller : Core.Contents.Applet
    {
        /// <summary>
        /// OnObjectSelected searches only this many holders for the picked-up card. A preschool
        /// statement fills six cards: three numbers in two representations each.
        /// </summary>
        private const int PRE_SCHOOL_MAX_CARDS = 6;
        /// <summary>
        /// Marks "no selection" in _selectedPiece, and is also the first argument of
        /// _defaultImageBox. Real selections are 1-based card numbers.
        /// </summary>
        private const int DEFAULT_SELECTED_PIECE = -1;

        [SerializeField] private InterfaceReferences _interfaceReferences;
        [SerializeField] private TutorialHandController _tutorialHandController;
        [SerializeField] private SmartMoveAnimationController _smartMove;
        [SerializeField] private Camera _sceneCamera;
        [SerializeField] private NumberAsSprites _numberAsSprites;
        /// <summary>
        /// Statements for non-preschool packs, indexed by CurrentStatement.
        /// </summary>
        [SerializeField] private A6Statement[] _a6Statements;
        /// <summary>
        /// Index i shows _statementImageBoxes[i], so the list must hold at least as many cards as a
        /// statement has image boxes.
        /// </summary>
        [SerializeField] private List<Card> _cardsList;
        /// <summary>
        /// Checked in pairs (0,1), (2,3) and so on by submit and result code, which step through
        /// the array by two.
        /// </summary>
        [SerializeField] private SolutionHolder[] _solutionHolders;
        
        private bool _isReady;
        /// <summary>
        /// The 1-based number of the card being dragged, or DEFAULT_SELECTED_PIECE; the card index
        /// is this minus one. PutBallOnGoalPosition also reads it to pick which image box to
        /// record.
        /// </summary>
        private int _selectedPiece;
        private bool _helpUsed;
        /// <summary>
        /// The rotation each card had at Start, with the same index as _cardsList. It is restored
        /// whenever a card goes back to its container.
        /// </summary>
        private Vector3[] _imageBoxRotations;
        private Vector3 _mousePosition;
        /// <summary>
        /// A card whose references are all unset, put in a holder to mean that the holder is empty.
        /// </summary>
        private Card _defaultCard;
        private ImageBox _defaultImageBox;
        /// <summary>
        /// Cleared when a card is picked up and set again on release, so a second card can't be
        /// grabbed in the middle of a drag.
        /// </summary>
        private bool _isDragAllowed;
        /// <summary>
        /// True from construction, so the first primary statement is not shuffled. Tutorial clears
        /// it once its demonstration starts.
        /// </summary>
        private bool _isTutorialActive;

        private readonly List<int> _preSchoolPacks;
        /// <summary>
        /// A single 4-second wait instance, reused each time the preschool hint runs.
        /// </summary>
        private readonly WaitForSeconds _preSchoolHelpTimer;
        private Dictionary<int, A6PreSchoolStatement> _preSchoolStatements;
        private List<ImageBox> _statementImageBoxes;

        private RepresentationPair _currentRepresentationPair;
        /// <summary>
        /// Kept across statements so that the next pair and the next pre-placed representation
        /// differ from the last ones.
        /// </summary>
        private RepresentationPair _previousRepresentationPair;
        private RepresentationType _previousInitialRepresentation;

        /// <summary>
        /// The drag animation of the latest hand hint. PreSchoolHelpTimer chains the second card
        /// onto its end event.
        /// </summary>
        private TutorialHandAnimation _handAnimation;

        private bool PreSchoolPack => _preSchoolPacks.Contains(CurrentPack);

        /// <summary>
        /// Keeps the dragged card under the pointer each frame. The screen position is projected
        /// into world space with z forced to 0 before and after, so the card stays in the z = 0
        /// plane.
        /// </summary>
        private void Update()
        {
            if (!UI.IsLocked)
            {
                _mousePosition = Input.mousePosition;
                _mousePosition.z = 0;
                _mousePosition = _sceneCamera.ScreenToWorldPoint(_mousePosition);
                _mousePosition.z = 0;

                if (_selectedPiece != DEFAULT_SELECTED_PIECE)
                {
                    _cardsList[_selectedPiece - 1].CardTransform.position = _mousePosition;
                }
            }
        }

        /// <summary>
        /// Order matters here: the rotations and the preschool table must exist before
        /// LoadStatement, which reads both, and _isTutorialActive is still true from the
        /// constructor during this first load.
        /// </summary>
        private void Start()
        {
            OnInit();
            Cursor.visible = true;
            _isReady = true;
            _defaultImageBox = new ImageBox(DEFAULT_SELECTED_PIECE, RepresentationType.Hands, true);

            _imageBoxRotations = new Vector3[_cardsList.Count];
            for (var i = 0; i < _cardsList.Count; i++)
                _imageBoxRotations[i] = _cardsList[i].CardTransform.localEulerAngles;

            _numberAsSprites.Initialization();
            InitializeStatementsDictionary();
            LoadStatement();

            // The interface is active, and the tutorial shown, only outside preschool packs.
            // Preschool packs get a timed hand hint instead.
            ConfigureInterface(!PreSchoolPack);
            _isTutorialActive = !PreSchoolPack;
            if (_isTutorialActive)
                Tutorial();
            else if (PreSchoolPack)
                StartCoroutine(PreSchoolHelpTimer());
        }

        private void ConfigureInterface(bool active)
        {
            _interfaceReferences.ApplyInterfaceConfiguration(new InterfaceConfiguration(active));
        }

        protected override void LoadStatement()
        {
            base.LoadStatement();
            // Clears the holders and the selection left by the previous statement before the new
            // one is built.
            ResetStatement();

            if (PreSchoolPack)
                GeneratePreSchoolStatement();
            else
                GeneratePrimaryStatement();
            
            StatementTextComponent.Translator.SetImmediate("S23");
        }

        /// <summary>
        /// Primary packs reveal the card numbers for a while. Preschool packs rebuild the board
        /// with one card of each pair placed, but only while helps remain.
        /// </summary>
        protected override void HelpAction(bool helpCalledByHelper)
        {
            if (!PreSchoolPack)
                StartCoroutine(DelayedHelp());
            else if (MaxHelps > 0)
                PreSchoolHelp();
            
            base.HelpAction(helpCalledByHelper);
        }

        /// <summary>
        /// clickedBox is a 1-based card number. Submit is hidden as soon as a card is touched, even
        /// when the pick-up is then refused.
        /// </summary>
        public void OnObjectSelected(int clickedBox)
        {
            SubmitButton.gameObject.SetActive(false);
            if (!_isDragAllowed || UI.IsLocked || _isTutorialActive)
                return;
            
            _isDragAllowed = false;
            var found = false;
            var i = 0;
            _selectedPiece = clickedBox;

            // Moving the container last among its siblings makes the dragged card draw above the
            // others.
            _cardsList[clickedBox - 1].CardContainer.SetAsLastSibling();
            // Frees the first holder, among the first six, that currently holds this card, so
            // lifting a card empties its slot.
            while (!found && i < PRE_SCHOOL_MAX_CARDS)
            {
                if (_solutionHolders[i].CurrentCard.CompareTo(_cardsList[_selectedPiece - 1]))
                {
                    _solutionHolders[i].Occupied = false;
                    _solutionHolders[i].CurrentImageBox = _defaultImageBox;
                    _solutionHolders[i].CurrentCard = _defaultCard;
                    found = true;
                }

                i++;
            }
        }

        /// <summary>
        /// Drops the dragged card. Any holder within one world unit of the pointer on both axes
        /// takes it, and a card already there is first sent back to its container.
        /// </summary>
        public void OnObjectDeselected()
        {
            if (!UI.IsLocked)
            {
                var found = false;
                for (var i = 0; i < _solutionHolders.Length; i++)
                {
                    if (IsGoalPosition(i))
                    {
                        if (_solutionHolders[i].Occupied)
                        {
                            // Only the displaced card's position is reset here;
                            // SetCardCorrectPosition then overwrites the holder's state.
                            ResetHolderCard(i);
                            
                            SetCardCorrectPosition(i, _selectedPiece - 1);
                            
                            found = true;
                        }
                        else
                        {
                            SetCardCorrectPosition(i, _selectedPiece - 1);
                            found = true;
                        }
                    }
                }

                // When no holder is near the pointer, the card returns to its container.
                if (!found && _selectedPiece != DEFAULT_SELECTED_PIECE)
                    ResetCardPosition(_selectedPiece - 1);

                _selectedPiece = DEFAULT_SELECTED_PIECE;
                // Submit is offered only when every holder has a card.
                SubmitButton.gameObject.SetActive(CheckIfAllOccupied());
            }

            _isDragAllowed = true;
        }

        public override void OnSubmitButtonClick()
        {
            // Ignored before the board is ready or after the applet has completed. The check runs
            // as a coroutine because it waits on timed feedback.
            if (!_isReady || CurrentState == State.completed)
                return;

            StartCoroutine(IsInputOk());
        }

        /// <summary>
        /// The card transform sits inside its container, so local zero puts the card back at its
        /// starting spot.
        /// </summary>
        private void ResetCardPosition(int cardIndex)
        {
            _cardsList[cardIndex].CardTransform.localPosition = Vector3.zero;
            _cardsList[cardIndex].CardTransform.localEulerAngles = _imageBoxRotations[cardIndex];
        }

        /// <summary>
        /// Snaps the card onto the holder and aligns it with its container's world rotation. The
        /// holder records the image box of _selectedPiece, so _selectedPiece must point at this
        /// card when this is called.
        /// </summary>
        private void SetCardCorrectPosition(int holderIndex, int cardIndex)
        {
            _cardsList[cardIndex].CardTransform.position = PutBallOnGoalPosition(holderIndex);
            _cardsList[cardIndex].CardTransform.rotation = _cardsList[cardIndex].CardContainer.rotation;
            _solutionHolders[holderIndex].CurrentCard = _cardsList[cardIndex];
        }

        /// <summary>
        /// Sends the holder's current card back to its container, finding its recorded rotation
        /// through its index in _cardsList. The holder's flags are left for the caller to set.
        /// </summary>
        private void ResetHolderCard(int holderIndex)
        {
            _solutionHolders[holderIndex].CurrentCard.CardTransform.localPosition = Vector3.zero;
            _solutionHolders[holderIndex].CurrentCard.CardTransform.localEulerAngles = _imageBoxRotations[_cardsList.IndexOf(_solutionHolders[holderIndex].CurrentCard)];
        }

        /// <summary>
        /// Places every card of the given representation in holders 0, 2, 4 and so on, one per
        /// pair, and leaves the odd holders for the player. Example: three numbers with Eggs chosen
        /// puts three Eggs cards in holders 0, 2 and 4.
        /// </summary>
        private void SetCardsToInitialHolders(RepresentationType initialRepresentation)
        {
            List<ImageBox> decidedRepresentation = _statementImageBoxes.FindAll(x => x.Representation == initialRepresentation);
            List<int> decidedRepresentationIndexes = new List<int>();
            foreach (var imageBox in decidedRepresentation)
            {
                // The position of the matching image box in the statement list is also the card
                // index, because SetImageBoxInfoToCards assigns boxes to cards one to one.
                decidedRepresentationIndexes.Add(_statementImageBoxes.FindIndex(x => x.CompareTo(imageBox)));
            }

            var holderIndex = 0;
            foreach (var index in decidedRepresentationIndexes)
            {
                // PutBallOnGoalPosition reads _selectedPiece, so it is set to this card (1-based)
                // for the call and cleared afterwards.
                _selectedPiece = index + 1;
                SetCardCorrectPosition(holderIndex, index);
                _selectedPiece = DEFAULT_SELECTED_PIECE;
                holderIndex += 2;
            }
        }

        /// <summary>
        /// Shows the card with its sprite and hides its number text. It then moves the card to its
        /// container and restores the recorded rotation.
        /// </summary>
        private void InitializeCard(Card card, Vector3 rotations)
        {
            card.CardContainer.gameObject.SetActive(true);
            card.CardGameObject.SetActive(true);
            card.CardImage.gameObject.SetActive(true);
            card.CardText.gameObject.SetActive(false);
            card.CardTransform.localPosition = Vector3.zero;
            card.CardTransform.position = card.CardContainer.position;
            card.CardTransform.localEulerAngles = rotations;
        }

        /// <summary>
        /// For a real holder index, records the selected card's image box, marks the holder
        /// occupied and returns the holder's world position. For DEFAULT_SELECTED_PIECE it changes
        /// nothing and returns the zero vector.
        /// </summary>
        private Vector3 PutBallOnGoalPosition(int i)
        {
            if (i != DEFAULT_SELECTED_PIECE)
            {
                _solutionHolders[i].CurrentImageBox = _statementImageBoxes[_selectedPiece - 1];
                _solutionHolders[i].Occupied = true;
                return _solutionHolders[i].CardHolder.position;
            }

            return new Vector3();
        }

        private void ResetStatement()
        {
            SubmitButton.gameObject.SetActive(false);
            _isReady = true;
            _selectedPiece = DEFAULT_SELECTED_PIECE;
            _helpUsed = false;
            
            // Sprites from the previous statement are destroyed here, before the new ones are
            // created.
            _numberAsSprites.DestroySprites();

            ResetAllSolutionHolders();
        }

        private void ResetAllSolutionHolders()
        {
            for (var i = 0; i < _solutionHolders.Length; i++)
            {
                ResetSolutionHolder(i);
            }
        }
        
        /// <summary>
        /// An empty holder holds the placeholder image box and the empty card, so comparisons
        /// against it find no real card.
        /// </summary>
        private void ResetSolutionHolder(int solutionHolderIndex)
        {
            _solutionHolders[solutionHolderIndex].Occupied = false;
            _solutionHolders[solutionHolderIndex].CurrentImageBox = _defaultImageBox;
            _solutionHolders[solutionHolderIndex].CurrentCard = _defaultCard;
        }

        /// <summary>
        /// Runs only when CurrentStatement indexes into _a6Statements; otherwise the cards keep
        /// what they had. The serialized list is shuffled in place, so its new order stays in the
        /// stored statement.
        /// </summary>
        private void GeneratePrimaryStatement()
        {
            if (CurrentStatement < _a6Statements.Length)
            {
                _statementImageBoxes = _a6Statements[CurrentStatement].ImageBoxes;
                if (!_isTutorialActive)
                    ShuffleImageBoxList(_statementImageBoxes);
                SetImageBoxInfoToCards(_a6Statements[CurrentStatement].StatementRange);
            }
        }

        /// <summary>
        /// Builds six cards from three numbers. All containers are hidden first, and
        /// SetImageBoxInfoToCards re-enables only the six that receive an image box.
        /// </summary>
        private void GeneratePreSchoolStatement()
        {
            var currentStatement = _preSchoolStatements[CurrentPack];
            _statementImageBoxes = new List<ImageBox>();
            var numbersToRepresent = GenerateUsedNumbers(currentStatement);

            foreach (var card in _cardsList)
            {
                card.CardContainer.gameObject.SetActive(false);
            }

            _currentRepresentationPair = GeneratePairs(numbersToRepresent, currentStatement.Representations, currentStatement.IsText);
            SetStatementImageBoxPairs(numbersToRepresent);
            
            ShuffleImageBoxList(_statementImageBoxes);
            SetImageBoxInfoToCards(currentStatement.Range);
            
            // Packs with cards placed (4, 5, 8 and 9) call the help and step composition setters
            // with 0. They then start with one card of each pair already in its holder.
            if (currentStatement.HasCardPlaced)
            {
                ChangeHelpsComposition(0);
                ChangeStepComposition(0);
                var initialRepresentation = DefineInitialRepresentation(_currentRepresentationPair);
                SetCardsToInitialHolders(initialRepresentation);
            }
        }

        /// <summary>
        /// Card i takes image box i. The sprite representation is built on the card image's rect
        /// transform and the image itself is disabled. The number text is filled in but stays
        /// hidden until help shows it.
        /// </summary>
        private void SetImageBoxInfoToCards(Range range)
        {
            for (var i = 0; i < _statementImageBoxes.Count; i++)
            {
                InitializeCard(_cardsList[i], _imageBoxRotations[i]);
                var imageBox = _statementImageBoxes[i];
                _numberAsSprites.SetRepresentation(imageBox.Number, _cardsList[i].CardImage.rectTransform, range, imageBox.Representation);
                _cardsList[i].CardImage.enabled = false;
                _cardsList[i].CardText.text = imageBox.Number.ToString();
                _cardsList[i].CardText.outlineWidth = 0.2f;
                // In pack 0, cards whose image box is marked Unpaired are hidden.
                if (imageBox.Unpaired && CurrentPack == 0)
                    _cardsList[i].CardContainer.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Adds two boxes per number, one for each representation, in order. Example: numbers 2, 5,
        /// 1 with pair (Text, Hands) give 2-Text, 2-Hands, 5-Text, 5-Hands, 1-Text, 1-Hands before
        /// shuffling.
        /// </summary>
        private void SetStatementImageBoxPairs(List<int> numbersToRepresent)
        {
            foreach (var number in numbersToRepresent)
            {
                ImageBox imageBox = new ImageBox(number, _currentRepresentationPair.Representation1);
                _statementImageBoxes.Add(imageBox);
                
                imageBox = new ImageBox(number, _currentRepresentationPair.Representation2);
                _statementImageBoxes.Add(imageBox);
            }
        }

        /// <summary>
        /// Draws three distinct numbers from the inclusive range; the int form of Random.Range
        /// excludes its upper bound, hence the +1. Duplicates are redrawn, so the range must span
        /// at least three values. Range 1 to 3 always yields 1, 2 and 3 in some order.
        /// </summary>
        private List<int> GenerateUsedNumbers(A6PreSchoolStatement currentStatement)
        {
            var generatedNumbers = new List<int>();
            var numbersCreated = 0;
            while (numbersCreated < 3)
            {
                var currentNumber = Random.Range(currentStatement.Range.MinRange, currentStatement.Range.MaxRange + 1);

                if (generatedNumbers.Contains(currentNumber))
                    continue;
                                
                generatedNumbers.Add(currentNumber);
                numbersCreated++;
            }

            return generatedNumbers;
        }

        /// <summary>
        /// Picks which representation starts in the holders, never the same one as last time. In
        /// text packs Text is forced whenever the last pick wasn't Text, so picks alternate: Text,
        /// then the other side of the pair, then Text again.
        /// </summary>
        private RepresentationType DefineInitialRepresentation(RepresentationPair currentRepresentationPair)
        {
            RepresentationType initialRepresentation;
            do
            {
                initialRepresentation = Random.value > 0.5f ? currentRepresentationPair.Representation1 : currentRepresentationPair.Representation2;
                if(_previousInitialRepresentation != RepresentationType.Text && _preSchoolStatements[CurrentPack].IsText)
                    initialRepresentation = RepresentationType.Text;
            } while (_previousInitialRepresentation == initialRepresentation);

            _previousInitialRepresentation = initialRepresentation;
            return initialRepresentation;
        }

        /// <summary>
        /// Draws pairs until IsValidPair accepts one. With usingText the first side is always Text;
        /// the representation list passed in holds no Text, so only the second side is random. The
        /// accepted pair becomes the previous pair for the next statement.
        /// </summary>
        private RepresentationPair GeneratePairs(List<int> numbersToUse, List<RepresentationType> representations, bool usingText)
        {
            RepresentationPair currentRepresentationPair;
            do
            {
                var firstRep = usingText ? RepresentationType.Text : representations[Random.Range(0, representations.Count)];
                var secondRep = representations[Random.Range(0, representations.Count)];
                currentRepresentationPair = new RepresentationPair(firstRep, secondRep);
            } while (!IsValidPair(numbersToUse, currentRepresentationPair));

            _previousRepresentationPair = currentRepresentationPair;
            return currentRepresentationPair;
        }

        /// <summary>
        /// True when a card is held and the pointer lies strictly within one world unit of the
        /// holder on both x and y. Example: a holder at (2, 0) and a pointer at (2.5, -0.9) give a
        /// difference of (0.5, -0.9), which is inside. A pointer at (3, 0) gives an x difference of
        /// 1, which is outside.
        /// </summary>
        private bool IsGoalPosition(int i)
        {
            if (_selectedPiece != DEFAULT_SELECTED_PIECE)
            {
                _mousePosition = Input.mousePosition;
                _mousePosition.z = 0;
                _mousePosition = _sceneCamera.ScreenToWorldPoint(_mousePosition);
                _mousePosition.z = 0;
                var difference = _mousePosition - _solutionHolders[i].CardHolder.position;

                if (difference.x < 1 && difference.x > -1 && difference.y < 1 && difference.y > -1) return true;

                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns false as soon as a holder is free, and true only when all holders are occupied.
        /// An empty holder array gives false.
        /// </summary>
        private bool CheckIfAllOccupied()
        {
            var allOccupied = false;
            for (var i = 0; i < _solutionHolders.Length; i++)
            {
                if (!_solutionHolders[i].Occupied)
                {
                    allOccupied = false;
                    break;
                }

                allOccupied = true;
            }

            return allOccupied;
        }
        
        /// <summary>
        /// A pair is valid when it doesn't equal the previous pair by RepresentationPair.CompareTo,
        /// its two representations differ, and neither side is Dices if a 0 was drawn. Example:
        /// numbers 0, 2, 3 without text leave only Eggs with Hands.
        /// </summary>
        private bool IsValidPair(List<int> numbersToUse, RepresentationPair representationsPair)
        {
            var isValidPair = !representationsPair.CompareTo(_previousRepresentationPair);
            isValidPair &= representationsPair.Representation1 != representationsPair.Representation2;
            isValidPair &= CheckIfValidRepresentation(numbersToUse, representationsPair.Representation1);
            isValidPair &= CheckIfValidRepresentation(numbersToUse, representationsPair.Representation2);
            return isValidPair;
        }

        private bool CheckIfValidRepresentation(List<int> numbers, RepresentationType representation)
        {
            return !numbers.Contains(0) || representation != RepresentationType.Dices;
        }

        /// <summary>
        /// A pair of holders is correct when both have cards and those cards carry the same number.
        /// </summary>
        private bool CheckSolutionHoldersPair(SolutionHolder[] solutionHolders, int firstPairIndex)
        {
            return solutionHolders[firstPairIndex].CurrentImageBox.Number == solutionHolders[firstPairIndex + 1].CurrentImageBox.Number &&
                   solutionHolders[firstPairIndex].Occupied && solutionHolders[firstPairIndex + 1].Occupied;
        }

        private int CountOccupiedSolutionHolders()
        {
            var occupiedCount = 0;
            foreach (var solutionHolder in _solutionHolders)
            {
                if (solutionHolder.Occupied)
                    occupiedCount++;
            }
            return occupiedCount;
        }

        /// <summary>
        /// Demonstrates one drag: the hand drags the first active card into holder 0. The holder is
        /// filled at once rather than when the animation ends, and the UI unlocks on the
        /// animation's end event.
        /// </summary>
        private void Tutorial()
        {
            LockUI();
            var index = 0;
            while (!_cardsList[index].CardGameObject.activeInHierarchy) index++;

            _cardsList[index].CardTransform.rotation = _solutionHolders[0].CardHolder.rotation;
            _cardsList[index].CardContainer.SetAsLastSibling();
            // The hand animates in its own local space, so the holder's world position is
            // converted into it.
            var endValue = _tutorialHandController.transform.InverseTransformPoint(_solutionHolders[0].CardHolder.position);
            var handAnimation = _tutorialHandController.DragAnimation(_cardsList[index].CardGameObject, endValue, false);
            _solutionHolders[0].CurrentImageBox = _statementImageBoxes[index];
            _solutionHolders[0].Occupied = true;
            _solutionHolders[0].CurrentCard = _cardsList[index];
            handAnimation.OnDragAnimationEnd += UnLockUI;
            _isTutorialActive = false;
        }

        /// <summary>
        /// Preschool hint, run after a 4-second wait and skipped if a card is being dragged. On an
        /// empty board the hand drags the first active card to holder 0 and, when that drag ends,
        /// drags its matching card to holder 1.
        /// </summary>
        private IEnumerator PreSchoolHelpTimer()
        {
            yield return _preSchoolHelpTimer;
            if (_selectedPiece != DEFAULT_SELECTED_PIECE)
                yield break;
            
            const int firstHolderIndex = 0;
            const int secondHolderIndex = 1;
            
            if (CountOccupiedSolutionHolders() == 0)
            {
                int firstCardIndex = 0;
                while (!_cardsList[firstCardIndex].CardGameObject.activeInHierarchy) firstCardIndex++;
                SetCardWithHand(firstCardIndex, firstHolderIndex);
                var secondCardIndex = FindPairCardIndex(firstCardIndex);
                // SetCardWithHand replaces _handAnimation, so this handler attaches to the first
                // drag. That drag's UnLockUI, subscribed earlier, runs before this handler.
                _handAnimation.OnDragAnimationEnd += () => SetCardWithHand(secondCardIndex, secondHolderIndex);
            }
            else
            {
                // With cards pre-placed, the hint completes the first pair that has one holder
                // filled and the other free, only while no more than half the holders are filled.
                var placedHolderIndex = 0;
                // XOR with 1 gives a holder's partner: 0 and 1, 2 and 3, 4 and 5. Example: with
                // holders 0, 2 and 4 pre-filled and 1 empty, the loop stops at 0, and the hand
                // fills holder 1 with the card matching holder 0's card.
                while (placedHolderIndex < _solutionHolders.Length && (!_solutionHolders[placedHolderIndex].Occupied || _solutionHolders[placedHolderIndex ^ 1].Occupied))
                    placedHolderIndex++;
                if (_preSchoolStatements[CurrentPack].HasCardPlaced && CountOccupiedSolutionHolders() <= _solutionHolders.Length / 2 && placedHolderIndex < _solutionHolders.Length)
                {
                    var firstCardIndex = FindPairCardIndex(_cardsList.IndexOf(_solutionHolders[placedHolderIndex].CurrentCard));
                    SetCardWithHand(firstCardIndex, placedHolderIndex ^ 1);
                }
            }
        }

        /// <summary>
        /// Colours every pair for 2.5 seconds: green when both holders show the same number, red
        /// otherwise. A single red pair makes the result false.
        /// </summary>
        private IEnumerator IsInputOk()
        {
            SubmitButton.gameObject.SetActive(false);
            LockUI();
            var result = true;

            for (int i = 0; i < _solutionHolders.Length; i += 2)
            {
                if (_solutionHolders[i].CurrentImageBox.Number == _solutionHolders[i + 1].CurrentImageBox.Number)
                {
                    _solutionHolders[i].ValidationImage.gameObject.SetActive(true);
                    _solutionHolders[i + 1].ValidationImage.gameObject.SetActive(true);
                    _solutionHolders[i].ValidationImage.color = Color.green;
                    _solutionHolders[i + 1].ValidationImage.color = Color.green;
                }
                else
                {
                    _solutionHolders[i].ValidationImage.gameObject.SetActive(true);
                    _solutionHolders[i + 1].ValidationImage.gameObject.SetActive(true);
                    _solutionHolders[i].ValidationImage.color = Color.red;
                    _solutionHolders[i + 1].ValidationImage.color = Color.red;
                    result = false;
                }
            }

            yield return new WaitForSeconds(2.5f);

            for (var i = 0; i < _solutionHolders.Length; i++)
            {
                _solutionHolders[i].ValidationImage.gameObject.SetActive(false);
                _solutionHolders[i].ValidationImage.color = Color.white;
            }

            // A wrong answer shows the solution when help was already used or when no helps are
            // allowed.
            if ((_helpUsed && !result) || (MaxHelps == 0 && !result))
            {
                StartCoroutine(ShowResult());
                yield return new WaitForSeconds(5f);
            }

            // The base applet receives the result only after the feedback and any solution
            // animation have finished.
            LastResult = result;
            base.OnSubmitButtonClick();
            
            yield return new WaitForSeconds(3);
            
            UnLockUI();
        }

        /// <summary>
        /// Primary help: shows the number text on every card for 5 seconds, with the UI locked and
        /// submit hidden. It then restores submit if the board is full.
        /// </summary>
        private IEnumerator DelayedHelp()
        {
            LockUI();
            SubmitButton.gameObject.SetActive(false);
            for (int i = 0; i < _cardsList.Count; i++)
            {
                _cardsList[i].CardText.gameObject.SetActive(true);
            }
            
            yield return new WaitForSeconds(5);
            for (int i = 0; i < _cardsList.Count; i++)
            {
                _cardsList[i].CardText.gameObject.SetActive(false);
            }
            SubmitButton.gameObject.SetActive(CheckIfAllOccupied());
            UnLockUI();
            _helpUsed = true;
        }

        /// <summary>
        /// Preschool help: every card goes back to its container, all holders are cleared, and the
        /// cards of the pair's first representation are placed in the even holders.
        /// </summary>
        private void PreSchoolHelp()
        {
            for (var i = 0; i < _cardsList.Count; i++)
            {
                ResetCardPosition(i);
            }

            ResetAllSolutionHolders();
            
            SetCardsToInitialHolders(_currentRepresentationPair.Representation1);

            _helpUsed = true;
        }

        /// <summary>
        /// Animates the correct solution without changing any holder state.
        /// </summary>
        private IEnumerator ShowResult()
        {
            LockUI();
            var wrongPairs = new List<KeyValuePair<int, Card>>();
            var wrongHolders = new List<SolutionHolder>();
            _smartMove.AnimationSpeed = 2;
            
            var index = 0;
            // Cards whose image boxes are paired are collected with their numbers, while unpaired
            // ones slide back to their containers. Number text is shown only outside preschool
            // packs.
            foreach (var imageBox in _statementImageBoxes)
            {
                if (!imageBox.Unpaired)
                    wrongPairs.Add(new KeyValuePair<int, Card>(imageBox.Number, _cardsList[index]));
                else
                {
                    _smartMove.StartAnimation(_cardsList[index].CardGameObject, _cardsList[index].CardContainer.position);
                    _cardsList[index].CardTransform.localEulerAngles = _imageBoxRotations[index];
                }
                _cardsList[index].CardText.gameObject.SetActive(!PreSchoolPack);
                index++;
            }

            // Sorting by number puts matching cards next to each other; for example, keys 3, 1, 3,
            // 1 become 1, 1, 3, 3.
            wrongPairs.Sort((x, y) => x.Key.CompareTo(y.Key));

            // Correct pairs keep their cards, which are removed from the list by number and card
            // reference. For wrong pairs, both holders are collected in order.
            for (int i = 0; i < _solutionHolders.Length; i += 2)
            {
                if (!CheckSolutionHoldersPair(_solutionHolders, i))
                {
                    wrongHolders.Add(_solutionHolders[i]);
                    wrongHolders.Add(_solutionHolders[i + 1]);
                }
                else
                {
                    var solutionHolderPair = new KeyValuePair<int, Card>(_solutionHolders[i].CurrentImageBox.Number, _solutionHolders[i].CurrentCard);
                    wrongPairs.Remove(solutionHolderPair);
                    solutionHolderPair = new KeyValuePair<int, Card>(_solutionHolders[i + 1].CurrentImageBox.Number, _solutionHolders[i + 1].CurrentCard);
                    wrongPairs.Remove(solutionHolderPair);
                }
            }

            // The i-th leftover card goes to the i-th wrong holder, so each wrong pair receives
            // two cards of one number. Example: leftovers 1-A, 1-B, 3-C, 3-D and wrong holders 2,
            // 3, 4, 5 send A and B to holders 2 and 3, and C and D to holders 4 and 5.
            for (var i = 0; i < wrongHolders.Count; i++)
            {
                _smartMove.StartAnimation(wrongPairs[i].Value.CardGameObject, wrongHolders[i].CardHolder.position);
                wrongPairs[i].Value.CardTransform.rotation = wrongPairs[i].Value.CardContainer.rotation;
            }

            yield return new WaitForSeconds(2f);
            for (var i = 0; i < _solutionHolders.Length; i++)
            {
                _solutionHolders[i].ValidationImage.gameObject.SetActive(true);
                _solutionHolders[i].ValidationImage.color = Color.green;
            }

            yield return new WaitForSeconds(2f);
            for (var i = 0; i < _solutionHolders.Length; i++)
            {
                _solutionHolders[i].ValidationImage.gameObject.SetActive(false);
                _solutionHolders[i].ValidationImage.color = Color.white;
            }

            UnLockUI();
        }

        /// <summary>
        /// Hand-drags one card into one holder, like Tutorial but for any card and holder. Holder
        /// state is set before the drag ends, and _handAnimation keeps the drag so that callers can
        /// chain onto its end.
        /// </summary>
        private void SetCardWithHand(int cardIndex, int solutionHolderIndex)
        {
            LockUI();

            _cardsList[cardIndex].CardTransform.rotation = _solutionHolders[solutionHolderIndex].CardHolder.rotation;
            _cardsList[cardIndex].CardContainer.SetAsLastSibling();
            var endValue = _tutorialHandController.transform.InverseTransformPoint(_solutionHolders[solutionHolderIndex].CardHolder.position);
            _handAnimation = _tutorialHandController.DragAnimation(_cardsList[cardIndex].CardGameObject, endValue,false);
            _solutionHolders[solutionHolderIndex].CurrentImageBox = _statementImageBoxes[cardIndex];
            _solutionHolders[solutionHolderIndex].Occupied = true;
            _solutionHolders[solutionHolderIndex].CurrentCard = _cardsList[cardIndex];
            _handAnimation.OnDragAnimationEnd += UnLockUI;
        }

        /// <summary>
        /// Swaps each position with a random position anywhere in the list, in place.
        /// </summary>
        private void ShuffleImageBoxList(List<ImageBox> currentList)
        {
            for (var i = 0; i < currentList.Count; i++)
            {
                var temp = currentList[i];
                var randomIndex = Random.Range(0, currentList.Count);
                currentList[i] = currentList[randomIndex];
                currentList[randomIndex] = temp;
            }
        }

        /// <summary>
        /// Returns the index of the first image box with the same number but another
        /// representation, which is the card that completes the pair.
        /// </summary>
        private int FindPairCardIndex(int cardIndex)
        {
            var imageBox = _statementImageBoxes[cardIndex];
            return _statementImageBoxes.IndexOf(_statementImageBoxes.Find(x => x.Number == imageBox.Number && x.Representation != imageBox.Representation));
        }

        /// <summary>
        /// Preschool settings per pack: the range, whether cards start placed, and whether Text is
        /// one side. Packs 4 to 7 use Text, packs 4, 5, 8 and 9 start with cards placed, and all
        /// packs share one representation list.
        /// </summary>
        private void InitializeStatementsDictionary()
        {
            var preSchoolRepresentations = new List<RepresentationType>
            {
                RepresentationType.Eggs,
                RepresentationType.Dices,
                RepresentationType.Hands
            };
            _preSchoolStatements = new Dictionary<int, A6PreSchoolStatement>
            {
                { 4, new A6PreSchoolStatement(new Range(1, 3), true, true, preSchoolRepresentations) },
                { 5, new A6PreSchoolStatement(new Range(0, 4), true, true, preSchoolRepresentations) },
                { 6, new A6PreSchoolStatement(new Range(0, 7), false, true, preSchoolRepresentations) },
                { 7, new A6PreSchoolStatement(new Range(0, 10), false, true, preSchoolRepresentations) },
                { 8, new A6PreSchoolStatement(new Range(1, 3), true, false, preSchoolRepresentations) },
                { 9, new A6PreSchoolStatement(new Range(0, 4), true, false, preSchoolRepresentations) },
                { 10, new A6PreSchoolStatement(new Range(0, 6), false, false, preSchoolRepresentations) },
                { 11, new A6PreSchoolStatement(new Range(0, 10), false, false, preSchoolRepresentations) },
            };
        }

        #region Structs
        /// <summary>
        /// Serialized statement for a primary pack: its image boxes in card order, plus the range
        /// passed to sprite generation.
        /// </summary>
        [System.Serializable]
        private struct A6Statement
        {
            [SerializeField] private List<ImageBox> _imageBoxes;
            [SerializeField] private Range _range;

            public List<ImageBox> ImageBoxes => _imageBoxes;
            public Range StatementRange => _range;
        }
        #endregion

        /// <summary>
        /// Readonly fields must be assigned here. _isTutorialActive starts true, which keeps the
        /// first primary statement unshuffled.
        /// </summary>
        public A6Controller()
        {
            _selectedPiece = DEFAULT_SELECTED_PIECE;
            _mousePosition = Vector3.zero;
            _defaultCard = new Card();
            _isDragAllowed = true;
            _isTutorialActive = true;
            _preSchoolPacks = new List<int>
            {
                4, 5, 6, 7, 8, 9, 10, 11
            };
            _preSchoolHelpTimer = new WaitForSeconds(4f);
            _currentRepresentationPair = new RepresentationPair();
            _previousRepresentationPair = new RepresentationPair();
        }
    }
}
