/*
 * One drop zone for cards, together with the visible tags that define its rule. It holds up to six
 * cards and three tags, and a card counts as correct only when it carries every tag in the set. It
 * also runs the tag picker. Clicking a visible tag or the add button opens the tag zone with the
 * set's existing tags blocked. Choosing a global tag destroys the clicked tag, if there is one,
 * and makes the chosen tag visible. EnterSet and ExitSet show and remove a placeholder for the
 * next card position.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDSet : MonoBehaviour
    {

        public enum SetPosition
        {
            Left,
            Right,
            Global
        }

        #region SerializeFields
        [SerializeField]
        private SetPosition _position;
        [SerializeField]
        private MCDTag _tagPrefab;
        [SerializeField]
        private MCDTag _globalTagPrefab;
        [SerializeField]
        private GameObject _nextPositionPrefab;
        [SerializeField]
        private GameObject _addTagButton;
        [SerializeField]
        private GameObject _tagZone;
        [SerializeField]
        private Transform _tagsParent;
        [SerializeField]
        private Transform _visibleTagsParent;
        [SerializeField]
        private Transform _contentParent;
        #endregion

        #region Fields
        public List<MCDTag> SetTags => _setTags;
        /// <summary>
        /// Caps used by CanAttachCard and CanInstantiateTag. At 3 tags the add button is hidden; at
        /// 6 cards no card attaches and no placeholder appears.
        /// </summary>
        private const int MAX_CARDS = 6;
        private const int MAX_TAGS = 3;


        private List<MCDCard> _setCards = new List<MCDCard>();
        private List<MCDTag> _setTags = new List<MCDTag>();
        private List<MCDTag> _globalTags = new List<MCDTag>();

        private GameObject _nextPositionMark;
        /// <summary>
        /// The visible tag being replaced while the tag zone is open. It is null when the zone was
        /// opened from the add button or has been closed.
        /// </summary>
        private MCDTag _clickedTag;
        #endregion

        public void EnableAddTagButton()
        {
            _addTagButton.transform.SetAsLastSibling();
            _addTagButton.SetActive(true);
        }

        /// <summary>
        /// Tags are destroyed from the back before the list is cleared. Cards are only removed from
        /// the list, not destroyed, and global tags are left as they are.
        /// </summary>
        public void ResetSet()
        {
            _setCards.Clear();
            for (int x = _setTags.Count - 1;x >= 0;x--)
            {
                Destroy(_setTags[x].gameObject);
            }
            _setTags.Clear();
        }

        public bool IsTagInSet(MCDController.TagsType tag)
        {
            for(int x = 0; x < _setTags.Count; x++)
            {
                if (_setTags[x].Tag == tag)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Counts the set tags the card contains and compares that count with the total. Example:
        /// with tags Red and Big, a card containing only Red gives 1 of 2, so the result is false.
        /// With no tags, 0 equals 0 and any card passes.
        /// </summary>
        public bool IsCardOnCorrectSet(MCDCard card)
        {
            int correctTags = 0;
            for (int x =0; x < _setTags.Count; x++)
            {
                if (card.ContainsTag(_setTags[x]))
                {
                    correctTags++;
                }
            }
            return correctTags == _setTags.Count;
        }

        /// <summary>
        /// Blocked cards go into neither list. Every other card goes into exactly one of the two.
        /// </summary>
        public void AnimateSet(out List<MCDCard> incorrectCards, out List<MCDCard> correctCards)
        {
            incorrectCards = new List<MCDCard>();
            correctCards = new List<MCDCard>();
            for (int x = 0; x < _setCards.Count; x++)
            {
                if (!_setCards[x].Blocked)
                {
                    if (IsCardOnCorrectSet(_setCards[x]))
                    {
                        correctCards.Add(_setCards[x]);
                    }
                    else
                    {
                        incorrectCards.Add(_setCards[x]);
                    }
                }

            }
        }

        /// <summary>
        /// Unlike AnimateSet, this also checks blocked cards. An empty set returns true.
        /// </summary>
        public bool CheckSet()
        {
            for (int x = 0; x < _setCards.Count; x++)
            {
                if (!IsCardOnCorrectSet(_setCards[x]) )
                {
                    return false;
                }
            }
            return true;
        }
        #region Visibles (In Game)
        /// <summary>
        /// Adds a tag the player can see and keeps the add button last among its siblings. Once the
        /// set reaches MAX_TAGS, the add button is hidden.
        /// </summary>
        public void InstantiateVisibleTag(MCDTagScriptableObject tagBlock, MCDController.TagsType tag)
        {
            MCDTagScriptable tagScriptable = SearchTag(tagBlock, tag);
            GameObject tagObject = Instantiate(_tagPrefab.gameObject, _visibleTagsParent);
            tagObject.SetActive(true);

            _addTagButton.transform.SetAsLastSibling();
            MCDTag mcdTag = SetTagInfo(tagObject, tagScriptable);

            AddTagToList(mcdTag);
            if (!CanInstantiateTag())
            {
                EnableAddButton(false);
            }
        }

 
        public void AddListenerToTags()
        {
            for (int x = 0; x < _setTags.Count; x++)
            {
                // The tag itself is captured so each closure keeps its own tag instead of looking
                // it up by index when clicked.
                MCDTag setTag = _setTags[x];
                _setTags[x].Button.onClick.AddListener(() => OnClickVisibleTag(setTag));
            }
        }
        #endregion
        private void EnableAddButton(bool enable)
        {
            _addTagButton.SetActive(enable);
        }

        #region GlobalTags
        private bool CanInstantiateTag()
        {
            return _setTags.Count < MAX_TAGS;
        }

        /// <summary>
        /// Builds a choice button in the tag zone. Its click handler keeps tagBlock so the chosen
        /// tag's data can be looked up again when it becomes visible.
        /// </summary>
        public void InstantiateTag(MCDTagScriptableObject tagBlock, MCDController.TagsType tag)
        {
            MCDTagScriptable tagScriptable = SearchTag(tagBlock, tag);
            GameObject tagObject = Instantiate(_globalTagPrefab.gameObject,_tagsParent);
            tagObject.SetActive(true);

            MCDTag mcdTag = SetTagInfo(tagObject, tagScriptable);

            mcdTag.Button.onClick.AddListener(() => OnClickGlobalTag(tagBlock, mcdTag.Tag));
            _globalTags.Add(mcdTag);
        }


        private MCDTag SetTagInfo(GameObject tagObject, MCDTagScriptable tagScriptable)
        {
            MCDTag mcdTag = tagObject.GetComponent<MCDTag>();
            mcdTag.SetTagInfo(tagScriptable.Sprite,tagScriptable.SmallSprite, tagScriptable.Modifier, tagScriptable.Color, tagScriptable.Tag);
            return mcdTag;
        }

        /// <summary>
        /// Remembers the clicked tag so OnClickGlobalTag can replace it, then opens the zone and
        /// highlights the matching global choice.
        /// </summary>
        private void OnClickVisibleTag(MCDTag mcdTag)
        {
            _clickedTag = mcdTag;
            EnableTagZone(true);
            BlockTagsOnGlobalTags(_setTags);
            SelectClickedTag();
        }

        /// <summary>
        /// Clears every selection, then selects each global tag whose Tag equals the clicked one.
        /// Select also unblocks, so the clicked tag's own choice stays clickable even though
        /// BlockTagsOnGlobalTags has just blocked it.
        /// </summary>
        private void SelectClickedTag()
        {
            DeselectAllGlobalTags();
            for (int x = 0; x < _globalTags.Count; x++)
            {
                if (_globalTags[x].Tag == _clickedTag.Tag)
                {
                    _globalTags[x].Select();
                }
            }
        }

        public void OnClickAddTag()
        {
            EnableTagZone(true);
            BlockTagsOnGlobalTags(_setTags);
            DeselectAllGlobalTags();
        }

        private void DeselectAllGlobalTags()
        {
            for (int x = 0; x < _globalTags.Count; x++)
            {
                _globalTags[x].Deselect();
            }
        }
        /// <summary>
        /// Each global tag is first unblocked, then blocked if any tag in the list has the same
        /// Tag. Example: a set holding Red and Big blocks those two choices and leaves the rest
        /// clickable.
        /// </summary>
        private void BlockTagsOnGlobalTags(List<MCDTag> mcdTags)
        {
            for (int x = 0; x < _globalTags.Count; x++)
            {
                _globalTags[x].UnBlock();
                for (int y = 0; y < mcdTags.Count; y++)
                {
                    if (_globalTags[x].Tag == mcdTags[y].Tag)
                    {
                        _globalTags[x].Block();
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The clicked tag, if any, is destroyed before the new tag is added, so the add-button
        /// check sees the count after the replacement. After DestroyClickedTag there is no clicked
        /// tag left for EnableTagZone to clear.
        /// </summary>
        private void OnClickGlobalTag(MCDTagScriptableObject tagBlock, MCDController.TagsType tag)
        {
            DestroyClickedTag();
            InstantiateVisibleTag(tagBlock,tag);
            EnableTagZone(false);
            AddListenerToTags();
        }

        public void DestroyClickedTag()
        {
            if(_clickedTag != null)
            {
                DestroyTag(_clickedTag);
                _clickedTag = null;
            }
        }

        /// <summary>
        /// Also switches overlay sorting on the clicked tag so it draws with its own sort order
        /// while the zone is open. Closing the zone forgets the clicked tag.
        /// </summary>
        public void EnableTagZone(bool enabled)
        {
            _tagsParent.gameObject.SetActive(enabled);
            _tagZone.SetActive(enabled);
            if(_clickedTag != null)
            {
                _clickedTag.EnableOverlay(enabled);
                if (!enabled)
                {
                    _clickedTag = null;
                }
            }

        }

       

        /// <summary>
        /// Linear search by Tag that returns the first match, or null when tagBlock has no entry.
        /// Callers pass the result straight to SetTagInfo, so the tag must exist in tagBlock.
        /// </summary>
        private MCDTagScriptable SearchTag(MCDTagScriptableObject tagBlock, MCDController.TagsType tag)
        {
            for (int x = 0; x < tagBlock.TagScriptables.Length; x++)
            {
                if (tagBlock.TagScriptables[x].Tag == tag)
                {
                    return tagBlock.TagScriptables[x];
                }
            }
            return null;
        }

        private void AddTagToList(MCDTag tag)
        {
            _setTags.Add(tag);
        }

        /// <summary>
        /// Shows the add button again once the count drops below MAX_TAGS.
        /// </summary>
        private void DestroyTag(MCDTag mcdTag)
        {
            RemoveTagFromList(mcdTag);
            Destroy(mcdTag.gameObject);
            if (CanInstantiateTag())
            {
                EnableAddButton(true);
            }
        }

        private void RemoveTagFromList(MCDTag tag)
        {
            _setTags.Remove(tag);
        }
        #endregion

        #region SetLogic
        private bool CanAttachCard()
        {
            return _setCards.Count < MAX_CARDS;
        }

        public void EnterSet()
        {
            MarkNextPosition();
        }

        public void ExitSet()
        {
            DestroyNextMark();
        }

        /// <summary>
        /// No placeholder is made when the set is full, and it is always placed last among the
        /// cards.
        /// </summary>
        private void MarkNextPosition()
        {
            if (!CanAttachCard())
            {
                return;
            }
            _nextPositionMark = Instantiate(_nextPositionPrefab, _contentParent);
            _nextPositionMark.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Skipped when the set is full, matching MarkNextPosition, which makes no mark in that
        /// case.
        /// </summary>
        private void DestroyNextMark()
        {
            if (!CanAttachCard())
            {
                return;
            }
            Destroy(_nextPositionMark);
            _nextPositionMark= null;
        }

        /// <summary>
        /// Returns false when the set is full. Otherwise it removes the placeholder, reparents the
        /// card under _contentParent and appends it to the list.
        /// </summary>
        public bool AttachCard(MCDCard card)
        {
            if (!CanAttachCard())
            {
                return false;
            }
            DestroyNextMark();
            card.transform.SetParent(_contentParent);
            card.transform.SetAsLastSibling();
            _setCards.Add(card);
            return true;
        }

        /// <summary>
        /// Only the list entry is removed. The card's parent in the hierarchy is not changed here.
        /// </summary>
        public void DetachCard(MCDCard card)
        {
            _setCards.Remove(card);
        }
        #endregion
    }
}
