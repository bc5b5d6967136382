/*
 * Fades a UI Image's alpha between 0 and 1 over a given time. The fades run as coroutines on the
 * MonoBehaviour passed to the constructor, since this plain class cannot start coroutines itself.
 * Each call starts an independent coroutine and returns nothing that could stop it, so two fades
 * on the same image run at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.MotorTrace
{
    public class ImageCodeAnimations
    {
        private const int NO_ALPHA = 0;
        private const int ALPHA = 1;
        
        private readonly MonoBehaviour _monoBehaviour;
        
        public ImageCodeAnimations(MonoBehaviour monoBehaviour)
        {
            _monoBehaviour = monoBehaviour;
        }
        
        public void FadeToOpaque(Image image, float time)
        {
            _monoBehaviour.StartCoroutine(FadeToOpaqueCoroutine(image, time));
        }

        public void FadeToTransparent(Image image, float time)
        {
            _monoBehaviour.StartCoroutine(FadeToTransparentCoroutine(image, time));
        }

        private IEnumerator FadeToOpaqueCoroutine(Image image, float time)
        {
            float from = NO_ALPHA;
            float to = ALPHA;
            
            Color resultColor = image.color;
            image.color = new Color(resultColor.r, resultColor.g, resultColor.b, from);
            
            // Lerp the alpha value of the image from 0 to 1
            
            float elapsedTime = 0.0f;
            
            // rate is the fraction of the fade per second: time 0.5 gives 2, about 30 frames at 60
            // frames per second. The RGB values are read once at the start, and an alpha that
            // passes 1 on the last frame is corrected by the final assignment.
            float rate = 1.0f/time;
            
            while (elapsedTime < 1)
            {

                elapsedTime += Time.deltaTime * rate;

                resultColor.a = elapsedTime;
                image.color = resultColor;

                yield return null;
            }
            
            // Make sure that the alpha value is 1
            image.color = new Color(resultColor.r, resultColor.g, resultColor.b, to);
        }
        
        private IEnumerator FadeToTransparentCoroutine(Image image, float time)
        {
            float from = ALPHA;
            float to = NO_ALPHA;
            
            Color resultColor = image.color;
            image.color = new Color(resultColor.r, resultColor.g, resultColor.b, from);
            
            // Lerp the alpha value of the image from 1 to 0
            
            float elapsedTime = 0.0f;
            
            float rate = 1.0f/time;
            
            while (elapsedTime < 1)
            {
                
                elapsedTime += Time.deltaTime * rate;

                // Alpha follows 1 minus the elapsed fraction and may drop below 0 on the last
                // frame before it is set to exactly 0.
                resultColor.a = from - elapsedTime;
                image.color = resultColor;

                yield return null;
            }
            
            // Make sure that the alpha value is 0
            image.color = new Color(resultColor.r, resultColor.g, resultColor.b, to);
        }
    }

    
}
