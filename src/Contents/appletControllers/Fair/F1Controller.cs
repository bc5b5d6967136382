/*
 * Runs a grid-filling puzzle in which coloured pieces are dragged onto grid cells until no cell is
 * left free. LoadStatement takes the pack for CurrentPack, shows only its panel, resets the
 * occupancy arrays and records the cells that static pieces already cover. Draggable pieces report
 * pointer down to OnPieceSelected, which frees the cells that piece held, and pointer up to
 * OnPieceDeselected, which tests the drop with IsGoalPosition. A valid drop snaps the piece,
 * counts a movement and lets CheckResult end the activity once every cell is covered. The UI lock
 * and unlock events switch dragging off and on.
 */
using System;
using static Definitions.General;
using Contents.Tools;
using TMPro;
using UnityEngine;
using Core.Game.Fair;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair
{
    public class F1Controller : FairApplet
    {
        
        /// <summary>
        /// Puzzle data for one pack. Because this is a struct, _currentGeometryPack holds a copy:
        /// the occupancy arrays created through that copy are not seen by the element in
        /// _geometryPacks, while the grid and pieces arrays are shared references.
        /// </summary>
        [Serializable]
        private struct GeometryPack
        {
            public GameObject panel;
            public Transform[] grid;
            public FairGeometryPiece[] pieces;

            /// <summary>
            /// One flag per grid cell, set while any piece covers that cell.
            /// </summary>
            public bool[] occupiedPositions;
            /// <summary>
            /// Indexed [piece, cell]; records which cells each piece covers, so exactly those cells
            /// can be freed when that piece is picked up again.
            /// </summary>
            public bool[,] occupiedPiecePositions;

            /// <summary>
            /// Number of draggable (non-static) pieces, used as the move target. For example, 5
            /// pieces with 2 static give 3.
            /// </summary>
            public int TotalMovements => Array.FindAll(pieces, x => !x.IsPieceAlreadyPositioned).Length;

            /// <summary>
            /// Replaces both arrays with new all-false arrays sized to the grid and the pieces, so
            /// every earlier placement is forgotten.
            /// </summary>
            public void InitializePositions()
            {
                occupiedPositions = new bool[grid.Length];
                for (int i = 0; i < occupiedPositions.Length; i++)
                {
                    occupiedPositions[i] = false;
                }
                occupiedPiecePositions = new bool[pieces.Length, grid.Length];
            }
        }
        private const float SOUND_VOLUME = 0.3f;
        /// <summary>
        /// Largest world-space distance between a piece part and a grid cell for that part to count
        /// as lying on the cell.
        /// </summary>
        private readonly float GOAL_THRESHOLD = 0.4f;

   //    ┌─────────────────────────────────────────────────────────────────┐
   //    │ REFERENCES
   //    └─────────────────────────────────────────────────────────────────┘

        [SerializeField] private Button _resetButton = default;
        [SerializeField] private GeometryPack[] _geometryPacks;
        [SerializeField] private Color[] _pieceColors;
        [SerializeField] private TextMeshProUGUI _movementsText = default;

        [Header("Feedback elements")]
        [SerializeField] private GameObject _completionEffect = default;
        [SerializeField] private AudioClip _selectPieceSound;
        [SerializeField] private AudioClip _deselectPieceSound;
        [SerializeField] private AudioClip _completionSound;
        [SerializeField] private AudioClip _generalBackgroundMusic;

   //    ┌─────────────────────────────────────────────────────────────────┐
   //    │ FIELDS
   //    └─────────────────────────────────────────────────────────────────┘
        
        private int _currentPiece = -1;
        /// <summary>
        /// Cell matched by the piece's first child part in IsGoalPosition, or -1 when there is
        /// none. PutBallOnGoal snaps the piece to this cell.
        /// </summary>
        private int _newPiecePosition = -1;
        private int _movements;

        private GeometryPack _currentGeometryPack;
        private int _totalPackPieces;

        /// <summary>
        /// Runs on pointer down. It makes the piece current, moves it to the last sibling so it
        /// draws above the others, and clears every cell it occupied so that the drop test does not
        /// count the piece against itself.
        /// </summary>
        public void OnPieceSelected (int pieceId)
        {
            if (ValidPieceId(pieceId))
            {
                _currentPiece = pieceId;
                _currentGeometryPack.pieces[_currentPiece].transform.SetAsLastSibling();
                SoundManager.Instance?.PlaySoundEffect(_selectPieceSound, SOUND_VOLUME);

                for (int i = 0; i < _currentGeometryPack.grid.Length; i++)
                {
                    if (_currentGeometryPack.occupiedPiecePositions[_currentPiece, i])
                    {
                        _currentGeometryPack.occupiedPositions[i] = false;
                    }
                    _currentGeometryPack.occupiedPiecePositions[_currentPiece, i] = false;
                }
            }
        }

        /// <summary>
        /// Only pieceId is validated; the drop test and the snapping work on _currentPiece, as set
        /// on pointer down. A failed IsGoalPosition has already sent the piece back to its origin,
        /// so no extra handling is needed here.
        /// </summary>
        public void OnPieceDeselected(int pieceId)
        {
            if (ValidPieceId(pieceId) && IsGoalPosition())
            {
                if (_currentGeometryPack.pieces[_currentPiece].ActiveDraggable)
                {
                    PutBallOnGoal();

                    // Calcular resultado (ganó)
                    CheckResult();
                }
                
            }
            // Cleared on every pointer up, whether or not the drop succeeded.
            _currentPiece = -1;
        }

        /// <summary>
        /// Handler for the UI unlock event. ActiveDraggable ignores the change for static pieces.
        /// </summary>
        private void EnableDragOnPieces()
        {
            for (int i = 0; i < _totalPackPieces; i++)
            {
                _currentGeometryPack.pieces[i].ActiveDraggable = true;
            }
        }

        private void DisableDragOnPieces()
        {
            for (int i = 0; i < _totalPackPieces; i++)
            {
                _currentGeometryPack.pieces[i].ActiveDraggable = false;
            }
        }


        /// <summary>
        /// True for ids below the piece count, except -1, which marks "no piece".
        /// </summary>
        public bool ValidPieceId(int value)
        {
            return value < _totalPackPieces && value != -1;
        }

        protected override void LoadStatement()
        {
            // The pack is selected before anything else, because every later step reads
            // _currentGeometryPack and _totalPackPieces.
            _currentGeometryPack = _geometryPacks[CurrentPack];
            _totalPackPieces = _currentGeometryPack.pieces.Length;
            for (int i = 0; i < _geometryPacks.Length; i++)
            {
                _geometryPacks[i].panel.SetActive(i == CurrentPack);
            }
            UpdateMovements(0);
            
            // Must run before the static pieces below register their cells.
            _currentGeometryPack.InitializePositions();
            for (int j = 0; j < _totalPackPieces; j++)
            {
                
                // Static pieces are tinted grey and get no callbacks. Running IsGoalPosition with
                // _currentPiece = j marks their cells as occupied, so those cells count towards
                // completion; the returned value is ignored.
                if (_currentGeometryPack.pieces[j].IsPieceAlreadyPositioned)
                {
                    _currentGeometryPack.pieces[j].InitializePiece(j, Color.grey);
                    _currentPiece = j;
                    IsGoalPosition();
                }
                else
                {
                    // _pieceColors is indexed by piece index, so it needs at least as many entries
                    // as the pack has pieces.
                    _currentGeometryPack.pieces[j].InitializePiece(j, _pieceColors[j]);
                    _currentGeometryPack.pieces[j].SetCallback(OnPieceDeselected, OnPieceSelected);
                }
            }

            
            StatementTextComponent.Translator.SetImmediate("S3654");
            // Reset after registering the static pieces, so that no piece counts as held.
            _currentPiece = -1;
            _completionEffect.SetActive(false);
            base.LoadStatement();
        }

        /// <summary>
        /// Shows moves against the target, for example "2/3".
        /// </summary>
        private void UpdateMovements(int value)
        {
            _movements = value;
            _movementsText.text = $"{_movements}/{_geometryPacks[CurrentPack].TotalMovements}";
        }

        /// <summary>
        /// For each child part of the current piece, finds the first grid cell within
        /// GOAL_THRESHOLD. The drop fails if any part matches no cell or matches an occupied one.
        /// Matched cells are gathered in a local array and are written to both occupancy arrays
        /// only when every part fits, so a failed attempt leaves occupancy unchanged and returns
        /// the piece to its origin. Example: a three-part piece whose parts lie near free cells 4,
        /// 5 and 6 marks those three cells and sets _newPiecePosition to 4.
        /// </summary>
        private bool IsGoalPosition()
        {
            bool isInGoal = true;
            bool piecePartInGoal = false;
            bool[] positions = new bool[_currentGeometryPack.occupiedPositions.Length];
            var piecesParts = _currentGeometryPack.pieces[_currentPiece].ChildPieces;
            Vector3 checkPosition = Vector3.zero;

            for (int i = 0; isInGoal && i < piecesParts.Length; i++)
            {
                bool correct = false;
                piecePartInGoal = false;
                checkPosition = piecesParts[i].position;
                for (int j = 0; j < _currentGeometryPack.grid.Length && !piecePartInGoal; j++)
                {
                    if ((_currentGeometryPack.grid[j].position - checkPosition).magnitude < GOAL_THRESHOLD)
                    {
                        piecePartInGoal = true;
                        if (_currentGeometryPack.occupiedPositions[j])
                        {
                            isInGoal = false;
                            break;
                        }

                        // The first part's cell becomes the snapping anchor used by PutBallOnGoal.
                        if (i == 0)
                        {
                            _newPiecePosition = j;
                        }
                        positions[j] = true;
                        correct = true;
                    }
                }

                if (!correct)
                {
                    isInGoal = false;
                    break;
                }
            }

            if (isInGoal)
            {  
                for (int j = 0; j < positions.Length; j++)
                {
                    if (positions[j])
                    {
                        _currentGeometryPack.occupiedPositions[j] = true;
                        _currentGeometryPack.occupiedPiecePositions[_currentPiece,j] = true;
                    }
                }
                return true;
            }

            _newPiecePosition = -1;
            _currentGeometryPack.pieces[_currentPiece].ReturnToOrigin();
            return false;
        }

        /// <summary>
        /// Requires _newPiecePosition from a successful IsGoalPosition. It places the piece's local
        /// position at that cell's local position, plays the drop sound and counts one movement.
        /// </summary>
        private void PutBallOnGoal()
        {
            _currentGeometryPack.pieces[_currentPiece].SetPosition(_currentGeometryPack.grid[_newPiecePosition].localPosition);
            SoundManager.Instance?.PlaySoundEffect(_deselectPieceSound, SOUND_VOLUME);
            _newPiecePosition = -1;
            UpdateMovements(_movements + 1);
        }

        /// <summary>
        /// The result is true only when no grid cell is free. In that case it shows the completion
        /// effect, reports the score and locks the UI.
        /// </summary>
        private void CheckResult()
        {
            LastResult = true;
            for (int i = 0; i < _currentGeometryPack.occupiedPositions.Length; i++)
            {
                if (!_currentGeometryPack.occupiedPositions[i])
                {
                    LastResult = false;
                }
            }

            if (LastResult)
            {
                _completionEffect.SetActive(true);
                SoundManager.Instance.PlaySoundEffect(_completionSound, SOUND_VOLUME);
                ManageFairActivityResult(CalculateActivityScore());
                LockUI();
            }
        }
        
        /// <summary>
        /// Every successful drop counts as a move, including moving a placed piece again. With a
        /// target of 3, 3 moves or fewer score Perfect, 4 or 5 score Medium and 6 or more score
        /// Lowest.
        /// </summary>
        private ActivityScore CalculateActivityScore ()
        {
            ActivityScore score;
            if (_movements <= _currentGeometryPack.TotalMovements)
                score = ActivityScore.Perfect;
            else if (_movements == _currentGeometryPack.TotalMovements + 1 || _movements == _currentGeometryPack.TotalMovements + 2)
                score = ActivityScore.Medium;
            else
                score = ActivityScore.Lowest;
            
             return score;
        }

        /// <summary>
        /// Zeroes the counter, clears occupancy and returns every piece to its origin, then
        /// registers the static pieces' cells again, as LoadStatement does.
        /// </summary>
        private void ResetPack()
        {
            UpdateMovements(0);
            _currentGeometryPack.InitializePositions();
            for (int i = 0; i < _totalPackPieces; i++)
            {
                _currentGeometryPack.pieces[i].ReturnToOrigin();
                if (_currentGeometryPack.pieces[i].IsPieceAlreadyPositioned)
                {
                    _currentPiece = i;
                    IsGoalPosition();
                }
            }
        }

        private void Start ()
        {
            // OnInit runs before the subscriptions and LoadStatement.
            OnInit();
            UI.OnUnlockEvent += EnableDragOnPieces;
            UI.OnLockEvent += DisableDragOnPieces;
            
            _resetButton.onClick.AddListener(ResetPack);
            LoadStatement();
            SoundManager.Instance?.PlayMusic(_generalBackgroundMusic, true, SOUND_VOLUME, true, false, SoundManager.MusicTypes.Background);
        }

        private void OnDestroy()
        {
            // Removes the same handlers that Start added.
            UI.OnUnlockEvent -= EnableDragOnPieces;
            UI.OnLockEvent -= DisableDragOnPieces;
            _resetButton.onClick.RemoveListener(ResetPack);
        }
    }
}
