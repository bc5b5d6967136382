/*
 * Randomizes a conch: one of several body decoration objects is active, and the body, the mouth
 * and every decoration image are tinted from a palette. Init does nothing because there is no map
 * to build. SetParameters copies another instance's decoration index and palette, and IsEqual
 * compares those two values.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    public class ConchRandomSprite : RandomSprite
    {
        [SerializeField]
        private Image _body;

        [SerializeField]
        private Image _mouth;

        [SerializeField]
        private GameObject[] _bodyDecorations;

        [SerializeField]
        private Image[] _bodyDecorationImages;

        /// <summary>
        /// Index of the active decoration object. It starts at 0, so entry 0 is the one hidden on
        /// the first switch.
        /// </summary>
        private int _bodyDecorationId;
        private Palette _palette;

        public override void Init()
        {
        }

        public override void SetParameters(RandomSprite randomSprite)
        {
            // The argument must be a ConchRandomSprite, or the `as` cast gives null and the field
            // read throws.
            ConchRandomSprite conchRandomSprite = randomSprite as ConchRandomSprite;

            _bodyDecorations[_bodyDecorationId].SetActive(false);
            _bodyDecorationId = conchRandomSprite._bodyDecorationId;
            _bodyDecorations[_bodyDecorationId].SetActive(true);

            _palette = conchRandomSprite._palette;
            ApplyPalette();
        }

        public override void Randomize()
        {
            RandomizeShape();
            RandomizePalette();
        }

        public override void RandomizeShape()
        {
            ApplyNewShape();
        }

        public override void RandomizePalette()
        {
            GenerateNewPalette();
            ApplyPalette();
        }

        protected override bool IsEqual(RandomSprite randomSprite)
        {
            ConchRandomSprite conchRandomSprite = randomSprite as ConchRandomSprite;

            return
                _bodyDecorationId == conchRandomSprite._bodyDecorationId &&
                _palette == conchRandomSprite._palette;
        }

        private void ApplyNewShape()
        {
            _bodyDecorations[_bodyDecorationId].SetActive(false);
            // The upper bound is excluded, so any decoration index can be drawn, including the
            // current one.
            _bodyDecorationId = UnityEngine.Random.Range(0, _bodyDecorations.Length);
            _bodyDecorations[_bodyDecorationId].SetActive(true);
        }

        private void GenerateNewPalette()
        {
            _palette = Palettes[UnityEngine.Random.Range(0, Palettes.Length)];
        }

        private void ApplyPalette()
        {
            // Uses palette colors 0 to 2, so each palette needs at least three.
            _body.color = _palette.Colors[0];
            _mouth.color = _palette.Colors[1];

            // Every decoration image gets color 2, whether its object is active or not.
            foreach (Image bodyDecorationImage in _bodyDecorationImages)
            {
                bodyDecorationImage.color = _palette.Colors[2];
            }
        }
    }
}
