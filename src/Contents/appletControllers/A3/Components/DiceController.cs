/*
 * Draws a die face from a fixed set of dot images. SetDiceFace stores the value and calls
 * UpdateDiceSize, which makes the die rect square and then enables and sizes the dots for that
 * value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A3.Components
{
    public class DiceController : MonoBehaviour
    {
        /// <summary>
        /// Maps a face value to dot indices; value n lists n indices, all within 0 to 6, and the
        /// loop only reaches indices that exist in _dotsList.
        /// </summary>
        private readonly Dictionary<int, List<int>> DOTS_PER_VALUE = new Dictionary<int, List<int>>
        {
            { 1, new List<int>{3}},
            { 2, new List<int>{0,6}},
            { 3, new List<int>{0,3,6}},
            { 4, new List<int>{0,2,4,6}},
            { 5, new List<int>{0,2,3,4,6}},
            { 6, new List<int>{0,1,2,4,5,6}},
        };

        private const float DOTS_PROPORTION = 5.5f;
        private const int MAX_DICE_VALUE = 6;
        private const int MIN_DICE_VALUE = 1;

        [SerializeField] private Image[] _dotsList;
        [SerializeField] private Image _parentImage;
        
        [SerializeField] private RectTransform _diceRectTransform;
        private int _faceNumber = 1;

        public Image ParentImage => _parentImage;

        public int MaxDiceValue => MAX_DICE_VALUE;

        public int MinDiceValue => MIN_DICE_VALUE;

        public void SetDiceFace(int number)
        {
            // Values outside 1 to 6 have no key, so the dictionary lookup in SetDiceDots throws
            // KeyNotFoundException.
            _faceNumber = number;
            UpdateDiceSize();
        }

        private void SetDiceDots()
        {
            var currentRect = _diceRectTransform.rect;
            var minDimension = currentRect.height <= currentRect.width ? currentRect.height : currentRect.width;

            for (int i = 0; i < _dotsList.Length; i++)
            {
                _dotsList[i].enabled = DOTS_PER_VALUE[_faceNumber].Contains(i);
                // Dot size follows the die's shorter side: an 80-unit side gives 80 / 5.5 ≈ 14.5
                // per dot.
                _dotsList[i].rectTransform.sizeDelta = Vector2.one * minDimension / DOTS_PROPORTION;
            }
        }

        public void ClearDiceFace()
        {
            for (int i = 0; i < _dotsList.Length; i++)
            {
                _dotsList[i].enabled = false;
            }
        }

        public void UpdateDiceSize()
        {
            var currentRect = _diceRectTransform.rect;
            var minDimension = currentRect.height <= currentRect.width ? currentRect.height : currentRect.width;

            var sizeDelta = currentRect.size;
            // Replaces the longer axis with the shorter one: a 120x80 rect becomes 80x80.
            var newSizeDelta = currentRect.height <= currentRect.width ? new Vector2(minDimension,sizeDelta.y) : new Vector2(sizeDelta.x,minDimension);

            // Centered point anchors make sizeDelta equal the rect size, so the square computed
            // above is the size that gets applied.
            _diceRectTransform.anchorMin = _diceRectTransform.anchorMax = _diceRectTransform.pivot = Vector2.one * 0.5f;
            _diceRectTransform.sizeDelta = newSizeDelta;

            SetDiceDots();
        }
    }
}
