/*
 * Builds a Motor3 round in which n animal or food pictures are sorted by their _text: "kg" goes to
 * box 1 and "g" to box 0. The two box titles are typed in directly from translated strings plus a
 * number picked by variation and " Kg". Variations "148" and "150" draw from an animal pool and
 * "149" from a food pool. Each drawn picture is removed from its pool, so no picture repeats
 * within a round.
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
    public class Var148 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {

            int n = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement balls = new Motor3_controller.Statement();
            List<Picture> allPictures = new List<Picture>();
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];

            Dependencies.Motor3.SetStatementText("S1932");

            // Obtener los textos actuales
            string text_1;
            string text_2;
            bool sourceUsed;

            // Usar el TextTranslator para obtener los valores directamente
            text_1 = TextTranslator.GetCurrentLanguageValue("S3667", 0, out sourceUsed);
            text_2 = TextTranslator.GetCurrentLanguageValue("S3668", 0, out sourceUsed);
            // Worked case: variation "148" gives text_1 = value of S3667 + " 10" + " Kg". Any
            // variation other than 148 or 149 uses " 5".
            if (variation == "148")
            {
                text_1 += " 10";
                text_2 += " 10";
            }
            else if (variation == "149")
            {
                text_1 += " 1";
                text_2 += " 1";
            }
            else
            {
                text_1 += " 5";
                text_2 += " 5";
            }
            text_1 += " Kg";
            text_2 += " Kg";


            //Box titles
            for (int i = 0; i < Dependencies.Motor3.BoxTitles.Length; i++)
            {
                // The titles are written straight to AttachedText below instead of through a
                // translation key, so automatic updating is switched off on every title first.
                Dependencies.Motor3.BoxTitles[i]._text.AutoUpdate = false;
            }
            Dependencies.Motor3.BoxTitles[0]._text.AttachedText.text =
            text_1;
            Dependencies.Motor3.BoxTitles[1]._text.AttachedText.text =
            text_2;

            //Default variables
            int randomPicture;
            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];

            // pictures_menys10kg holds Category.Animals_Reals and pictures_10KgMes holds
            // Category.Animals_menys_10kg. The array names do not match their categories.
            Picture[] pictures_menys10kg = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Animals_Reals);

            Picture[] fantastic_pictures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Animals_Fantastic);
            Picture[] pictures_10KgMes = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Animals_menys_10kg);

            Picture[] animals_Verdures = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Aliments_Verdures);
            Picture[] animals_Fruites = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Aliments_Fruites);
            Picture[] animals_Elaborats = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Aliments_Elaborats);

            Picture[] animals_Lleugers = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Fruites_de_1kg);

            // The food pool always gets Aliments_Verdures, Aliments_Fruites and
            // Aliments_Elaborats, and Fruites_de_1kg is added only for "149". The animal pool
            // always gets Animals_Reals and Animals_Fantastic, and Animals_menys_10kg is added
            // only for "148".
            List <Picture> alimentsNormal = new List<Picture>();
            List <Picture> animalsNormal = new List<Picture>();

            //Add arrays to lists
            for (int i = 0; i < animals_Verdures.Length; i++)
                alimentsNormal.Add(animals_Verdures[i]);
            for (int i = 0; i < animals_Fruites.Length; i++)
                alimentsNormal.Add(animals_Fruites[i]);
            for (int i = 0; i < animals_Elaborats.Length; i++)
                alimentsNormal.Add(animals_Elaborats[i]);
            if (variation == "149")
            {
                for (int i = 0; i < animals_Lleugers.Length; i++)
                    alimentsNormal.Add(animals_Lleugers[i]);
            }


            for (int i = 0; i < pictures_menys10kg.Length; i++)
                animalsNormal.Add(pictures_menys10kg[i]);
            for (int i = 0; i < fantastic_pictures.Length; i++)
                animalsNormal.Add(fantastic_pictures[i]);

            if (variation == "148")
            {
                for (int i = 0; i < pictures_10KgMes.Length; i++)
                    animalsNormal.Add(pictures_10KgMes[i]);
            }

            // Each pass draws one index and, if the picture is accepted, adds it, sets its box and
            // removes it from the pool. A picture whose _text is neither "kg" nor "g" keeps the
            // default 0 from the new int[n].
            while (allPictures.Count < n)
            {
                if (variation == "148")
                {
                    randomPicture = UnityEngine.Random.Range(0, animalsNormal.Count);
                    // I1712 is rejected for variation 148 but stays in the pool, so later draws
                    // can land on it again.
                    if (animalsNormal[randomPicture]._imageName != "I1712")
                    {
                        allPictures.Add(animalsNormal[randomPicture]);
                        if (animalsNormal[randomPicture]._text == "kg")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 1;
                        }
                        else if (animalsNormal[randomPicture]._text == "g")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 0;
                        }
                        // RemoveAt runs only after _text has been read, because removing first
                        // would shift the index onto a different picture.
                        animalsNormal.RemoveAt(randomPicture);
                    }
                }
                else if (variation == "149")
                {
                    // Variation 149 accepts any drawn food picture with no filter.
                    randomPicture = UnityEngine.Random.Range(0, alimentsNormal.Count);
                    {
                        allPictures.Add(alimentsNormal[randomPicture]);
                        if (alimentsNormal[randomPicture]._text == "kg")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 1;
                        }
                        else if (alimentsNormal[randomPicture]._text == "g")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 0;
                        }
                        alimentsNormal.RemoveAt(randomPicture);
                    }
                }
                else if (variation == "150")
                {
                    // Variation 150 takes its picture from the animal pool, using the index from
                    // the second draw.
                    randomPicture = UnityEngine.Random.Range(0, alimentsNormal.Count);
                    randomPicture = UnityEngine.Random.Range(0, animalsNormal.Count);
                    allPictures.Add(animalsNormal[randomPicture]);
                        if (animalsNormal[randomPicture]._text == "kg")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 1;
                        }
                        else if (animalsNormal[randomPicture]._text == "g")
                        {
                            balls._boxesResult[allPictures.Count - 1] = 0;
                        }
                        animalsNormal.RemoveAt(randomPicture);
                    
                }
            }

            // Builds one ball per picture with a single synchronously loaded sprite. Unlike the
            // colored variants, no tint is set here.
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
    }
}
