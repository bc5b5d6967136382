/*
 * Manages one rod of the abacus. Its ball count is simply the number of child objects under the
 * pole, so balls are added by parenting them to the pole and removed by destroying them. It also
 * switches the rod's label between text and image, shows or hides a highlight, and after every
 * reset or change asks the widget controller to recompute the displayed number.
 */
using UnityEngine;

namespace Contents.Widgets.Abacus
{
    public class AbacusController : MonoBehaviour
    {
        [SerializeField] private AbacusWidgetController.AbacusType _abacus;
        [SerializeField] private AbacusWidgetController _widgetController;

        [SerializeField] private int _maxBalls;

        [SerializeField] private GameObject _text;
        [SerializeField] private GameObject _image;

        public AbacusWidgetController.AbacusType AbacusType { get { return _abacus; } }
        /// <summary>
        /// True while one more ball still fits. For example, with a maximum of 9, a rod holding 8
        /// balls accepts one more (9 &lt;= 9), but a rod holding 9 does not.
        /// </summary>
        public bool CanAddBall { get { return TotalBalls+1 <= _maxBalls;  } }
        public int TotalBalls { get { return _abacus._pole.transform.childCount; } }

        public void Reset()
        {
            Highlight(false);

            // Unity's Destroy takes effect at the end of the frame, so the pole still reports its
            // children here. The displayed number is correct anyway because UpdateBalls leads to a
            // recount one frame later.
            for (int i = 0; i < _abacus._pole.transform.childCount; i++)
            {
                Destroy(_abacus._pole.transform.GetChild(i).gameObject);
            }

            _abacus._totalBalls = TotalBalls;

            UpdateBalls();
        }

        public void ActivateText()
        {
            _text.SetActive(true);
            _image.SetActive(false);
        }

        public void ActivateImage()
        {
            _text.SetActive(false);
            _image.SetActive(true);
        }

        public void DeactivateAllComponents()
        {
            _text.SetActive(false);
            _image.SetActive(false);
            _abacus._abacus.SetActive(false);
        }

        /// <summary>
        /// Makes every rod start empty and unhighlighted when the scene begins.
        /// </summary>
        private void Start()
        {
            Reset();
        }

        public void UpdateBalls()
        {
            _widgetController.UpdateNumber();
        }

        public void Highlight(bool active)
        {
            _abacus._highlight.SetActive(active);
        }
    }
}
