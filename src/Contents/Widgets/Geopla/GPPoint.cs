/*
 * Wraps a UI point made of an Image and a BoxCollider2D, both fetched in Awake, so every other
 * member needs Awake to have run first. Set moves the point and applies a configuration, which
 * swaps the sprite, resizes the rect and turns the collider off for locked points. PointColor
 * remembers the colour it replaces so ResetLastColor can restore it. Hightlight combines a colour
 * change with a coroutine that pulses the point's scale three times.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.Geopla
{
    public class GPPoint : MonoBehaviour
    {
        [System.Serializable]
        public struct PointConfiguration
        {
            public Sprite sprite;
            /// <summary>
            /// Excluded from serialization, so serialized data never locks a point; locking comes
            /// only from code, through the constructor.
            /// </summary>
            [System.NonSerialized] public bool isLocked;
            public Vector2 size;

            public PointConfiguration(Sprite image, bool isPointLocked,Vector2 pointSize )
            {
                this.sprite = image;
                this.isLocked = isPointLocked;
                this.size = pointSize;
            }
        }

        private Image _image;
        private BoxCollider2D _collider;

        private Color _lastColor = Color.white;
        private PointConfiguration _configuration = new(null, false, Vector2.zero);
        private Coroutine _highlightCoroutine;

        public Image Image => _image;
        public bool CanChangeColor { get; set; } = true;
        /// <summary>
        /// Write-only switch for the collider; a locked point ignores it, so its collider stays
        /// off.
        /// </summary>
        public bool ManageCollider { set { if (!IsLocked) _collider.enabled = value; } }

        public PointConfiguration Configuration { get => _configuration;
            set
            {
                _configuration = value;
                _image.sprite = _configuration.sprite;
                _image.rectTransform.sizeDelta = new Vector2(value.size.x,value.size.y);
                _collider.enabled = !(value.isLocked);
            }
        }
        public bool IsLocked => _configuration.isLocked;
        public Color PointColor
        {
            // The setter saves the outgoing colour, not the new one, so ResetLastColor undoes only
            // the most recent change.
            get { return _image.color; } set { _lastColor = _image.color; _image.color = value; }
        }

       
        public void Set(PointConfiguration configuration, Vector2 position)
        {
            this.transform.position = position;
            this.Configuration = configuration;
        }

        private void Awake()
        {
            _image = GetComponent<Image>();
            _lastColor = _image.color;
            _collider = GetComponent<BoxCollider2D>();
        }

        public void Hightlight(Color color)
        {
            // Stops any running pulse so two coroutines don't fight over the scale; the new
            // pulse's first lerp step sets the scale back to 1.
            if (_highlightCoroutine != null) StopCoroutine(_highlightCoroutine);
            this.PointColor = color;
            _highlightCoroutine = StartCoroutine(HighlightCoroutine());
        }

        public void ResetLastColor()
        {
            _image.color = _lastColor;
        }

        private IEnumerator HighlightCoroutine()
        {
            // Each of the three cycles grows x and y from 1 to 1.5 over about 0.35 s, then shrinks
            // back over the same time, so a full highlight lasts about 2.1 s; at 60 fps each half
            // takes about 21 frames. The loops test only x, and the assignments after them pin the
            // exact end scale.
            Vector3 targetScale = new Vector3(1.5f, 1.5f, 1f);
            RectTransform rectTransform = GetComponent<RectTransform>();

            for (int i = 0; i < 3; i++)
            {
                float currentDuration = 0;
                while (rectTransform.localScale.x < targetScale.x)
                {
                    rectTransform.localScale = Vector3.Lerp(Vector3.one, targetScale, currentDuration / 0.35f);
                    currentDuration += Time.deltaTime;
                    yield return null;
                }
                rectTransform.localScale = targetScale;

                currentDuration = 0;
                while (rectTransform.localScale.x > 1)
                {
                    rectTransform.localScale = Vector3.Lerp(targetScale, Vector3.one, currentDuration / 0.35f);
                    currentDuration += Time.deltaTime;
                    yield return null;
                }
                rectTransform.localScale = Vector3.one;
            }
        }
    }
}
