/*
 * Randomizes a butterfly with one active head out of several head objects and one active
 * wing-decoration set out of several. The left and right wing backgrounds and all decorations are
 * tinted from a palette. Init must run before a palette is applied, because the nested structs
 * build their left/right maps there. A shape is the pair of active indices. Each switch
 * deactivates the old object before activating the new one, so only one head and one decoration
 * set stay visible, as long as only the current ones were active before. SetParameters copies
 * another instance's indices and palette, and FitsRequirements and IsEqual compare them.
 */
using MyBox;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    public class ButterflyRandomSprite : RandomSprite
    {
        /// <summary>
        /// Key for the per-side maps, so each serialized array should hold one entry for each side.
        /// </summary>
        private enum WingType
        {
            Left,
            Right
        }

        [Serializable]
        private struct WingDecoration
        {
            [SerializeField]
            private WingType _wingType;

            [SerializeField]
            private Image _topDecoration;

            [SerializeField]
            private Image _bottomDecoration;

            public WingType WingType => _wingType;
            public Image TopDecoration => _topDecoration;
            public Image BottomDecoration => _bottomDecoration;

            /// <summary>
            /// Sets color on the referenced Image components, which are objects, so the change
            /// takes effect even when this struct is a copy taken from a dictionary.
            /// </summary>
            public void SetParameters(Color decorationColor)
            {
                _topDecoration.color = decorationColor;
                _bottomDecoration.color = decorationColor;
            }
        }

        [Serializable]
        private struct Wings
        {
            /// <summary>
            /// Built by Init and not serialized. It stays null until Init runs, so SetParameters on
            /// this struct throws before that.
            /// </summary>
            public Dictionary<WingType, WingDecoration> WingsMap { get; private set; }

            [SerializeField]
            private GameObject _gameObject;

            [SerializeField]
            private WingDecoration[] _wings;

            public GameObject GameObject => _gameObject;

            /// <summary>
            /// Dictionary.Add throws if two decorations share a WingType.
            /// </summary>
            public void Init()
            {
                WingsMap = new Dictionary<WingType, WingDecoration>();

                foreach (WingDecoration wing in _wings)
                {
                    WingsMap.Add(wing.WingType, wing);
                }
            }

            /// <summary>
            /// Both sides get the same decoration color.
            /// </summary>
            public void SetParameters(Color decorationColor)
            {
                WingsMap[WingType.Left].SetParameters(decorationColor);
                WingsMap[WingType.Right].SetParameters(decorationColor);
            }
        }

        [Serializable]
        private struct WingBackground
        {
            [SerializeField]
            private WingType _wingType;

            [SerializeField]
            private Image _top;

            [SerializeField]
            private Image _bottom;

            public WingType WingType => _wingType;
            public Image Top => _top;
            public Image Bottom => _bottom;

            /// <summary>
            /// The top and bottom halves of one wing take separate colors.
            /// </summary>
            public void SetParameters(Color topColor, Color bottomColor)
            {
                _top.color = topColor;
                _bottom.color = bottomColor;
            }
        }

        [Serializable]
        private struct WingBackgrounds
        {
            [SerializeField]
            private WingBackground[] _backgrounds;

            public Dictionary<WingType, WingBackground> BackgroundsMap { get; private set; }

            public void Init()
            {
                BackgroundsMap = new Dictionary<WingType, WingBackground>();

                foreach (WingBackground background in _backgrounds)
                {
                    BackgroundsMap.Add(background.WingType, background);
                }
            }

            /// <summary>
            /// The same top and bottom colors go to both sides, so the two wings match.
            /// </summary>
            public void SetParameters(Color topColor, Color bottomColor)
            {
                BackgroundsMap[WingType.Left].SetParameters(topColor, bottomColor);
                BackgroundsMap[WingType.Right].SetParameters(topColor, bottomColor);
            }
        }

        [SerializeField]
        private WingBackgrounds _wingBackgrounds;

        [SerializeField]
        private Wings[] _wings;

        [SerializeField]
        private GameObject[] _heads;

        /// <summary>
        /// Index into _wings of the decoration set that is active now. It starts at 0, so entry 0
        /// is the one deactivated on the first switch.
        /// </summary>
        private int _wingsDecorationsId;
        /// <summary>
        /// Index into _heads of the active head, with the same starting rule.
        /// </summary>
        private int _headId;
        private Palette _palette;

        public override void Init()
        {
            // Indexing the array, instead of using foreach, lets each struct's Init store its map
            // in the array element. A foreach copy would lose it.
            for (int i = 0; i < _wings.Length; i++)
            {
                _wings[i].Init();
            }

            _wingBackgrounds.Init();
        }

        public override void SetParameters(RandomSprite randomSprite)
        {
            ButterflyRandomSprite butterflyRandomSprite = randomSprite as ButterflyRandomSprite;

            // Hides the current head before taking the other instance's index.
            _heads[_headId].SetActive(false);
            _headId = butterflyRandomSprite._headId;
            _heads[_headId].SetActive(true);

            _wings[_wingsDecorationsId].GameObject.SetActive(false);
            _wingsDecorationsId = butterflyRandomSprite._wingsDecorationsId;
            _wings[_wingsDecorationsId].GameObject.SetActive(true);

            _palette = butterflyRandomSprite._palette;
            ApplyPalette();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void Randomize()
        {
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
        /// Returns false against itself and true if the palette differs. Otherwise both the head
        /// and the decoration index must differ, since only two parts are counted against a
        /// threshold of 2.
        /// </summary>
        public override bool FitsRequirements(RandomSprite randomSprite)
        {
            ButterflyRandomSprite butterflyRandomSprite = randomSprite as ButterflyRandomSprite;

            if (this == butterflyRandomSprite) { return false; }
            if (_palette != butterflyRandomSprite._palette) { return true; }

            int numberOfDifferentParts = 0;
            if (_headId != butterflyRandomSprite._headId) { numberOfDifferentParts++; }
            if (_wingsDecorationsId != butterflyRandomSprite._wingsDecorationsId) { numberOfDifferentParts++; }

            return numberOfDifferentParts >= 2;
        }

        /// <summary>
        /// Matches only when the head index, the decoration index and the palette are all the same.
        /// </summary>
        protected override bool IsEqual(RandomSprite randomSprite)
        {
            ButterflyRandomSprite butterflyRandomSprite = randomSprite as ButterflyRandomSprite;

            return
                _headId == butterflyRandomSprite._headId &&
                _wingsDecorationsId == butterflyRandomSprite._wingsDecorationsId &&
                _palette == butterflyRandomSprite._palette;
        }

        private void ApplyNewShape()
        {
            _heads[_headId].SetActive(false);
            // The upper bound is excluded. If the same index is drawn again, the object is
            // deactivated and then reactivated, so it stays visible.
            _headId = UnityEngine.Random.Range(0, _heads.Length);
            _heads[_headId].SetActive(true);

            _wings[_wingsDecorationsId].GameObject.SetActive(false);
            _wingsDecorationsId = UnityEngine.Random.Range(0, _wings.Length);
            _wings[_wingsDecorationsId].GameObject.SetActive(true);
        }

        private void GenerateNewPalette()
        {
            _palette = Palettes[UnityEngine.Random.Range(0, Palettes.Length)];
        }

        /// <summary>
        /// Tints every decoration set, not just the active one, so a later shape change shows the
        /// right colors without reapplying the palette.
        /// </summary>
        private void ApplyPalette()
        {
            _wingBackgrounds.SetParameters(_palette.Colors[0], _palette.Colors[1]);
            foreach (Wings wings in _wings)
            {
                wings.SetParameters(_palette.Colors[2]);
            }
        }
    }
}
