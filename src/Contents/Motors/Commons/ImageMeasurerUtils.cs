/*
 * Sizes an image to a whole number of measurer steps and drops it at a random, step-aligned spot
 * inside a 2D measurer. On each axis, the measurer's usable length is its size minus a threshold
 * and its own bar width, split into MaxSteps steps. The image spans multiplierValue steps along
 * one axis and keeps the sprite's aspect ratio on the other. The width and height methods mirror
 * each other and differ only in which axis the image is measured along.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class ImageMeasurerUtils
    {
        /// <summary>
        /// Step counts and margins for one measurer; the three float values default to 0.
        /// </summary>
        public struct MeasurerProperties
        {
            public MeasurerProperties(int stepsNum, int maxSteps, float measurerWidth = 0, float verticalThreshold = 0, float horizontalThreshold = 0)
            {
                StepsNum = stepsNum;
                MaxSteps = maxSteps;
                MeasurerWidth = measurerWidth;
                VerticalThreshold = verticalThreshold;
                HorizontalThreshold = horizontalThreshold;
            }
            
            public int StepsNum { get; private set; }
            public int MaxSteps { get; private set; }
            public float MeasurerWidth { get; private set; }
            public float VerticalThreshold { get; private set; }
            public float HorizontalThreshold { get; private set; }
        }

        public static void PlaceWidthImagesInMeasurer(Image displayedImage, RectTransform measurer2D, int multiplierValue,
            MeasurerProperties measurerProperties)
        {
            Vector3 measurer2DInitialPosition = measurer2D.anchoredPosition;
            
            // Example: a 1000-wide measurer with HorizontalThreshold 50, MeasurerWidth 50 and
            // MaxSteps 10 gives 900 / 10 = 90 per step. multiplierValue 3 then makes the image 270
            // wide, and a 100x50 sprite makes it 135 high.
            float maxStepsHorizontal = (measurer2D.rect.width - measurerProperties.HorizontalThreshold - measurerProperties.MeasurerWidth) / measurerProperties.MaxSteps;
            float spriteRatioHorizontal = displayedImage.sprite.rect.height / displayedImage.sprite.rect.width;
            float newWidthValue = maxStepsHorizontal * multiplierValue;
            displayedImage.rectTransform.sizeDelta = new Vector2(newWidthValue,
                spriteRatioHorizontal * newWidthValue);
            
            // The x offset starts past the measurer bar, adds half the image width, then adds a
            // whole number of steps. Unity's int Random.Range leaves out its upper bound, so with
            // StepsNum 10 and multiplier 3 the step is 0 to 6 and the image stays within the first
            // 10 steps.
            float posX = measurerProperties.MeasurerWidth + measurer2DInitialPosition.x + displayedImage.rectTransform.rect.width/2.0f +
                         maxStepsHorizontal * UnityEngine.Random.Range(0,
                             measurerProperties.StepsNum - multiplierValue);
            
            float maxStepsVertical = (measurer2D.rect.height - measurerProperties.VerticalThreshold - measurerProperties.MeasurerWidth) / measurerProperties.MaxSteps;
            // Estimates how many vertical steps the image height covers, as the sprite ratio times
            // the multiplier rounded down: 0.5 * 3 = 1.5 gives 1.
            int differenceSteps = Mathf.FloorToInt(spriteRatioHorizontal * multiplierValue);
            
            // The y offset picks a step from 0 up to StepsNum - differenceSteps - 1, which leaves
            // room for the steps the image's height covers.
            float posY = measurerProperties.MeasurerWidth + measurer2DInitialPosition.y + maxStepsVertical * UnityEngine.Random.Range(0,
                             measurerProperties.StepsNum - differenceSteps);
            
            displayedImage.rectTransform.anchoredPosition = new Vector3(posX, posY, 0);
        }

        public static void PlaceHeightImagesInMeasurer(Image displayedImage, RectTransform measurer2D, int multiplierValue,
            MeasurerProperties measurerProperties)
        {
            Vector3 measurer2DInitialPosition = measurer2D.anchoredPosition;
            
            // Same as the width case with the axes swapped: the image spans multiplierValue
            // vertical steps, and its width follows the sprite's width-to-height ratio.
            float maxStepsVertical = (measurer2D.rect.height - measurerProperties.VerticalThreshold - measurerProperties.MeasurerWidth)/ measurerProperties.MaxSteps;
            float spriteRatioVertical = displayedImage.sprite.rect.width / displayedImage.sprite.rect.height;
            float newHeightValue = maxStepsVertical * multiplierValue;
            displayedImage.rectTransform.sizeDelta = new Vector2(spriteRatioVertical * newHeightValue, newHeightValue);
            
            
            float posY = measurerProperties.MeasurerWidth + measurer2DInitialPosition.y + maxStepsVertical * UnityEngine.Random.Range(0,
                             measurerProperties.StepsNum - multiplierValue);
            
            float maxStepsHorizontal = (measurer2D.rect.width - measurerProperties.HorizontalThreshold - measurerProperties.MeasurerWidth) / measurerProperties.MaxSteps;
            // The number of horizontal steps the image covers, found the same way as in the width
            // method.
            int differenceSteps = Mathf.FloorToInt(spriteRatioVertical * multiplierValue);

            float posX = measurerProperties.MeasurerWidth + measurer2DInitialPosition.x + displayedImage.rectTransform.rect.width/2.0f +
                         maxStepsHorizontal * UnityEngine.Random.Range(0,
                             measurerProperties.StepsNum - differenceSteps);
            
            displayedImage.rectTransform.anchoredPosition = new Vector3(posX, posY, 0);
        }
    }
}
