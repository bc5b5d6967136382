/*
 * Builds one Motor3 sorting round of n picture balls. The loop draws from the Simetric and
 * Asimetric categories in turns and records each picture's target box in _boxesResult: 0 for
 * Simetric and 1 for Asimetric. Variation "135" accepts pictures whose _integer is below 5, and
 * "136" accepts those at 5 or above. After that, each picture becomes a ball with one sprite, and
 * the matching slot is tinted. The _usedNums fields live on the instance, so they carry over
 * between calls and keep recent pictures from coming back until the retry counter clears them.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using Facebook.Unity;
using static ImageAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Contents.Motors.Motor3
{
    public class Var135 : VariationBlockM3
    {
        /// <summary>
        /// Indices into the Simetric array that have already been shown. They are kept across calls
        /// and cleared only once the fill loop passes 60 rounds.
        /// </summary>
        List<int> _usedNums1 = new List<int>();
        /// <summary>
        /// Indices into the Asimetric array that have already been shown, kept and cleared the same
        /// way as _usedNums1.
        /// </summary>
        List<int> _usedNums2 = new List<int>();
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            // n is the number of ball slots. Index i in allPictures, _boxesResult and NumberBalls
            // always refers to the same ball.
            int n = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement balls = new Motor3_controller.Statement();
            List<Picture> allPictures = new List<Picture>();
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];
            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1356");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1357");

            Dependencies.Motor3.SetStatementText("S858");
            int randomBox;
            int randomPicture;
            int count = 0;


            // Per-call picks for each category. They enforce the cap of 6 per category for
            // variation 135 and 5 for variation 136.
            List<int> _boxPicturesSimetric1 = new List<int>();
            List<int> _boxPicturesSimetric2 = new List<int>();

            Picture[] simetricPictures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Simetric);
            Picture[] asimetricPictures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Asimetric);
            // Indexed by ball position in the loop at the end, so n must be at most 6 or colors[i]
            // goes out of range.
            Color[] colors = new Color[6]
            {
                new Color32(44, 80, 255, 255), //blue
                new Color32(255, 150, 97, 255), //orange
                new Color32(63, 239, 67, 255), //green
                new Color32(255, 51, 51, 255), //red
                new Color32(75, 230, 234, 255), //cyan
                new Color32(255, 114, 216, 255), //pink
            };
            while (allPictures.Count < n)
            {

                // Random.Range with ints excludes the upper bound, so randomBox falls in
                // 1..Length-1 and randomPicture in 0..Length-1.
                randomBox = Random.Range(1, simetricPictures.Length);
                randomPicture = Random.Range(0, asimetricPictures.Length);
                if (variation == "135")
                {
                    // One pass can add a Simetric picture and then an Asimetric one. The second
                    // test also checks allPictures.Count < n, so the last slot is never
                    // overfilled.
                    if (simetricPictures[randomBox]._integer < 5 && !_boxPicturesSimetric1.Contains(randomBox) && !_usedNums1.Contains(randomBox) && _boxPicturesSimetric1.Count < 6)
                    {
                        allPictures.Add(simetricPictures[randomBox]);
                        _boxPicturesSimetric1.Add(randomBox);
                        _usedNums1.Add(randomBox);
                        // Count - 1 is the slot of the picture just added. For example, after the
                        // second add Count is 2, so slot 1 gets box 0.
                        balls._boxesResult[allPictures.Count - 1] = 0;
                    }
                    if (asimetricPictures[randomPicture]._integer < 5 && !_boxPicturesSimetric2.Contains(randomPicture) && !_usedNums2.Contains(randomPicture) && allPictures.Count < n && _boxPicturesSimetric2.Count < 6)
                    {
                        allPictures.Add(asimetricPictures[randomPicture]);
                        _boxPicturesSimetric2.Add(randomPicture);
                        _usedNums2.Add(randomPicture);
                        balls._boxesResult[allPictures.Count - 1] = 1;
                    }
                }
                else if (variation == "136")
                {
                    if (simetricPictures[randomBox]._integer >= 5 && !_boxPicturesSimetric1.Contains(randomBox) && !_usedNums1.Contains(randomBox) && _boxPicturesSimetric1.Count < 5)
                    {
                        allPictures.Add(simetricPictures[randomBox]);
                        _boxPicturesSimetric1.Add(randomBox);
                        _usedNums1.Add(randomBox);
                        balls._boxesResult[allPictures.Count - 1] = 0;
                    }
                    if (asimetricPictures[randomPicture]._integer >= 5 && !_boxPicturesSimetric2.Contains(randomPicture) && !_usedNums2.Contains(randomPicture) && allPictures.Count < n && _boxPicturesSimetric2.Count < 5)
                    {
                        allPictures.Add(asimetricPictures[randomPicture]);
                        _boxPicturesSimetric2.Add(randomPicture);
                        _usedNums2.Add(randomPicture);
                        balls._boxesResult[allPictures.Count - 1] = 1;
                    }
                }

                // count is never reset, so once it exceeds 60 every later pass clears all four
                // lists. This lifts the no-repeat and per-category limits so the loop can finish,
                // while pictures already in allPictures stay.
                count++;
                if (count > 60)
                {
                    _usedNums1.Clear();
                    _usedNums2.Clear();
                    _boxPicturesSimetric1.Clear();
                    _boxPicturesSimetric2.Clear();
                }
            }
            // Turns each chosen picture into a ball with its sprite loaded synchronously by
            // _imageName and empty text, then tints the matching NumberBalls slot.
            for (var i = 0; i < allPictures.Count; i++)
            {
                Motor3_controller.BallAttributes ball = new Motor3_controller.BallAttributes();
                ball._sprites = new Sprite[1];
                ball._sprites[0] = Dependencies.ImageGenerator.LoadAssetSync(allPictures[i]._imageName);
                ball._text = "";
                balls._balls.Add(ball);
                Dependencies.Motor3.NumberBalls[i].ImageInside.color = colors[i];
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }
            return balls;
        }
    }
}
