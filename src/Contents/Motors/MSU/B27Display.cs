/*
 * Lays out one inspector-authored domino chain on screen and keeps the spawned pieces in _pieces.
 * SetDisplay has to run first. SpawnPieces clears the list and creates one prefab per stored
 * characteristic, and ConfigureSet chains their positions. One piece is then deactivated, the
 * _dominoHidden marker is moved and turned onto it, and every piece's LoadSprites is subscribed to
 * the variation block's OnSpritesLoaded event. SetDomino, FadeInDomino, DoublePiecesDistribution
 * and DestroyPieces all index into that same list, so they depend on the last SetDisplay call.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

namespace Contents.Motors.MSU
{
    public class B27Display : MonoBehaviour
    {
        /// <summary>
        /// Layout of one chain: per-piece characteristics in chain order, plus the RectTransform
        /// whose world position anchors the first piece.
        /// </summary>
        [Serializable]
        public struct DominoSet
        {
            #region Properties

            public DominoPiece.DominoCharacteristics[] DominoPieces => dominoPieces;
            public RectTransform InitialPosition => _initialPosition;

            #endregion

            [SerializeField] private DominoPiece.DominoCharacteristics[] dominoPieces;
            [SerializeField]
            private RectTransform _initialPosition;
        }

        #region Properties

        public int NumberSets => _dominoSets.Length;
        public DominoPiece ButtonsPiecesPrefab => _dominoPiecePrefab;
        public ImageLibrary ImageLibrary => _imageLibrary;
        public List<DominoPiece> DominoPieces => _pieces;

        #endregion

        #region Public Methods

        /// <summary>
        /// Stores sprite indexes only; the images change later, when OnSpritesLoaded fires and the
        /// piece's LoadSprites reads them.
        /// </summary>
        public void SetDomino(int piece, DominoPiece.DominoSprites sprites)
        {
            _pieces[piece].SpritesIndexes = sprites;
        }

        /// <summary>
        /// The hidden piece's orientation and direction leave through the out parameters so the
        /// caller can build answer pieces that fit the gap; dominoToHide must be a valid index into
        /// the spawned set.
        /// </summary>
        public void SetDisplay(B27VariationBlock variationBlock,int setNumber, int dominoToHide, out bool isVertical, out bool direction)
        {
            SpawnPieces(setNumber);
            ConfigureSet(setNumber);
            isVertical = _pieces[dominoToHide].Characteristics.IsVertical;
            direction = _pieces[dominoToHide].Characteristics.IsForwardDirection;

            _pieces[dominoToHide].gameObject.SetActive(false);
            _dominoHidden.position = _pieces[dominoToHide].gameObject.transform.position;
            Vector3 angleRotation = _dominoHidden.rotation.eulerAngles;
            // The marker turns 90 degrees about z for a vertical piece and 0 otherwise; its x and
            // y angles are kept.
            angleRotation.z = isVertical ? 90 : 0;
            _dominoHidden.rotation = Quaternion.Euler(angleRotation);

            SetAllLoadSpriteEvents(variationBlock);
        }

        /// <summary>
        /// Builds a new list of the double pieces' indexes in ascending order on every call; it is
        /// empty when the set has no doubles.
        /// </summary>
        public List<int> DoublePiecesDistribution()
        {
            List<int> doublePieces = new List<int>();

            for (int i = 0; i < _pieces.Count; i++)
            {
                if (_pieces[i].Characteristics.IsDouble)
                {
                    doublePieces.Add(i);
                }
            }

            return doublePieces;
        }
        

        #endregion

        #region Private Methods

        /// <summary>
        /// The first piece sits on the set's anchor, and each later piece is offset from its
        /// predecessor's local position along one axis by half of both footprints plus
        /// PIECE_SEPARATION. A piece runs along y when IsVertical differs from IsDouble and along x
        /// otherwise; forward pieces step down or right, the others up or left.
        /// </summary>
        private void ConfigureSet(int set)
        {
            _pieces[0].transform.position = _dominoSets[set].InitialPosition.position;

            for (int i = 1; i < _pieces.Count; i++)
            {
                DominoPiece piece = _pieces[i];
                DominoPiece previousPiece = _pieces[i-1];

                bool isDiffOrientation = !(piece.Characteristics.IsVertical == piece.Characteristics.IsDouble);
                Vector2 directionAdder = piece.Characteristics.IsForwardDirection ? new Vector2(1, -1) : new Vector2(-1, 1);
                Vector2 orientationAdder = isDiffOrientation ? new Vector2(0, 1) : new Vector2(1, 0);

                // Footprints: a vertical piece uses Size as is, while a horizontal one has x and y
                // swapped.
                Vector2 previousSpriteSize = previousPiece.Characteristics.IsVertical ? previousPiece.Size : InvertVector(previousPiece.Size);
                Vector2 actualSpriteSize = piece.Characteristics.IsVertical ? piece.Size : InvertVector(piece.Size);

                Vector2 generalSpriteSize = (previousSpriteSize + actualSpriteSize) / 2f;

                Vector2 cornerCorrector = new Vector2();
                // Runs when the chain turns, i.e. the previous piece's axis differs from this
                // one's. A corner piece is shifted a quarter of its own footprint along its own
                // axis, then continues along the previous piece's axis and direction. Any other
                // piece is shifted a quarter of the previous footprint along the previous axis, in
                // the previous direction.
                if (!(previousPiece.Characteristics.IsVertical == previousPiece.Characteristics.IsDouble) != isDiffOrientation)
                {
                    Vector2 corrector = previousPiece.Characteristics.IsForwardDirection ? new Vector2(1, -1) : new Vector2(-1, 1);
                    if (piece.Characteristics.IsCorner)
                    {
                        cornerCorrector = actualSpriteSize / 4f * orientationAdder * directionAdder;
                        orientationAdder = InvertVector(orientationAdder);
                        directionAdder = corrector;
                    }
                    else
                    {
                        cornerCorrector = previousSpriteSize / 4f * corrector * InvertVector(orientationAdder);
                    }

                }

                Vector2 separationAdder = new Vector2(PIECE_SEPARATION, PIECE_SEPARATION);

                // Example: two forward vertical non-double pieces of Size (50,100) give general
                // size (50,100). Adding the separation gives (60,110), and multiplying by (0,1)
                // and (1,-1) gives (0,-110), so the next piece sits 110 units lower.
                piece.transform.localPosition = (Vector2)previousPiece.transform.localPosition + (generalSpriteSize + separationAdder) * orientationAdder * directionAdder + cornerCorrector;
            }
        }

        public void FadeInDomino(int piece)
        {
            _pieces[piece].FadeIn();
        }

        /// <summary>
        /// Destroys the spawned objects but leaves their entries in the list; the next SpawnPieces
        /// clears them.
        /// </summary>
        public void DestroyPieces()
        {
            foreach (DominoPiece piece in _pieces)
            {
                Destroy(piece.gameObject);
            }
        }
        

        /// <summary>
        /// Each subscription is undone in B27VariationBlock.Reset, which keeps earlier rounds'
        /// pieces off the event.
        /// </summary>
        private void SetAllLoadSpriteEvents(B27VariationBlock variationBlock)
        {
            foreach (DominoPiece piece in _pieces)
            {
                variationBlock.OnSpritesLoaded += piece.LoadSprites;
            }
        }

        private Vector2 InvertVector(Vector2 vector) { return new Vector2(vector.y, vector.x); }

        /// <summary>
        /// Pieces are parented to this display and added in the set's order, so a list index equals
        /// the position in the chain; assigning Characteristics also applies each piece's
        /// orientation.
        /// </summary>
        private void SpawnPieces(int set)
        {
            _pieces.Clear();

            for (int i = 0; i < _dominoSets[set].DominoPieces.Length; i++)
            {
                DominoPiece newPiece = _dominoPiecePrefab.gameObject.InstantiateAndGet<DominoPiece>(transform);
                newPiece.Characteristics = _dominoSets[set].DominoPieces[i];
                _pieces.Add(newPiece);
            }
        }
        #endregion

        #region Variables

        //Constants
        private const float PIECE_SEPARATION = 10f;

        //Serialized
        [SerializeField] private DominoSet[] _dominoSets;
        /// <summary>
        /// B27VariationBlock also uses this prefab, through the display prefab, to create the
        /// answer pieces under its buttons.
        /// </summary>
        [SerializeField] private DominoPiece _dominoPiecePrefab;
        [SerializeField] private Transform _dominoHidden;
        [SerializeField] private ImageLibrary _imageLibrary;
        //Private
        private List<DominoPiece> _pieces = new List<DominoPiece>();        

        #endregion
    }
}
