/*
 * Builds a Motor3 round from Liquids_General pictures, with I2397 always left out. The variation
 * sets the statement, the box titles and a threshold, horizontalValue. Variations 204 and 206 sort
 * by _integer into boxes 0 and 1. Variations 205 and 289–291 compare _assigedFloatValue with the
 * threshold and send values within 10% of it to box 2. Help shows an extra image, HelpBufferImg,
 * and ResetStatement hides it again.
 */
using Core.TranslationModule.Components;
using Core.UI.Others;
using Facebook.Unity;
using static ImageAttributes;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Contents.Motors.Motor3
{
    public class Var204 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            // Stays 0 for any variation not listed below. In that case neither fill loop runs, and
            // the method returns no balls with a results array of n zeros.
            float horizontalValue = 0f;
            int n = Dependencies.Motor3.NumberBalls.Length;

            Motor3_controller.Statement balls = new Motor3_controller.Statement();
            List<Picture> allPictures = new List<Picture>();
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];

            Picture[] liquids_General = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Liquids_General);


            List<Picture> picturesLiquids_General = new List<Picture>();
            // I2397 is dropped from the working list up front, so neither mode can ever draw it.
            for (int i = 0; i < liquids_General.Length; i++)
            {
                if (liquids_General[i]._imageName != "I2397")
                {
                    picturesLiquids_General.Add(liquids_General[i]);
                }
            }

            if (variation == "204")
            {
                Dependencies.Motor3.SetStatementText("S3243");
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1360");
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1361");
                horizontalValue = 1f;
            }
            else if (variation == "205")
            {
                Dependencies.Motor3.SetStatementText("S3243");
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1364");
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1365");
                horizontalValue = 10f;
            }
            else if (variation == "206")
            {
                Dependencies.Motor3.SetStatementText("S3243");
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1362");
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1363");
                horizontalValue = 1f;
            }
            else if (variation == "289")
            {
                Dependencies.Motor3.SetStatementText("S3357");
                // Variations 289–291 reset both titles to normal font style and pass a number,
                // converted with ValueToId, as the argument of the title key.
                Dependencies.Motor3.BoxTitles[1]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[0]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S3244", new string[] { TextTranslator.ValueToId(500) });
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S3247", new string[] { TextTranslator.ValueToId(500) });
                horizontalValue = 0.5f;
            }
            else if (variation == "290")
            {
                Dependencies.Motor3.SetStatementText("S3357");
                Dependencies.Motor3.BoxTitles[1]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[0]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S3245", new string[] { TextTranslator.ValueToId(50) });
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S3248", new string[] { TextTranslator.ValueToId(50) });
                horizontalValue = 0.5f;
            }
            else if (variation == "291")
            {
                Dependencies.Motor3.SetStatementText("S3357");
                Dependencies.Motor3.BoxTitles[1]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[0]._text.AttachedText.fontStyle = TMPro.FontStyles.Normal;
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S3246", new string[] { TextTranslator.ValueToId(10) });
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S3249", new string[] { TextTranslator.ValueToId(10) });
                horizontalValue = 1000f;
            }
            if (variation == "204" || variation == "206")
            {
                // Pictures with _boolean set, with _integer 1, or named I2411 or I2412 are
                // rejected but left in the list to be drawn again. Accepted ones are removed.
                while (allPictures.Count < n)
                {
                    int randomPicture = UnityEngine.Random.Range(0, picturesLiquids_General.Count);
                    if (!picturesLiquids_General[randomPicture]._boolean)
                    {
                        if (picturesLiquids_General[randomPicture]._integer != 1
                            && picturesLiquids_General[randomPicture]._imageName != "I2411" && picturesLiquids_General[randomPicture]._imageName != "I2412")
                        {
                            allPictures.Add(picturesLiquids_General[randomPicture]);
                            // _integer 1 is already filtered out above, so box 1 only gets values
                            // above 1. For example, 3 goes to box 1 and 0 goes to box 0.
                            if (picturesLiquids_General[randomPicture]._integer >= 1)
                            {
                                balls._boxesResult[allPictures.Count - 1] = 1;
                            }
                            else if (picturesLiquids_General[randomPicture]._integer < 1)
                            {
                                balls._boxesResult[allPictures.Count - 1] = 0;
                            }
                            picturesLiquids_General.RemoveAt(randomPicture);
                        }
                    }
                }
            }
            else if (variation == "205" || variation == "289" || variation == "290" || variation == "291")
            {
                // Every picture without _boolean is accepted, and each one gets exactly one box
                // from the three branches below.
                while (allPictures.Count < n)
                {
                    int randomPicture = UnityEngine.Random.Range(0, picturesLiquids_General.Count);
                    if (!picturesLiquids_General[randomPicture]._boolean)
                    {
                        allPictures.Add(picturesLiquids_General[randomPicture]);

                        // Both band edges are exclusive. With horizontalValue 10 (variation 205),
                        // 9.5 goes to box 2, exactly 9 falls to box 0, exactly 11 goes to box 1,
                        // and 12 goes to box 1.
                        if (picturesLiquids_General[randomPicture]._assigedFloatValue > horizontalValue * 0.9f && picturesLiquids_General[randomPicture]._assigedFloatValue < horizontalValue * 1.1f)
                        {
                            balls._boxesResult[allPictures.Count - 1] = 2;
                        }
                        else if (picturesLiquids_General[randomPicture]._assigedFloatValue >= horizontalValue)
                        {
                            balls._boxesResult[allPictures.Count - 1] = 1;
                        }
                        else if (picturesLiquids_General[randomPicture]._assigedFloatValue < horizontalValue)
                        {
                            balls._boxesResult[allPictures.Count - 1] = 0;
                        }
                        picturesLiquids_General.RemoveAt(randomPicture);
                    }
                }
            }
            // One ball per picture with its sprite loaded synchronously. No tint is applied.
            for (var i = 0; i < allPictures.Count; i++)
            {
                Motor3_controller.BallAttributes ball = new Motor3_controller.BallAttributes();
                ball._sprites = new Sprite[] { Dependencies.ImageGenerator.LoadAssetSync(allPictures[i]._imageName) };
                ball._text = "";
                balls._balls.Add(ball);
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }
            return balls;
        }

        /// <summary>
        /// Calls the base help first and then always shows HelpBufferImg. Variation 204 sets the
        /// WaterBottle sprite with S1343. Variations 205 and 206 load I2400 with S1344. Any other
        /// variation shows the image with whatever sprite it already holds.
        /// </summary>
        public override void Help(string variation, bool calledByHelper)
        {
            base.Help(variation, calledByHelper);
            Dependencies.ResourcesM3.HelpBufferImg.gameObject.SetActive(true);
           
                if (variation == "204")
                {
                Dependencies.ResourcesM3.HelpBufferImg.sprite = Dependencies.ResourcesM3.WaterBottle;
                    Dependencies.Motor3.SetHelpText("S1343");
                }
                else if (variation == "205" || variation == "206")
                {
                Dependencies.ResourcesM3.HelpBufferImg.sprite = Dependencies.ImageGenerator.LoadAssetSync("I2400");
                Dependencies.Motor3.SetHelpText("S1344");
                }

        }

        /// <summary>
        /// Pairs with Help: after the base reset it hides the image that Help turned on.
        /// </summary>
        public override void ResetStatement()
        {
            base.ResetStatement();
            Dependencies.ResourcesM3.HelpBufferImg.gameObject.SetActive(false);
        }

    }
}
