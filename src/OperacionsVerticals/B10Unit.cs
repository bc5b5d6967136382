using Contents.Tools;
using Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace OperacionsVerticals
{
    /// <summary>
    /// One block in a base-ten row. It can be crossed out, recoloured, grouped and moved to another
    /// object.
    /// </summary>
    public class B10Unit : MonoBehaviour
    {
        [SerializeField]
        Sprite _crossedSprite;
        [SerializeField]
        Sprite _stdSprite;
        [SerializeField]
        GameObject _crossedImage;
        [SerializeField]
        Image _mainImage;
        [SerializeField]
        Color32 _stdColor;
        [SerializeField]
        Color32 _selectedColor;
        [SerializeField]
        Color32 _createdUnitColor;
        [SerializeField]
        SmartMoveAnimationController _moveController;

        public delegate void AnimationEnded(B10Unit g);

        public event AnimationEnded OnAnimationEnded;


        public GameObject CrossedImage => _crossedImage;

        public bool SumaPortantFlag { get; set; }

        public Image MainImage { get => _mainImage; }

        public Color32 CreatedUnitColor { get => _createdUnitColor; }

        /// <summary>
        /// This returns the created-unit colour, not _selectedColor. Callers get the same value as
        /// CreatedUnitColor.
        /// </summary>
        public Color32 SelectedUnitColor { get => _createdUnitColor; }

        public int SiblingIndex { get; set; }

        // Start is called before the first frame update
        void Start()
        {
            // Relays the mover's completion with this unit attached, so listeners know which block
            // finished.
            _moveController.OnAnimationIsCompleted += () => {
                OnAnimationEnded?.Invoke(this);
            };
        }

        /// <summary>
        /// Each reactivation restores the standard colour, which SetB10 then overrides by setting
        /// its colour after activating.
        /// </summary>
        void OnEnable()
        {
            MainImage.color = _stdColor;
        }

        /// <summary>
        /// Returns the B10 Unit to the initial values
        /// </summary>
        public void ResetUnit()
        {
            _mainImage.color = _stdColor;
            _mainImage.sprite = _stdSprite;
            _crossedImage.SetActive(false);
            // Only the main image child is hidden; the unit's own GameObject keeps its current
            // active state.
            _mainImage.gameObject.SetActive(false);

            transform.SetSiblingIndex(SiblingIndex);


            // Cleared so a reused unit is not counted as part of an earlier group.
            SumaPortantFlag = false;
        }

        /// <summary>
        /// Changes the B10Unit to be part of a group
        /// </summary>
        public void SetAsPartOfAGroup()
        {
            _mainImage.color = _selectedColor;
            // The flag marks the unit as taken into a group until ResetUnit clears it.
            SumaPortantFlag = true;
        }

        /// <summary>
        /// Sets a smooth move to the given target object
        /// </summary>
        /// <param name="targetObject"> The object to move the current object to</param>
        public void MoveToPostion(GameObject targetObject)
        {
            _moveController.StartAnimation(gameObject, targetObject, false);
        }
    }
}
