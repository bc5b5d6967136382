/*
 * Base class for screens that tints a display image from a fixed palette and fades the content in.
 * ChangeDisplayColor indexes COLORS by the ColorIds value, so the enum order and the array order
 * must match. TurnOnScreenAnimation starts a fade that raises OnTurnOnFinished at full opacity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.AppletControllers.A103
{
    public abstract class Screen : MonoBehaviour
    {
        public enum ColorIds {grey, light_grey, orange, red, green}
        readonly Color32[] COLORS = { new Color32(104, 104, 104, 255),
                                   new Color32(180, 222, 211, 255),
                                   new Color32(255, 173, 75, 255),
                                   new Color32(255, 108, 116, 255),
                                   new Color32(33, 226, 136, 255) };

        //Attributes********************************************
        [Header("Screen Atributes")]
        [SerializeField] private Image _display;
        [SerializeField] private CanvasGroup _screenContent;

        public event UnityAction OnTurnOnFinished;
        public Image Display => _display;

        public void ChangeDisplayColor(ColorIds color) => Display.color = COLORS[(int)color];

        public void TurnOnScreenAnimation() => StartCoroutine(FadeCoroutine());

        IEnumerator FadeCoroutine()
        {
            _screenContent.alpha = 0;

            // Alpha steps by 0.01 per frame, so the fade takes about 100 frames whatever the frame
            // rate.
            while (_screenContent.alpha < 1)
            {
                _screenContent.alpha += 0.01f;
                yield return null;
            }
            OnTurnOnFinished?.Invoke();
        }
    }
}
