/*
 * Randomizes a fish from sprite variations. The top and tail fin sprites are drawn independently,
 * while one shared index picks the body decoration sprite together with the matching body position
 * and size. All fins share palette color 0, the body uses color 1 and the decoration color 2. The
 * shape is kept in the Image sprites and body transform themselves, so SetParameters,
 * FitsRequirements and IsEqual read and copy those directly instead of stored indices. Init must
 * run before any palette is applied, because ApplyPalette walks the fin list it builds.
 */
using MyBox;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    public class FishRandomSprite : RandomSprite
    {
        [Header("Fins")]
        [SerializeField]
        private Image _topFin;

        [SerializeField]
        private Image _tailFin;

        [SerializeField]
        private Image _sideFin;

        [SerializeField]
        private Sprite[] _topFinVariations;

        [SerializeField]
        private Sprite[] _tailFinVariations;

        [Header("Body")]
        [SerializeField]
        private Image _body;

        [SerializeField]
        private Image _bodyDecoration;

        [SerializeField]
        private RectTransform _bodyTransform;

        /// <summary>
        /// Parallel to _bodyDecorationVariations: the position and size at index i belong to
        /// decoration i, so the three arrays must be the same length.
        /// </summary>
        [SerializeField]
        private Vector3[] _bodyPositions;

        [SerializeField]
        private Vector2[] _bodySizes;

        [SerializeField]
        private Sprite[] _bodyDecorationVariations;

        private List<Image> _fins;
        private Palette _palette;

        public override void Init()
        {
            _fins?.Clear();

            // The side fin is in this list so it takes the fin color, but its sprite is never
            // randomized, only copied in SetParameters.
            _fins = new List<Image>
            {
                _topFin,
                _tailFin,
                _sideFin,
            };
        }

        public override void SetParameters(RandomSprite randomSprite)
        {
            FishRandomSprite fishRandomSprite = randomSprite as FishRandomSprite;

            // Copies sprite references and transform values so this fish looks the same as the
            // other one.
            _topFin.sprite = fishRandomSprite._topFin.sprite;
            _tailFin.sprite = fishRandomSprite._tailFin.sprite;
            _sideFin.sprite = fishRandomSprite._sideFin.sprite;

            _body.sprite = fishRandomSprite._body.sprite;
            _bodyDecoration.sprite = fishRandomSprite._bodyDecoration.sprite;
            _bodyTransform.localPosition = fishRandomSprite._bodyTransform.localPosition;
            _bodyTransform.sizeDelta = fishRandomSprite._bodyTransform.sizeDelta;

            _palette = fishRandomSprite._palette;
            ApplyPalette();
        }

        /// <summary>
        /// Needs Init to have been called, because the palette step iterates _fins.
        /// </summary>
        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void Randomize()
        {
            ApplyNewShape();
            ApplyNewPalette();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void RandomizeShape()
        {
            ApplyNewShape();
        }

        [ButtonMethod(ButtonMethodDrawOrder.BeforeInspector)]
        public override void RandomizePalette()
        {
            ApplyNewPalette();
        }

        /// <summary>
        /// Returns false against itself and true if the palette differs. Otherwise it counts
        /// differing top fin, tail fin and body decoration sprites and needs at least two. For
        /// example, a different top and tail fin give 2, which is true, while only a different tail
        /// fin gives 1, which is false.
        /// </summary>
        public override bool FitsRequirements(RandomSprite randomSprite)
        {
            FishRandomSprite fishRandomSprite = randomSprite as FishRandomSprite;

            if (this == fishRandomSprite) { return false; }
            if (_palette != fishRandomSprite._palette) { return true; }

            int numberOfDifferentParts = 0;
            if (_topFin.sprite != fishRandomSprite._topFin.sprite) { numberOfDifferentParts++; }
            if (_tailFin.sprite != fishRandomSprite._tailFin.sprite) { numberOfDifferentParts++; }
            if (_bodyDecoration.sprite != fishRandomSprite._bodyDecoration.sprite) { numberOfDifferentParts++; }

            return numberOfDifferentParts >= 2;
        }

        /// <summary>
        /// Compares the top fin, tail fin and decoration sprites and the palette. The side fin, the
        /// body sprite and the transform are not part of the check.
        /// </summary>
        protected override bool IsEqual(RandomSprite randomSprite)
        {
            FishRandomSprite fishRandomSprite = randomSprite as FishRandomSprite;

            return
                _topFin.sprite == fishRandomSprite._topFin.sprite &&
                _tailFin.sprite == fishRandomSprite._tailFin.sprite &&
                _bodyDecoration.sprite == fishRandomSprite._bodyDecoration.sprite &&
                _palette == fishRandomSprite._palette;
        }

        private void ApplyNewPalette()
        {
            GenerateNewPalette();
            ApplyPalette();
        }

        private void ApplyPalette()
        {
            for (int i = 0; i < _fins.Count; i++)
            {
                _fins[i].color = _palette.Colors[0];
            }

            _body.color = _palette.Colors[1];
            _bodyDecoration.color = _palette.Colors[2];
        }

        private void GenerateNewPalette()
        {
            _palette = Palettes[Random.Range(0, Palettes.Length)];
        }

        private void ApplyNewShape()
        {
            _topFin.sprite = _topFinVariations[Random.Range(0, _topFinVariations.Length)];
            _tailFin.sprite = _tailFinVariations[Random.Range(0, _tailFinVariations.Length)];

            // One index keeps the decoration, position and size consistent. For example, variation
            // 2 uses the third entry of each of the three arrays.
            int variation = Random.Range(0, _bodyDecorationVariations.Length);
            _bodyDecoration.sprite = _bodyDecorationVariations[variation];
            _bodyTransform.localPosition = _bodyPositions[variation];
            _bodyTransform.sizeDelta = _bodySizes[variation];
        }
    }
}
