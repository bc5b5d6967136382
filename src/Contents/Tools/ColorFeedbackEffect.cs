/*
 * Colour feedback for a set of UI images, run as coroutines with at most one running at a time.
 * Every public call goes through Run, which stops the running coroutine before it starts the new
 * one. FadeTo blends each image from the colour it has when the fade starts to its target, sets
 * the target exactly at the end, and then, if a callback is given, can wait and then call it.
 * ToColorAndBack uses that callback to start the return fade. Mixed builds the targets by blending
 * each image's current colour with the requested one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Tools
{
    /// <summary>
    /// Colour feedback on a set of images: fades them towards a colour (mixed with their own by
    /// the relation), flashes and returns, or pulses until another feedback starts. Speed is in
    /// fade lengths per second; the "InTime" variants take the fade length in seconds.
    /// </summary>
    public class ColorFeedbackEffect : MonoBehaviour
    {
        [SerializeField] private Image[] _feedbackImages;
        [SerializeField] private Color _loopColor = Color.white;

        /// <summary>
        /// Filled in Awake only if it is still null, so colours set earlier through
        /// SetOriginalColors are kept.
        /// </summary>
        private Color[] _originalColors;
        private Coroutine _coroutine;

        public Image[] FeedbackImages => _feedbackImages;
        public Color[] OriginalColors => _originalColors;

        private void Awake()
        {
            if (_originalColors == null && _feedbackImages != null) SetOriginalColors();
        }

        public void SetOriginalColors()
        {
            _originalColors = new Color[_feedbackImages.Length];
            for (int i = 0; i < _feedbackImages.Length; i++) _originalColors[i] = _feedbackImages[i].color;
        }

        public void SetOriginalColors(Color color)
        {
            _originalColors = new Color[_feedbackImages.Length];
            for (int i = 0; i < _originalColors.Length; i++) _originalColors[i] = color;
        }

        public void ToColorDirect(Image[] images, Color[] colors)
        {
            Stop();
            // The index is clamped, so a single colour applies to every image; with 3 images and 1
            // colour the indices are 0, 0, 0. colors must hold at least one entry.
            for (int i = 0; i < images.Length; i++) images[i].color = colors[Mathf.Min(i, colors.Length - 1)];
        }

        public void ToColor(Image[] images, Color[] colors, float speed, float relation)
        {
            // The speed becomes the fade length, so a speed of 2 gives a 0.5 s fade. With no
            // callback the wait argument has no effect.
            Run(images, FadeTo(images, colors, 1f / speed, 1f, null));
        }

        public void ToColor(Image[] images, Color color, float speed, float relation)
        {
            // With relation 0.25, an opaque red image and a half-transparent blue colour give
            // (0.75, 0, 0.25), and the alpha stays at the image's own 1.
            Run(images, FadeTo(images, Mixed(images, color, relation, false), 1f / speed, 1f, null));
        }

        /// <summary>
        /// Like ToColor, but the relation mixes the alpha too.
        /// </summary>
        public void ToColorFullRelation(Image[] images, Color color, float speed, float relation)
        {
            Run(images, FadeTo(images, Mixed(images, color, relation, true), 1f / speed, 1f, null));
        }

        public void ToColorAndBack(Image[] images, Color color, float speed, float wait, float relation)
        {
            ToColorAndBackInTime(images, color, 1f / speed, wait, relation);
        }

        public void ToColorAndBackInTime(Image[] images, Color color, float time, float wait, float relation)
        {
            // Taken before the flash starts, so the return goes to the colours shown at the moment
            // of the call, even if another fade was partway through.
            Color[] back = Current(images);
            Run(images, FadeTo(images, Mixed(images, color, relation, false), time, wait, () => Run(images, FadeTo(images, back, time, 0f, null))));
        }

        public void ToColorWaitAndActionInTime(Image[] images, Color color, float time, float wait, float relation, Action action)
        {
            Run(images, FadeTo(images, Mixed(images, color, relation, false), time, wait, action));
        }

        /// <summary>
        /// Pulses between the given colours (the original ones when null) and their mix with the
        /// loop colour, until another feedback starts. The callback runs at the end of each pulse.
        /// </summary>
        public void LoopToColor(Image[] images, Color[] colors = null, Action onLoop = null, float speed = 5f, float relation = 0.6f)
        {
            // Falls back to the given colours, then the stored original colours, then the images'
            // present colours.
            Color[] baseColors = colors ?? _originalColors ?? Current(images);
            Color[] loopColors = new Color[images.Length];
            for (int i = 0; i < images.Length; i++)
                loopColors[i] = Color.Lerp(baseColors[Mathf.Min(i, baseColors.Length - 1)], _loopColor, relation);
            Run(images, Loop(images, baseColors, loopColors, 1f / speed, onLoop));
        }

        private void Run(Image[] images, IEnumerator routine)
        {
            // Any previous feedback is stopped even when the new one cannot start because the
            // object is inactive.
            Stop();
            // Coroutines do not run on an inactive object, so nothing is animated there.
            if (gameObject.activeInHierarchy) _coroutine = StartCoroutine(routine);
        }

        private void Stop()
        {
            if (_coroutine != null) StopCoroutine(_coroutine);
            _coroutine = null;
        }

        private static Color[] Current(Image[] images)
        {
            Color[] colors = new Color[images.Length];
            for (int i = 0; i < images.Length; i++) colors[i] = images[i].color;
            return colors;
        }

        private static Color[] Mixed(Image[] images, Color color, float relation, bool alpha)
        {
            Color[] colors = new Color[images.Length];
            for (int i = 0; i < images.Length; i++)
            {
                Color c = Color.Lerp(images[i].color, color, relation);
                // Unless the full relation is asked for, only RGB is blended and the image keeps
                // its own transparency.
                if (!alpha) c.a = images[i].color.a;
                colors[i] = c;
            }
            return colors;
        }

        private IEnumerator FadeTo(Image[] images, Color[] colors, float time, float wait, Action onEnd)
        {
            // Read when the coroutine first runs, which StartCoroutine does right away, so a fade
            // that interrupts another starts from the mid-fade colours.
            Color[] from = Current(images);
            // t advances by frame time. With time 0.5 and 0.2 s frames, it draws at t = 0, 0.2 and
            // 0.4, and the line after the loop sets the exact target. A time of zero or less skips
            // the loop.
            for (float t = 0; t < time; t += Time.deltaTime)
            {
                for (int i = 0; i < images.Length; i++) images[i].color = Color.Lerp(from[i], colors[Mathf.Min(i, colors.Length - 1)], t / time);
                yield return null;
            }
            for (int i = 0; i < images.Length; i++) images[i].color = colors[Mathf.Min(i, colors.Length - 1)];
            // With no callback the routine ends here, without waiting and without clearing
            // _coroutine.
            if (onEnd == null) yield break;
            if (wait > 0 && gameObject.activeInHierarchy) yield return new WaitForSeconds(wait);
            // Cleared before the callback, so a Run started from the callback does not stop this
            // finishing routine, and _coroutine then refers only to the new one.
            _coroutine = null;
            onEnd();
        }

        private IEnumerator Loop(Image[] images, Color[] baseColors, Color[] loopColors, float time, Action onLoop)
        {
            while (true)
            {
                // The nested fades run inside this coroutine, so stopping the loop through
                // _coroutine also stops the fade in progress.
                yield return FadeTo(images, loopColors, time, 0f, null);
                yield return FadeTo(images, baseColors, time, 0f, null);
                onLoop?.Invoke();
            }
        }
    }
}
