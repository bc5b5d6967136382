/*
 * Runs a sliding-block escape puzzle. LoadStatement shows the current pack's panel, applies a
 * randomly chosen theme, tags the exit, gives each F2Piece its sprite and tag, records the start
 * positions and unblocks movement. Pieces call MovedPiece after a drag that changed their
 * position, PlayDragSoundEffect on release, and EnteredFinishLine when the player piece touches
 * the exit; that call blocks every piece, reports a score against the pack's optimal move count
 * and locks the UI. The reset button restores the start positions and clears the counter.
 */
using System;
using static Definitions.General;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.Game.Fair;

namespace Contents.AppletControllers.Fair
{
    public class F2Controller : FairApplet
    {
        /// <summary>
        /// optimalMovements is the target shown in the counter and used for scoring.
        /// </summary>
        [Serializable]
        private struct EscapePack
        {
            public GameObject panel;
            public F2Piece[] pieces;
            public int optimalMovements;
        }
        private const float MUSIC_VOLUME = 0.2f;

        #region variables

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ REFERENCES
     //    └─────────────────────────────────────────────────────────────────┘

        [Header("Scene references")]
        [SerializeField] Camera _mainCamera = default;
        [SerializeField] RectTransform _canvasRectTransform = default;
        [SerializeField] private Image _background = default;

        [Header("Activity references")]
        [SerializeField] private Button _resetButton = default;
        [SerializeField] private Image _gridImage = default;
        [SerializeField] private Image _gridBounds = default;
        [SerializeField] private GameObject _exit = default;
        [SerializeField] private AudioClip _dragSoundEffect = default;
        [SerializeField] private TextMeshProUGUI _movementsText = default;
        [SerializeField] private F2AestheticsController _aestheticsController = default;
        [SerializeField] private AudioClip _generalBackgroundMusic = default;

        // FIELDS
        [SerializeField] private EscapePack[] _escapePacks;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ FIELDS
     //    └─────────────────────────────────────────────────────────────────┘

        private int _movements;
        private Vector2 _canvasDimensions;
        private F2AestheticsController.AestheticGroup _currentAestheticGroup;
        /// <summary>
        /// Start positions copied at load, so that ResetPack can move the pieces back.
        /// </summary>
        private Vector3[] _originPositions;

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ PROPERTIES
     //    └─────────────────────────────────────────────────────────────────┘

        private EscapePack _currentEscapePack;

        /// <summary>
        /// Pointer position in viewport coordinates, 0 to 1 across the screen. F2Piece recentres
        /// and scales it to drive a drag.
        /// </summary>
        public Vector2 MousePosition => _mainCamera.ScreenToViewportPoint(Input.mousePosition);
        /// <summary>
        /// Built from the canvas rect's x and y, which are its minimum corner relative to the
        /// pivot, not its width and height. F2Piece multiplies the centred pointer position by
        /// these values.
        /// </summary>
        public Vector2 CanvasDimensions => new Vector2(_canvasRectTransform.rect.x, _canvasRectTransform.rect.y);
        /// <summary>
        /// F2Piece divides its drag target by this value.
        /// </summary>
        public int GridCellsize => 100;
        /// <summary>
        /// Tag placed on the exit and checked by the player piece's trigger. The two tags below go
        /// on the player piece and on every other piece.
        /// </summary>
        public string FinishTag => "Finish";
        public string PlayerTag => "Player";
        public string NoTag => "Untagged";

        /// <summary>
        /// Write-only. It sets the blocked flag on each piece of the current pack.
        /// </summary>
        private bool PieceMovementBlocked { set { for (int i = 0, totalPieces = _currentEscapePack.pieces.Length; i < totalPieces; i++) _currentEscapePack.pieces[i].IsMovementBlocked = value; }}

        #endregion variables

        #region init_methods

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ INIT METHODS
     //    └─────────────────────────────────────────────────────────────────┘
        protected override void LoadStatement()
        {
            // A struct copy of the pack; its pieces array is shared with _escapePacks.
            _currentEscapePack = _escapePacks[CurrentPack];
            for (int i = 0; i < _escapePacks.Length; i++)
            {
                _escapePacks[i].panel.SetActive(i == CurrentPack);
            }
            SetAestheticsAndTags();

            _originPositions = new Vector3[_currentEscapePack.pieces.Length];
            for (int i = 0; i < _currentEscapePack.pieces.Length; i++)
            {
                _originPositions[i] = _currentEscapePack.pieces[i].OriginPosition;
            }
            // Unblocks the pieces and clears the counter so that a reload starts fresh.
            PieceMovementBlocked = false;
            _movements = 0;
            UpdateMovementsText();
            base.LoadStatement();
        }

        /// <summary>
        /// A new random theme is picked on each load. Each pack needs a player piece; otherwise
        /// Array.Find returns null and the call throws. Non-player pieces get the double or triple
        /// sprite according to PieceCells.
        /// </summary>
        private void SetAestheticsAndTags()
        {
            _aestheticsController.SetAestheticGroup();
            _currentAestheticGroup = _aestheticsController.AestheticGroupSprites;
            _gridImage.color = _currentAestheticGroup.gridColor;
            _gridBounds.color = _currentAestheticGroup.gridBoundsColor;
            _background.sprite = _currentAestheticGroup.background;
            _movementsText.color = _currentAestheticGroup.textColor;
            _exit.tag = FinishTag;

            Array.Find(_currentEscapePack.pieces, x => x.IsPlayerPiece).InitalizePiece(this, _currentAestheticGroup.player, PlayerTag);
            foreach (var piece in Array.FindAll(_currentEscapePack.pieces, x => !x.IsPlayerPiece && x.PieceCells == 2))
            {
                piece.InitalizePiece(this, _currentAestheticGroup.doublePiece, NoTag);
            }

            foreach (var piece in Array.FindAll(_currentEscapePack.pieces, x => !x.IsPlayerPiece && x.PieceCells == 3))
            {
                piece.InitalizePiece(this, _currentAestheticGroup.triplePiece, NoTag);
            }

        }

        #endregion init_methods

        #region logic_methods

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ LOGIC METHODS
     //    └─────────────────────────────────────────────────────────────────┘

        public void EnteredFinishLine()
        {
            // Movement is blocked before scoring, so no further drag can change the count.
            PieceMovementBlocked = true;
            ManageFairActivityResult(CalculateActivityScore());
            LockUI();
        }

        /// <summary>
        /// The move that reaches the exit is counted by F2Piece before this runs. With an optimal
        /// count of 6, 6 moves or fewer score Perfect, 7 or 8 score Medium and 9 or more score
        /// Lowest.
        /// </summary>
        private ActivityScore CalculateActivityScore()
        {
            ActivityScore score;
            if (_movements <= _currentEscapePack.optimalMovements)
                score = ActivityScore.Perfect;
            else if (_movements == _currentEscapePack.optimalMovements + 1 || _movements == _currentEscapePack.optimalMovements + 2)
                score = ActivityScore.Medium;
            else
                score = ActivityScore.Lowest;

             return score;
        }

        public void PlayDragSoundEffect()
        {
            SoundManager.Instance.PlaySoundEffect(_dragSoundEffect, volume: 1f);
        }
        
        private void UpdateMovementsText()
        {
            _movementsText.text = _movements.ToString() + "/" + _currentEscapePack.optimalMovements;
        }

        /// <summary>
        /// Called by a piece after a drag that changed its anchored position, and once more when
        /// the player piece reaches the exit.
        /// </summary>
        public void MovedPiece()
        {
            _movements++;
            UpdateMovementsText();
        }

        /// <summary>
        /// Moves each piece back to its recorded local position and clears the counter.
        /// </summary>
        private void ResetPack()
        {
            _movements = 0;
            UpdateMovementsText();
            for (int i = 0; i < _currentEscapePack.pieces.Length; i++)
            {
                _currentEscapePack.pieces[i].Position = _originPositions[i];
            }
        }

        /// <summary>
        /// Named handlers for the UI lock and unlock events, so that OnDestroy can unsubscribe
        /// them.
        /// </summary>
        private void BlockPieceMovement()
        {
            PieceMovementBlocked = true;
        }

        private void UnblockPieceMovement()
        {
            PieceMovementBlocked = false;
        }

        #endregion logic_methods

     //    ┌─────────────────────────────────────────────────────────────────┐
     //    │ MONOBEHAVIOUR METHODS
     //    └─────────────────────────────────────────────────────────────────┘

        private void Start()
        {
            // OnInit runs before the subscriptions and LoadStatement.
            OnInit();
            _resetButton.onClick.AddListener(ResetPack);
            UI.OnLockEvent += BlockPieceMovement;
            UI.OnUnlockEvent += UnblockPieceMovement;
            LoadStatement();
            SoundManager.Instance?.PlayMusic(_generalBackgroundMusic, true, MUSIC_VOLUME, true, false, SoundManager.MusicTypes.Background);
        }

        private void OnDestroy()
        {
            _resetButton.onClick.RemoveListener(ResetPack);
            UI.OnLockEvent -= BlockPieceMovement;
            UI.OnUnlockEvent -= UnblockPieceMovement;
        }

    }
}
