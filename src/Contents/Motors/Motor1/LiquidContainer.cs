/*
 * Drives a UI liquid image inside a container image from a fill proportion of 0..1. The proportion
 * is turned into the liquid's offsetMax, either at once with SetProportion or eased frame by frame
 * with LiquidProportion. Initialize must run first, because it records the full-level offset, the
 * span to the empty level and the liquid's resting alpha, and every later calculation uses them.
 * Animated fills that target exactly 0 or 1 also fade the liquid to transparent, or back to its
 * recorded alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor1
{
    public class LiquidContainer : MonoBehaviour
    {
        public enum VolumeType
        {
            GLASS,
            WATER_BOTTLE,
            MILK_TETRABRICK,
            COCACOLA_BOTTLE,
            TIN,
            CUP,
            BOWL,
        }

        /// <summary>
        /// SetScale applies the square root of its argument, so a scale of 2 or more reaches this
        /// threshold.
        /// </summary>
        private readonly float MIN_SCALE_VISUAL_OFFSET = Mathf.Sqrt(2f);
        private const float FILL_SPEED = 1.25f;
        private const float FADE_SPEED = 5f;
        private const float OFFSET_MARGIN = 0.25f;
        private const int EMPTY_PROPORTION = 0;
        private const int FULL_PROPORTION = 1;
        /// <summary>
        /// Multiplying a colour by this keeps red, green and blue and zeroes the alpha.
        /// </summary>
        private readonly Vector4 ZERO_ALPHA_VECTOR = new Vector4(1, 1, 1, 0);

        [SerializeField] private VolumeType _type;
        [SerializeField] private Image _container;
        [SerializeField] private Image _liquid;
        [SerializeField] private RectTransform _rectTransform;
        [SerializeField] private RectTransform _liquidTransform;
        [SerializeField] GameObject _gameObjectModel;
        private Vector2 _maxOffset;
        private float _fullFillOffset;
        private float _maxLiquidAlpha;
        private Coroutine _liquidProportionCoroutine;
        private Coroutine _alphaCoroutine;

        public GameObject GameObjectModel => _gameObjectModel;
        public VolumeType Type => _type;
        public Sprite Liquid => _liquid.sprite;
        public Sprite Container => _container.sprite;
        public Color LiquidColor => _liquid.color;

        public void LiquidProportion(float proportion)
        {
            // Stopping the previous fill keeps two lerps from pulling the offset toward different
            // targets.
            if (_liquidProportionCoroutine != null)
            {
                StopCoroutine(_liquidProportionCoroutine);
            }
            _liquidProportionCoroutine = StartCoroutine(FillContainerLiquidLerp(proportion));
        }

        private IEnumerator FillContainerLiquidLerp(float proportion)
        {
            var finalOffsetMax = GetProportionalOffsetMax(proportion);
            // Each frame moves a fraction 1.25 × deltaTime of the remaining distance, so the
            // approach slows as it nears the target. At 60 fps the fraction is about 0.02. The
            // loop stops within 0.25 units and does not snap to the exact target.
            while (Vector2.Distance(_liquidTransform.offsetMax, finalOffsetMax) > OFFSET_MARGIN)
            {
                _liquidTransform.offsetMax = Vector2.Lerp(_liquidTransform.offsetMax, finalOffsetMax, FILL_SPEED * Time.deltaTime);
                HandleLiquidAlpha(proportion);
                yield return new WaitForEndOfFrame();
            }
        }

        private void HandleLiquidAlpha(float proportion)
        {
            // Only one fade runs at a time; _alphaCoroutine is cleared when that fade ends, so
            // later fills on this object can start a new fade.
            if (_alphaCoroutine != null) return;
            if (IsEmptyProportionInContainer(proportion) && MinimumAlphaOffsetToStartFade())
            {
                _alphaCoroutine = StartCoroutine(LiquidAlpha(0));
            }
            else if (IsFullProportionInContainer(proportion) && MaximumAlphaOffsetToStartFade())
            {
                _alphaCoroutine = StartCoroutine(LiquidAlpha(_maxLiquidAlpha));
            }
        }

        private bool MinimumAlphaOffsetToStartFade()
        {
            // Fade-out starts once the liquid top has dropped below 10 units over the empty-level
            // offset (proportion 0) and the liquid is not already transparent. The fade-in check
            // below uses the same threshold in the opposite direction.
            return _liquidTransform.offsetMax.y < _fullFillOffset + _maxOffset.y + 10f && _liquid.color.a != 0;
        }

        private bool MaximumAlphaOffsetToStartFade()
        {
            return _liquidTransform.offsetMax.y > _fullFillOffset + _maxOffset.y + 10f && _liquid.color.a != _maxLiquidAlpha;
        }

        private bool IsEmptyProportionInContainer(float proportion)
        {
            // The float comparison is exact, so only a proportion of exactly 0 or exactly 1
            // triggers a fade.
            return proportion == EMPTY_PROPORTION;
        }

        private bool IsFullProportionInContainer(float proportion)
        {
            return proportion == FULL_PROPORTION;
        }

        private IEnumerator LiquidAlpha(float alpha)
        {
            Color finalColor = new Color(_liquid.color.r, _liquid.color.g, _liquid.color.b, alpha);
            // A lerped alpha can stall just short of the target, so once a frame makes no progress
            // the target colour is set directly.
            while (_liquid.color.a != alpha)
            {
                float previousAlpha = _liquid.color.a;
                _liquid.color = Color.Lerp(_liquid.color, finalColor, FADE_SPEED * Time.deltaTime);
                // A deltaTime of 0, as while paused, is excluded so that a frozen frame does not
                // jump straight to the target colour.
                if (_liquid.color.a == previousAlpha && Time.deltaTime > 0f)
                {
                    _liquid.color = finalColor;
                }
                yield return new WaitForEndOfFrame();
            }
            _alphaCoroutine = null;
        }

        public void CopySprites(LiquidContainer otherLiquidContainer)
        {
            _liquid.sprite = otherLiquidContainer.Liquid;
            _container.sprite = otherLiquidContainer.Container;
        }

        public void SetScale(float scale)
        {
            // The square root scales the area, not the side length. For example, a scale of 4
            // makes each axis 2× larger and the area 4× larger.
            float scaleConversion = Mathf.Sqrt(scale);
            _rectTransform.localScale = new Vector2(scaleConversion, scaleConversion);
        }

        public void SetProportion(float proportion)
        {
            _liquidTransform.offsetMax = GetProportionalOffsetMax(proportion);
            if (proportion == EMPTY_PROPORTION)
            {
                // An instant empty hides the liquid but leaves _maxLiquidAlpha unchanged, so a
                // later animated fill to 1 can fade it back in.
                _liquid.color *= ZERO_ALPHA_VECTOR;
            }
        }

        private Vector2 GetProportionalOffsetMax(float proportion)
        {
            float margin = 0f;
            // Partial fills on containers scaled to √2 or more are raised by 10 units. Empty and
            // full levels never get the margin.
            if (CheckVisualOffset(proportion))
            {
                margin = 10f;
            }
            // For example, with _fullFillOffset −200, _maxOffset.y 0 and proportion 0.5, the
            // result is −100. With the margin it is −90.
            return new Vector2(_maxOffset.x, ((1f - proportion) * _fullFillOffset) + _maxOffset.y + margin);        }

        private bool CheckVisualOffset(float proportion)
        {
            return proportion > EMPTY_PROPORTION && proportion < FULL_PROPORTION && _rectTransform.localScale.x >= MIN_SCALE_VISUAL_OFFSET;
        }

        public void SetLiquidColor(Color color)
        {
            _liquid.color = color;
            // The alpha passed in becomes the target for later fade-ins.
            _maxLiquidAlpha = color.a;
        }

        public void Initialize()
        {
            _maxOffset = _liquidTransform.offsetMax;
            // This gives, at proportion 0, an offsetMax.y equal to offsetMin.y − sizeDelta.y. For
            // example, a height of 200, offsetMax.y −10 and offsetMin.y 10 give −180, so the empty
            // offset is −190.
            _fullFillOffset = -_rectTransform.sizeDelta.y - _maxOffset.y + _liquidTransform.offsetMin.y;
            _maxLiquidAlpha = _liquid.color.a;
        }
    }
}
