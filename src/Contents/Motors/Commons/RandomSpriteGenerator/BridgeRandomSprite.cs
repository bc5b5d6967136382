/*
 * Randomizes a UI bridge built from four Image pieces: a top sized from preset width-height pairs,
 * a square, and a small and a big bridge piece whose heights come from preset lists. Init must run
 * first, because every other method looks pieces up in the map it builds from the inspector list.
 * A shape is stored as three list indices plus a 0-or-1 choice of which bridge piece is flattened
 * to zero height. SetParameters copies those values and the palette from another instance and
 * redraws, while FitsRequirements and IsEqual compare them with another instance.
 */
using MyBox;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    public class BridgeRandomSprite : RandomSprite
    {
        public enum BridgeType
        {
            Top,
            Square,
            SmallBridge,
            BigBridge,
        }

        [System.Serializable]
        public struct BridgeParameters
        {
            [SerializeField]
            private BridgeType _bridgeType;

            [SerializeField]
            private RectTransform _rectTransform;

            [SerializeField]
            private Image _image;

            public BridgeType BridgeType => _bridgeType;
            public RectTransform RectTransform => _rectTransform;
            public Image Image => _image;
        }

        /// <summary>
        /// Only positions in these lists are stored and compared, so FitsRequirements and IsEqual
        /// compare indices, not heights.
        /// </summary>
        private List<int> SMALL_BRIDGE_PARAMETERS = new() { 40, 60, 80 };
        private List<int> BIG_BRIDGE_PARAMETERS = new() { 60, 80, 100 };
        /// <summary>
        /// Each entry is a full width and height for the top piece, unlike the height-only lists
        /// above.
        /// </summary>
        private List<Vector2> TOP_PARAMETERS = new() { new(50, 50), new(30, 50), new(50, 30) };

        [SerializeField]
        private List<BridgeParameters> _bridges;

        private int _topParameter;
        private int _smallBridgeParameter;
        private int _bigBridgeParameter;
        private Dictionary<BridgeType, BridgeParameters> _bridgesMap;
        private Palette _palette;
        /// <summary>
        /// 0 collapses the small bridge and 1 collapses the big bridge, by giving that piece a
        /// height of zero.
        /// </summary>
        private int _disappearingPiece;

        /// <summary>
        /// Builds a new map on each call. Dictionary.Add throws if two list entries share a
        /// BridgeType, and a BridgeType missing from the list makes later lookups throw
        /// KeyNotFoundException.
        /// </summary>
        public override void Init()
        {
            _bridgesMap = new Dictionary<BridgeType, BridgeParameters>();

            foreach (BridgeParameters bridge in _bridges)
            {
                _bridgesMap.Add(bridge.BridgeType, bridge);
            }
        }

        /// <summary>
        /// The argument must be a BridgeRandomSprite, because the `as` cast gives null otherwise
        /// and the first field read throws. It redraws the same way ApplyNewShape does, but from
        /// copied indices instead of random ones.
        /// </summary>
        public override void SetParameters(RandomSprite randomSprite)
        {
            BridgeRandomSprite bridgeRandomSprite = randomSprite as BridgeRandomSprite;

            _topParameter = bridgeRandomSprite._topParameter;
            _smallBridgeParameter = bridgeRandomSprite._smallBridgeParameter;
            _bigBridgeParameter = bridgeRandomSprite._bigBridgeParameter;
            _disappearingPiece = bridgeRandomSprite._disappearingPiece;

            _bridgesMap[BridgeType.Top].RectTransform.sizeDelta = TOP_PARAMETERS[_topParameter];

            SetRectTransformHeight(_bridgesMap[BridgeType.SmallBridge].RectTransform, SMALL_BRIDGE_PARAMETERS[_smallBridgeParameter]);
            SetRectTransformHeight(_bridgesMap[BridgeType.BigBridge].RectTransform, BIG_BRIDGE_PARAMETERS[_bigBridgeParameter]);
            // Both heights are set first and then one is overwritten with zero, so only one bridge
            // piece keeps its preset height.
            if (_disappearingPiece == 0)
            {
                SetRectTransformHeight(_bridgesMap[BridgeType.SmallBridge].RectTransform, 0);
            }
            else
            {
                SetRectTransformHeight(_bridgesMap[BridgeType.BigBridge].RectTransform, 0);
            }

            _palette = bridgeRandomSprite._palette;
            ApplyPalette();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void Randomize()
        {
            // Rebuilds the map first, so the inspector buttons work even if Init has not been
            // called yet.
            Init();

            RandomizeShape();
            RandomizePalette();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void RandomizeShape()
        {
            ApplyNewShape();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void RandomizePalette()
        {
            GenerateNewPalette();
            ApplyPalette();
        }

        /// <summary>
        /// Returns false when compared with itself and true whenever the palette differs. Otherwise
        /// at least two shape parts must differ. If both instances collapse the same piece, only
        /// the visible piece's height index is compared. For example, with the same palette, a
        /// different top index, both collapsing piece 0 and different big bridge indices, the count
        /// is 2 and the result is true. If the collapsed piece differs, that counts once and
        /// neither height index is checked.
        /// </summary>
        public override bool FitsRequirements(RandomSprite randomSprite)
        {
            BridgeRandomSprite bridgeRandomSprite = randomSprite as BridgeRandomSprite;

            if (this == bridgeRandomSprite) { return false; }
            if (_palette != bridgeRandomSprite._palette) { return true; }

            int numberOfDifferentParts = 0;
            if (_topParameter != bridgeRandomSprite._topParameter) { numberOfDifferentParts++; }
            if (_disappearingPiece != bridgeRandomSprite._disappearingPiece) { numberOfDifferentParts++; }
            else
            {
                if (_disappearingPiece == 0 && _bigBridgeParameter != bridgeRandomSprite._bigBridgeParameter) { numberOfDifferentParts++; }
                if (_disappearingPiece == 1 && _smallBridgeParameter != bridgeRandomSprite._smallBridgeParameter) { numberOfDifferentParts++; }
            }

            return numberOfDifferentParts >= 2;
        }

        /// <summary>
        /// Compares the top index, both bridge height indices (including the collapsed piece's) and
        /// the palette.
        /// </summary>
        protected override bool IsEqual(RandomSprite randomSprite)
        {
            BridgeRandomSprite bridgeRandomSprite = randomSprite as BridgeRandomSprite;

            return
                _topParameter == bridgeRandomSprite._topParameter &&
                _smallBridgeParameter == bridgeRandomSprite._smallBridgeParameter &&
                _bigBridgeParameter == bridgeRandomSprite._bigBridgeParameter &&
                _palette == bridgeRandomSprite._palette;
        }

        private void ApplyNewShape()
        {
            // With int arguments Random.Range excludes the upper bound, so each index falls in
            // 0..Count-1 and the collapsed piece is 0 or 1.
            _topParameter = UnityEngine.Random.Range(0, TOP_PARAMETERS.Count);
            _smallBridgeParameter = UnityEngine.Random.Range(0, SMALL_BRIDGE_PARAMETERS.Count);
            _bigBridgeParameter = UnityEngine.Random.Range(0, BIG_BRIDGE_PARAMETERS.Count);

            _disappearingPiece = UnityEngine.Random.Range(0, 2);

            _bridgesMap[BridgeType.Top].RectTransform.sizeDelta = TOP_PARAMETERS[_topParameter];

            SetRectTransformHeight(_bridgesMap[BridgeType.SmallBridge].RectTransform, SMALL_BRIDGE_PARAMETERS[_smallBridgeParameter]);
            SetRectTransformHeight(_bridgesMap[BridgeType.BigBridge].RectTransform, BIG_BRIDGE_PARAMETERS[_bigBridgeParameter]);
            if (_disappearingPiece == 0)
            {
                SetRectTransformHeight(_bridgesMap[BridgeType.SmallBridge].RectTransform, 0);
            }
            else
            {
                SetRectTransformHeight(_bridgesMap[BridgeType.BigBridge].RectTransform, 0);
            }
        }

        private void GenerateNewPalette()
        {
            // Picks one entry of Palettes, each with equal chance.
            _palette = Palettes[Random.Range(0, Palettes.Length)];
        }

        /// <summary>
        /// Reads palette colors 0 to 2, so each palette needs at least three. Both bridge pieces
        /// share color 2.
        /// </summary>
        private void ApplyPalette()
        {
            _bridgesMap[BridgeType.Top].Image.color = _palette.Colors[0];

            _bridgesMap[BridgeType.Square].Image.color = _palette.Colors[1];

            _bridgesMap[BridgeType.SmallBridge].Image.color = _palette.Colors[2];

            _bridgesMap[BridgeType.BigBridge].Image.color = _palette.Colors[2];
        }

        /// <summary>
        /// Keeps the current width and replaces only the height.
        /// </summary>
        private void SetRectTransformHeight(RectTransform rectTransform, int height)
        {
            rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, height);
        }
    }
}
