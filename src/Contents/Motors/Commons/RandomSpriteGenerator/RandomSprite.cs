using UnityEngine;

namespace Contents.Motors.Commons.RandomSpriteGenerator
{
    /// <summary>
    /// A figure made of parts whose shape and colours can be drawn at random, so that a set of
    /// figures that differ from each other can be generated. Subclasses say which parts there
    /// are and when two figures count as equal.
    /// </summary>
    public abstract class RandomSprite : MonoBehaviour
    {
        /// <summary>
        /// Colour sets the figure picks from; they are assets, so clones share them and two
        /// figures have the same palette when they hold the same one.
        /// </summary>
        [SerializeField]
        private Palette[] _palettes;

        protected Palette[] Palettes => _palettes;

        public abstract void Init();

        /// <summary>
        /// Copies the parts and palette of another figure of the same kind.
        /// </summary>
        public abstract void SetParameters(RandomSprite randomSprite);

        public abstract void Randomize();

        public abstract void RandomizeShape();

        public abstract void RandomizePalette();

        /// <summary>
        /// Whether the other figure differs enough from this one to stand beside it: by default
        /// any difference is enough.
        /// </summary>
        public virtual bool FitsRequirements(RandomSprite randomSprite)
        {
            return this != randomSprite && !IsEqual(randomSprite);
        }

        protected abstract bool IsEqual(RandomSprite randomSprite);
    }
}
