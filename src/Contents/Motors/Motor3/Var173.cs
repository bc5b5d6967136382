/*
 * Builds a Motor3 round from pictures in the Cubs category. A picture whose _integer is above 5
 * goes to box 1, and one below 5 goes to box 0. Pictures with _boolean set or _integer equal to 5
 * are passed over. Each accepted picture is removed from the working list so it cannot repeat. The
 * statement and both box titles use fixed keys.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using Facebook.Unity;
using static ImageAttributes;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
using System;
using Core.Game;

namespace Contents.Motors.Motor3
{
    public class Var173 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {

            int n = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement balls = new Motor3_controller.Statement();
            List<Picture> allPictures = new List<Picture>();
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];

            Dependencies.Motor3.SetStatementText("S1064");
            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1358");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1359");



            Picture[] rectaPictures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Cubs);
            // A mutable copy of the category array, so accepted pictures can be removed as they
            // are drawn.
            List<Picture> rectaPicturesList = new List<Picture>();
            for (int i = 0; i < rectaPictures.Length; i++)
            {
                rectaPicturesList.Add(rectaPictures[i]);
            }

            // Rejected pictures stay in the list and can be drawn again. The loop only ends after
            // n acceptances, so the category must hold at least n pictures with _boolean false and
            // _integer not equal to 5.
            while (allPictures.Count < n)
            {
                var randomPicture = UnityEngine.Random.Range(0, rectaPicturesList.Count);
                if (!rectaPicturesList[randomPicture]._boolean)
                {
                    if (rectaPicturesList[randomPicture]._integer != 5)
                    {
                        allPictures.Add(rectaPicturesList[randomPicture]);
                        // Worked case: _integer 7 goes to box 1 and _integer 3 goes to box 0. The
                        // value 5 never reaches this point.
                        if (rectaPicturesList[randomPicture]._integer > 5)
                        {
                            balls._boxesResult[allPictures.Count - 1] = 1;
                        }
                        else if (rectaPicturesList[randomPicture]._integer < 5)
                        {
                            balls._boxesResult[allPictures.Count - 1] = 0;
                        }
                        // Removal comes after the reads above, so the index still points at the
                        // accepted picture.
                        rectaPicturesList.RemoveAt(randomPicture);
                    }
                }
            }
            // One ball per accepted picture, with its sprite loaded by _imageName. No tint is
            // applied.
            for (var i = 0; i < allPictures.Count; i++)
            {

                Motor3_controller.BallAttributes ball = new Motor3_controller.BallAttributes();
                ball._sprites = new Sprite[1];
                ball._sprites[0] = Dependencies.ImageGenerator.LoadAssetSync(allPictures[i]._imageName);
                ball._text = string.Empty;
                balls._balls.Add(ball);
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }
            return balls;
        }
    }
}
