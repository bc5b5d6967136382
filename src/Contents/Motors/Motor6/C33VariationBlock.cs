/*
 * Builds Motor6 variations 482 and 483, where each of four lantern buttons shows a generated
 * picture that is either a correct or an incorrect example and is marked to match.
 * GenerateVariation draws a correct flag for each button. It then shuffles an index array so each
 * button gets a different builder (grid pattern, image group, beaker or sliced circle) and calls
 * that builder with the flag and a divisor of 4. The builders share only _variationId, which
 * InstantiateGrid reads to widen the pattern pool for 483. Other ids return a new variation
 * without calling CreateVariation.
 */
using Contents.Motors.Commons;
using Contents.Motors.Commons.FilledGridGenerator;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor6
{
    public class C33VariationBlock : M6VariationBlock
    {
        private int _variationId;
        private int[] _randomIndex;
        /// <summary>
        /// Four builders with one shared signature. Indexing them through a shuffled permutation
        /// uses each builder exactly once per variation.
        /// </summary>
        private Action<JapaneseLantern, bool, int>[] _addFunctions = new Action<JapaneseLantern, bool, int>[4];

        protected override Motor6Controller.Motor6Variation GenerateVariation(int variationId)
        {
            _variationId = variationId;

            Motor6Controller.Motor6Variation _variation = new Motor6Controller.Motor6Variation();

            switch (variationId)
            {
                case 482:
                case 483:
                    _addFunctions[0] = InstantiateGrid;
                    _addFunctions[1] = InstantiateGroup;
                    _addFunctions[2] = InstantiateFilledContainer;
                    _addFunctions[3] = InstantiateSlicedImage;

                    int buttonCount = 4;
                    bool[] resultPrefabs = new bool[buttonCount];

                    // Each flag is a coin flip. If all four come out false, one random button is
                    // forced to true, so at least one correct answer always exists.
                    int numberOfTrues = 0;
                    for (int i = 0; i < resultPrefabs.Length; i++)
                    {
                        resultPrefabs[i] = UnityEngine.Random.value > 0.5f;
                        if (resultPrefabs[i])
                        {
                            numberOfTrues++;
                        }
                    }

                    if (numberOfTrues <= 0)
                    {
                        resultPrefabs[UnityEngine.Random.Range(0, resultPrefabs.Length)] = true;
                    }

                    // Permutation of 0 to 3. Button i uses builder _randomIndex[i], so the four
                    // builders land on the buttons in random order.
                    _randomIndex = new int[buttonCount];
                    for (int i = 0; i < buttonCount; i++)
                    {
                        _randomIndex[i] = i;
                    }
                    Utils.UtilFunctions.ShuffleArray(_randomIndex);
                    // The buttons must exist before the loop, because each builder fills
                    // _variation._buttons[i].
                    Dependencies.MotorController.CreateVariation(_variation, buttonCount, "C246", null);
                    for (int i = 0; i < buttonCount; i++)
                    {
                        // The same flag drives both the picture and the button's _correct mark, so
                        // the two always agree.
                        _addFunctions[_randomIndex[i]].Invoke(_variation._buttons[i], resultPrefabs[i], 4);
                        _variation._buttons[i]._correct = resultPrefabs[i];
                    }
                    break;
            }
            return _variation;
        }

        /// <summary>
        /// For correct answers it adds four 2×2 COMPLEX grids, each with one point set at position
        /// 0 to 3, plus four 4×4 RECTANGLE patterns at offsets (0,0), (2,0), (0,2) and (2,2). For
        /// incorrect answers it adds a 2×2 STAIR, a 2×2 EMPTY, a 4×4 FULL and four 4×4 COMPLEX
        /// grids with one random point. The final loop generates every pattern in the list.
        /// </summary>
        private void AddLevel1Patterns(List<GridPattern> gridPatterns, bool correctAnswers)
        {
            GridPattern gridPattern;
            int buttonCount = 4;

            if (correctAnswers)
            {
                for (int i = 0; i < buttonCount; i++)
                {
                    gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 2, 2);
                    Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, i, 1);
                    gridPatterns.Add(gridPattern);
                }

                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(new GridPattern(new Vector2Int(2, 0), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(new GridPattern(new Vector2Int(0, 2), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(new GridPattern(new Vector2Int(2, 2), GridPatternType.RECTANGLE, 4, 4));
            }
            else
            {
                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.STAIR, 2, 2));
                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.EMPTY, 2, 2));
                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.FULL, 4, 4));
                for (int i = 0; i < buttonCount; i++)
                {
                    gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 4, 4);
                    Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, UnityEngine.Random.Range(0, gridPattern.Result.Length), 1);
                    gridPatterns.Add(gridPattern);
                }
            }

            foreach (GridPattern pattern in gridPatterns)
            {
                Dependencies.FillGridGenerator.GeneratePattern(pattern, pattern.Type);
            }
        }

        /// <summary>
        /// For correct answers it adds three 4×4 patterns: a RECTANGLE at (1,1), a STAIR with extra
        /// values {1,1}, and a RANDOM pattern. For incorrect answers it adds four patterns, each
        /// combining one set point (positions 9, 10, 6, 5) with a rectangle at a different offset.
        /// The loop runs over the whole list, so entries already added by AddLevel1Patterns are
        /// generated again.
        /// </summary>
        private void AddLevel2Patterns(List<GridPattern> gridPatterns, bool correctAnswers)
        {
            GridPattern gridPattern = default;
            if (correctAnswers)
            {
                gridPatterns.Add(new GridPattern(new Vector2Int(1, 1), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.STAIR, 4, 4, new int[] {1,1}));
                gridPatterns.Add(new GridPattern(Vector2Int.zero, GridPatternType.RANDOM, 4, 4));
            }
            else
            {
                gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 4, 4);
                Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, 9, 1);
                gridPattern = Dependencies.FillGridGenerator.CombinePatterns(gridPattern, new GridPattern(new Vector2Int(2, 0), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(gridPattern);

                gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 4, 4);
                Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, 10, 1);
                gridPattern = Dependencies.FillGridGenerator.CombinePatterns(gridPattern, new GridPattern(new Vector2Int(0, 0), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(gridPattern);

                gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 4, 4);
                Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, 6, 1);
                gridPattern = Dependencies.FillGridGenerator.CombinePatterns(gridPattern, new GridPattern(new Vector2Int(0, 2), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(gridPattern);

                gridPattern = new GridPattern(Vector2Int.zero, GridPatternType.COMPLEX, 4, 4);
                Dependencies.FillGridGenerator.SetPointOnArrayPosition(gridPattern, 5, 1);
                gridPattern = Dependencies.FillGridGenerator.CombinePatterns(gridPattern, new GridPattern(new Vector2Int(2, 2), GridPatternType.RECTANGLE, 4, 4));
                gridPatterns.Add(gridPattern);
            }

            foreach (GridPattern pattern in gridPatterns)
            {
                Dependencies.FillGridGenerator.GeneratePattern(pattern, pattern.Type);
            }
        }

        /// <summary>
        /// For 483 the level 2 patterns are appended, growing the pool from 8 to 11 correct
        /// patterns or from 7 to 11 incorrect ones. correctDivisor is not read here and only keeps
        /// the shared signature.
        /// </summary>
        private void InstantiateGrid(JapaneseLantern currentLantern, bool currentAnswer, int correctDivisor)
        {
            List<GridPattern> gridPatterns = new List<GridPattern>();
            AddLevel1Patterns(gridPatterns, currentAnswer);
            if (_variationId == 483)
            {
                AddLevel2Patterns(gridPatterns, currentAnswer);
            }

            int index = UnityEngine.Random.Range(0, gridPatterns.Count);
            GridLayoutGroup lanternsGridLayout = currentLantern.LanternsGridLayout;
            lanternsGridLayout.gameObject.SetActive(true);
            currentLantern.ImageClone.gameObject.SetActive(false);
            Dependencies.FillGridGenerator.InstantiateAndGetGridPattern(gridPatterns[index], lanternsGridLayout, lanternsGridLayout.transform as RectTransform);
        }

        /// <summary>
        /// Fills the grid with copies of ImageClone showing one random dog sprite. A correct answer
        /// gives 4 × (2 to 4) images, so 8, 12 or 16. A wrong answer draws a factor of 2–4 times
        /// 2–4 and redraws while the count is divisible by 4, which leaves only 6 or 9.
        /// </summary>
        private void InstantiateGroup(JapaneseLantern currentLantern, bool currentAnswer, int correctDivisor)
        {
            int imagesToInstantiate, divisionFactor;
            int rangeMax = 5;
            int rangeMin = 2;
            currentLantern.ImageClone.sprite = Dependencies.Resources.DogSprites[UnityEngine.Random.Range(0, Dependencies.Resources.DogSprites.Length)];
            currentLantern.LanternsGridLayout.gameObject.SetActive(true);
            if (currentAnswer)
            {
                divisionFactor = correctDivisor;
                imagesToInstantiate = divisionFactor * UnityEngine.Random.Range(rangeMin, rangeMax);
            }
            else
            {
                do
                {
                    divisionFactor = UnityEngine.Random.Range(rangeMin, rangeMax);
                    imagesToInstantiate = divisionFactor * UnityEngine.Random.Range(rangeMin, rangeMax);
                } while (imagesToInstantiate % correctDivisor == 0);
            }

            // The loop counts down, and only indices below count/factor are white. Each clone
            // copies the template's current color, so the tinted clones are created first and the
            // last count/factor clones are white. Example: 12 images with factor 4 give 9 tinted
            // and then 3 white.
            for (int i = imagesToInstantiate - 1; i >= 0; i--)
            {
                if (i < imagesToInstantiate / divisionFactor)
                {
                    currentLantern.ImageClone.color = Color.white;
                }
                else
                {
                    currentLantern.ImageClone.color = Dependencies.Resources.QuarterSpritesColor;
                }
                GameObject.Instantiate(currentLantern.ImageClone.gameObject, currentLantern.LanternsGridLayout.transform);
            }
            // The template is hidden only after cloning, so just the copies show. The grid layout
            // is then refreshed.
            currentLantern.ImageClone.gameObject.SetActive(false);
            currentLantern.UpdateGridLayout();
        }

        /// <summary>
        /// Draws a circle cut into n radial slices. A correct answer gives n = 4 × (1 to 4), so 4,
        /// 8, 12 or 16. A wrong answer draws a factor of 2–4 times 1–4 and redraws while n is
        /// divisible by 4, leaving 2, 3, 6 or 9. The first multiplier slices are white and the rest
        /// are tinted.
        /// </summary>
        private void InstantiateSlicedImage(JapaneseLantern currentLantern, bool currentAnswer, int correctDivisor)
        {
            currentLantern.LanternsGridLayout.gameObject.SetActive(true);
            float radius = 8;
            int multiplierMax = 5;
            int multiplierMin = 1;
            int divisorMin = 2;
            int divisorMax = 5;
            int imagesToInstantiate, multiplier;
            if (currentAnswer)
            {
                int divisionFactor = correctDivisor;
                multiplier = UnityEngine.Random.Range(multiplierMin, multiplierMax);
                imagesToInstantiate = divisionFactor * multiplier;
            }
            else
            {
                do
                {
                    int divisionFactor = UnityEngine.Random.Range(divisorMin, divisorMax);
                    multiplier = UnityEngine.Random.Range(multiplierMin, multiplierMax);
                    imagesToInstantiate = divisionFactor * multiplier;
                } while (imagesToInstantiate % correctDivisor == 0);
            }

            // The Image is disabled before the container is cloned, so the container carries an
            // invisible Image and only serves as the parent of the slices. It is enabled again
            // before the slices are cloned.
            currentLantern.ImageClone.enabled = false;
            GameObject container = GameObject.Instantiate(currentLantern.ImageClone.gameObject, currentLantern.LanternsGridLayout.transform);
            currentLantern.ImageClone.sprite = Dependencies.Resources.SlicedSprites[UnityEngine.Random.Range(0, Dependencies.Resources.SlicedSprites.Length)];
            currentLantern.ImageClone.type = Image.Type.Filled;
            currentLantern.ImageClone.fillMethod = Image.FillMethod.Radial360;
            // Each slice is a Radial360 fill covering 1/n of the circle, for example 0.125 when n
            // = 8.
            currentLantern.ImageClone.fillAmount = 1f / imagesToInstantiate;
            currentLantern.ImageClone.enabled = true;

            float cellSizeX = currentLantern.LanternsGridLayout.cellSize.x;
            float cellSizeY = currentLantern.LanternsGridLayout.cellSize.y;
            float currentEllipseIndex;
            float fillAmount = currentLantern.ImageClone.fillAmount;

            for (int i = 0; i < imagesToInstantiate; i++)
            {
                currentEllipseIndex = fillAmount * i;
                if (i > multiplier - 1)
                {
                    currentLantern.ImageClone.color = Dependencies.Resources.QuarterSpritesColor;
                }
                else
                {
                    currentLantern.ImageClone.color = Color.white;
                }
                RectTransform rectTransform = currentLantern.ImageClone.gameObject.InstantiateAndGet<RectTransform>(container.transform);
                rectTransform.sizeDelta = new Vector2(cellSizeX, cellSizeY);
                rectTransform.anchorMin = rectTransform.anchorMax = rectTransform.pivot = Vector2.one * .5f;
                // Slice i is turned by i/n of a full turn about Z, in the negative direction. Its
                // offset is (−sin θ, −cos θ) × 8, where θ = 2π(i + 0.5)/n marks the middle of the
                // slice.
                rectTransform.localEulerAngles = Vector3.back * currentEllipseIndex * 360;
                rectTransform.anchoredPosition = new Vector2(
                    Mathf.Sin(-(fillAmount * Mathf.PI + ((i * fillAmount) * 2 * Mathf.PI))),
                    -Mathf.Cos(-(fillAmount * Mathf.PI + ((i * fillAmount) * 2 * Mathf.PI)))) * radius;
            }
            // The template is hidden once all slices are cloned.
            currentLantern.ImageClone.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shows a beaker filled to 100 / divisor, which is 25 for the correct answer. A wrong
        /// answer draws a divisor of 1–9 and redraws while the integer result lies strictly between
        /// 5 and 45, which leaves only 100 (divisor 1) or 50 (divisor 2).
        /// </summary>
        private void InstantiateFilledContainer(JapaneseLantern currentLantern, bool currentAnswer, int correctDivisor)
        {
            int result, divisionFactor;
            int divisionalFactorStart = 1;
            int divisionalFactorEnd = 9;
            int resultOriginal = 100;
            int nearFactor = 20;
            int correctAnswer = resultOriginal / correctDivisor;
            float capacityMeasurerResultSize = 5;
            float textSize = 18.5f;
            float measurerSize = .5f;

            if (currentAnswer)
            {
                result = correctAnswer;
            }
            else
            {
                do{
                    divisionFactor = UnityEngine.Random.Range(divisionalFactorStart, divisionalFactorEnd + 1);
                    result = resultOriginal / divisionFactor;
                } while ((result > correctAnswer - nearFactor && result < correctAnswer + nearFactor));
            }

            currentLantern.LanternsGridLayout.gameObject.SetActive(true);
            currentLantern.ImageClone.gameObject.SetActive(false);
            // The measurer prefab goes into the lantern's grid. Its fill is set first, and then it
            // is scaled to 0.5.
            CapacityMeasurer measurer = Dependencies.Resources.CapacityMeasurer.InstantiateAndGet<CapacityMeasurer>(currentLantern.LanternsGridLayout.transform);
            CapacityMeasurer.CapacityMeasuringType capacity = CapacityMeasurer.CapacityMeasuringType.BEAKER;
            measurer.SetFill(result, capacityMeasurerResultSize, capacity, string.Empty, textSize);
            measurer.SetMeasurerSize(measurerSize);
        }
    }
}
