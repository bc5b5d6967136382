using System;
using Contents.Tools;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MCD
{
    /// <summary>
    /// A card the pupil drags into a set. It carries the tags of its figure; dropped over a set
    /// it joins it, dropped elsewhere it goes back to the answer area.
    /// </summary>
    public class MCDCard : MonoBehaviour
    {
        [SerializeField]
        private Image _bigImage;
        [SerializeField]
        private Image _smallImage;
        [SerializeField]
        private ProDraggable _draggable;

        private MCDController.TagsType[] _tags = new MCDController.TagsType[0];
        private Transform _answerParent;
        private Vector3 _answerPosition;
        private MCDSet _hoveredSet;
        private bool _colliderEnabled = true;

        public bool InfoSet { get; private set; }
        public bool CanBePlaced { get; private set; }
        public bool Blocked { get; private set; }
        public MCDSet AttachedSet { get; set; }

        private void Awake()
        {
            if (_draggable == null)
                _draggable = GetComponent<ProDraggable>();
            if (_draggable == null)
                return;
            _draggable.OnDragStartEvent += OnDragStart;
            _draggable.OnDragEvent += OnDragging;
            _draggable.OnDragEndEvent += OnDragEnd;
        }

        private void Start()
        {
            if (AttachedSet != null)
                return;
            _answerParent = transform.parent;
            _answerPosition = transform.position;
        }

        public void SetCardInfo(Sprite sprite, Sprite smallSprite, Color color, MCDController.TagsType[] tags, bool canBePlaced)
        {
            var image = smallSprite != null ? _smallImage : _bigImage;
            if (_bigImage != null) _bigImage.gameObject.SetActive(image == _bigImage);
            if (_smallImage != null) _smallImage.gameObject.SetActive(image == _smallImage);
            if (image != null)
            {
                image.sprite = smallSprite != null ? smallSprite : sprite;
                image.color = color;
            }
            _tags = tags ?? new MCDController.TagsType[0];
            CanBePlaced = canBePlaced;
            InfoSet = true;
        }

        public bool ContainsTag(MCDTag tag) => Array.IndexOf(_tags, tag.Tag) >= 0;

        /// <summary>
        /// A blocked card stays where it is: drag can no longer be enabled on it.
        /// </summary>
        public void BlockCard()
        {
            Blocked = true;
            EnableDrag(false);
        }

        public void EnableDrag(bool enable)
        {
            if (_draggable != null)
                _draggable.IsDraggable = enable && !Blocked;
        }

        /// <summary>
        /// While off, moving the card marks no set.
        /// </summary>
        public void EnableCollider(bool enable)
        {
            _colliderEnabled = enable;
        }

        /// <summary>
        /// World position of the first set that accepts the card (the card's own position if none).
        /// </summary>
        public Vector2 SelectCorrectSet(MCDSet[] sets)
        {
            foreach (var set in sets)
            {
                if (set.IsCardOnCorrectSet(this))
                    return set.transform.position;
            }
            return transform.position;
        }

        private void OnDragStart(GameObject card)
        {
            if (AttachedSet == null)
            {
                _answerParent = transform.parent;
                _answerPosition = transform.position;
                return;
            }
            AttachedSet.DetachCard(this);
            AttachedSet = null;
        }

        private void OnDragging(GameObject card)
        {
            if (!_colliderEnabled)
                return;
            var set = SetUnderCard();
            if (set == _hoveredSet)
                return;
            if (_hoveredSet != null) _hoveredSet.ExitSet();
            if (set != null) set.EnterSet();
            _hoveredSet = set;
        }

        /// <summary>
        /// Joins the set under the card; with none (or a full one) the card goes back to the
        /// answer area.
        /// </summary>
        public void OnDragEnd(GameObject card)
        {
            var set = _hoveredSet != null ? _hoveredSet : SetUnderCard();
            if (_hoveredSet != null) _hoveredSet.ExitSet();
            _hoveredSet = null;
            _colliderEnabled = true;
            if (AttachedSet != null && AttachedSet != set)
            {
                AttachedSet.DetachCard(this);
                AttachedSet = null;
            }
            if (set != null && set.AttachCard(this))
            {
                AttachedSet = set;
                return;
            }
            ReturnToAnswers();
        }

        /// <summary>
        /// Leaves its set and goes back to where it was dealt.
        /// </summary>
        public void ReturnToAnswers()
        {
            if (AttachedSet != null)
            {
                AttachedSet.DetachCard(this);
                AttachedSet = null;
            }
            if (_answerParent != null)
            {
                transform.SetParent(_answerParent);
                transform.position = _answerPosition;
            }
        }

        private MCDSet SetUnderCard()
        {
            foreach (var set in FindObjectsOfType<MCDSet>())
            {
                if (set.transform is RectTransform rectTransform &&
                    rectTransform.rect.Contains(rectTransform.InverseTransformPoint(transform.position)))
                    return set;
            }
            return null;
        }
    }
}
