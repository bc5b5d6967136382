/*
 * A toggleable weekday checkbox. Init sets its translated label, weekday and index, and clicks are
 * forwarded to a callback with that index. ChangeState flips Selected and repaints the background
 * and tick images from one of two color pairs.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Core.TranslationModule.Components;

namespace Core.Game.Login.Others
{
    public class DayInputCheck : MonoBehaviour
    {
        public bool Selected { get; private set; }
        public System.DayOfWeek Day { get; private set; }

        [SerializeField] private Image _image;
        [SerializeField] private Image _tickImage;
        [SerializeField] private TextMeshProUGUI _text;
        [SerializeField] private Button _button;

        private int _id;

        private readonly InputColors SELECTED_INPUT_COLORS = new InputColors(Color.white, new Color32(94, 216, 116, 255));
        private readonly InputColors UNSELECTED_INPUT_COLORS = new InputColors(new Color32(199, 199, 199, 255), Color.white);

        public void Init(string text, System.DayOfWeek day, int id)
        {
            bool success;
            _text.text = TextTranslator.GetCurrentLanguageValue(text, 2, out success);
            Day = day;
            _id = id;
        }

        public void ForceState(bool selected)
        {
            // Stores the opposite value first because ChangeState inverts it, so the final state
            // equals the argument and the colors are repainted even when the state did not change.
            Selected = !selected;
            ChangeState();
        }

        public void ChangeState()
        {
            Selected = !Selected;
            if (Selected)
            {
                _image.color = SELECTED_INPUT_COLORS.Background;
                _tickImage.color = SELECTED_INPUT_COLORS.Tick;
            }
            else
            {
                _image.color = UNSELECTED_INPUT_COLORS.Background;
                _tickImage.color = UNSELECTED_INPUT_COLORS.Tick;
            }
        }

        public void SetButtonOnClickCallback(UnityAction<int> action, bool removeAllListeners = true)
        {
            if (removeAllListeners)
            {
                _button.onClick.RemoveAllListeners();
            }
            // The lambda reads _id when clicked, not when registered, so a later Init with another
            // id changes what this listener passes. With the default, earlier listeners are
            // removed first, so repeated setup does not stack calls.
            _button.onClick.AddListener(() => action(_id));
        }

        private struct InputColors
        {
            public Color32 Tick { get; }
            public Color32 Background { get; }

            public InputColors(Color32 background, Color32 tick)
            {
                Background = background;
                Tick = tick;
            }
        }
    }
}
