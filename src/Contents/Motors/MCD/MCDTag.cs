/*
 * View of one tag button. It shows either a big or a small sprite, an optional modifier sprite, a
 * colour and the tag value, and it switches between blocked, selected and overlay looks. MCDSet
 * fills it through SetTagInfo and drives its states.
 */
using Contents.Motors.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MCD
{
    public class MCDTag : MonoBehaviour
    {
        #region SerializeFields
        [SerializeField]
        private Image _bigImage;
        [SerializeField]
        private Image _modifierImage;
        [SerializeField]
        private Image _smallImage;
        [SerializeField]
        private Image _backgroundImage;
        [SerializeField]
        private GameObject _outlineImage;
        [SerializeField]
        private Outline _selectionOutline;
        [SerializeField]
        private Button _button;

        [SerializeField]
        private ButtonColorConfiguration _colorConfiguration;
        [SerializeField]
        private Canvas _canvas;
        #endregion
        private Image _activeImage;
        private MCDController.TagsType _tag;
        public MCDController.TagsType Tag => _tag;
        public Button Button => _button;
        /// <summary>
        /// Order matters. SetColor tints _activeImage, which only SetImage or SetSmallImage assign,
        /// so both image calls run first. When both sprites are given, the small one is shown
        /// because it is set last.
        /// </summary>
        public void SetTagInfo(Sprite bigSprite, Sprite smallSprite, Sprite modifier, Color color, MCDController.TagsType tag)
        {
            SetImage(bigSprite);
            SetSmallImage(smallSprite);
            SetModifierImage(modifier);
            SetColor(color);
            SetTag(tag);
        }

        /// <summary>
        /// A null sprite only hides the big image and leaves _activeImage unchanged.
        /// </summary>
        public void SetImage(Sprite sprite)
        {
            if(sprite == null)
            {
                _bigImage.gameObject.SetActive(false);
                return;
            }
            _smallImage.gameObject.SetActive(false);
            _bigImage.gameObject.SetActive(true);
            _bigImage.sprite = sprite;
            _activeImage = _bigImage;
        }
        public void SetSmallImage(Sprite sprite)
        {
            if (sprite == null)
            {
                _smallImage.gameObject.SetActive(false);
                return;
            }
            _bigImage.gameObject.SetActive(false);
            _smallImage.gameObject.SetActive(true);
            _smallImage.sprite = sprite;
            _activeImage = _smallImage;
        }
        public void SetModifierImage(Sprite sprite)
        {
            if (sprite == null)
            {
                _modifierImage.gameObject.SetActive(false);
                return;
            }
            _modifierImage.gameObject.SetActive(true);
            _modifierImage.sprite = sprite;
        }
        public void SetColor(Color color)
        {
            _activeImage.color = color;
        }

        public void SetTag(MCDController.TagsType tag)
        {
            _tag = tag;
        }
        #region Buttons
        /// <summary>
        /// A blocked tag loses interactivity, its background and its outline. UnBlock restores all
        /// three.
        /// </summary>
        public void Block()
        {
            _button.interactable = false;
            _backgroundImage.gameObject.SetActive(false);
            _outlineImage.SetActive(false);
        }

        public void UnBlock()
        {
            _button.interactable = true;
            _backgroundImage.gameObject.SetActive(true);
            _outlineImage.SetActive(true);
        }

        /// <summary>
        /// Selecting also unblocks, so a selected tag can always be clicked.
        /// </summary>
        public void Select()
        {
            UnBlock();
            _selectionOutline.enabled = true;
        }

        public void Deselect()
        {
            _selectionOutline.enabled = false;
        }

        /// <summary>
        /// overrideSorting lets this tag's canvas use its own sort order. MCDSet turns it on for
        /// the clicked tag while the tag zone is open.
        /// </summary>
        public void EnableOverlay(bool overlay)
        {
            _canvas.overrideSorting = overlay;
        }
        #endregion
    }
}
