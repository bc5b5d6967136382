/*
 * Builds a Motor3 round from Figures_Planes pictures using the same rule as the Cubs round.
 * _integer above 5 goes to box 1, below 5 to box 0, and 5 or a set _boolean is skipped. Accepted
 * pictures are removed so they do not repeat, and each ball slot is tinted by position. Variation
 * "174" or "175" selects the statement key.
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
    public class Var174 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            int n = Dependencies.Motor3.NumberBalls.Length;

            Motor3_controller.Statement balls = new Motor3_controller.Statement();
            List<Picture> allPictures = new List<Picture>();
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];
            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1358");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1359");

            Picture[] planPictures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Figures_Planes);
            // Indexed by ball position, so n must not exceed 6.
            Color[] colors = new Color[6]
    {
                new Color32(44, 80, 255, 255), //blue
                new Color32(255, 150, 97, 255), //orange
                new Color32(63, 239, 67, 255), //green
                new Color32(255, 51, 51, 255), //red
                new Color32(75, 230, 234, 255), //cyan
                new Color32(255, 114, 216, 255), //pink
    };
            
            // A working copy of the category array from which accepted pictures are removed.
            List<Picture> picturesPla = new List<Picture>();
            for (int i = 0; i < planPictures.Length; i++)
            {
                picturesPla.Add(planPictures[i]);
            }


            while (allPictures.Count < n)
            {
                // Only these two variations ever add a picture, so the fill loop expects variation
                // to be "174" or "175".
                if (variation == "174" || variation == "175")
                {
                    // Runs on every pass with the same key: S1065 for 174 and S3238 for 175.
                    Dependencies.Motor3.SetStatementText(variation == "174" ? "S1065" : "S3238");
                    int randomPicture = Random.Range(0, picturesPla.Count);

                    if (!picturesPla[randomPicture]._boolean)
                    {
                        // The value 5 is rejected. Otherwise 8 goes to box 1 and 2 goes to box 0.
                        if (picturesPla[randomPicture]._integer != 5)
                        {
                            allPictures.Add(picturesPla[randomPicture]);
                            if (picturesPla[randomPicture]._integer > 5)
                            {
                                balls._boxesResult[allPictures.Count - 1] = 1;
                            }
                            else if (picturesPla[randomPicture]._integer < 5)
                            {
                                balls._boxesResult[allPictures.Count - 1] = 0;
                            }
                            // Removing the accepted picture keeps it from being drawn twice.
                            // Rejected pictures remain in the list.
                            picturesPla.RemoveAt(randomPicture);
                        }
                    }
                }
            }
            for (var i = 0; i < allPictures.Count; i++)
            {
                Motor3_controller.BallAttributes ball = new Motor3_controller.BallAttributes();
                ball._sprites = new Sprite[1];
                ball._sprites[0] = Dependencies.ImageGenerator.LoadAssetSync(allPictures[i]._imageName);
                ball._text = "";
                balls._balls.Add(ball);
                // Tints each slot by its position, so ball 0 always gets the first color.
                Dependencies.Motor3.NumberBalls[i].ImageInside.color = colors[i];
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }
            return balls;
        }
    }
}
