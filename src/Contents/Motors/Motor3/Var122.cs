/*
 * Builds one Motor3 round in which each ball holds a number of copies of a single fruit image, and
 * the answer for each ball depends on whether that count is even or odd. It sets the two box
 * titles and the statement text, then draws a different count from 1 to 9 for each ball. It fills
 * the ball's grid with that many image objects and hides the ball's own image and text so that
 * only the fruit shows.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor3
{
    public class Var122 : VariationBlockM3
    {      

        protected override Motor3_controller.Statement GenerateVariation(string variationId)
        {
            var statement = new Motor3_controller.Statement();
            int totalBalls = Dependencies.Motor3.NumberBalls.Length;
            statement._balls = new List<Motor3_controller.BallAttributes>();
            statement._boxesResult = new int[totalBalls];


            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1353");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1354");

            Dependencies.Motor3.SetStatementText("S820");

            var totalApples = new List<int>(new[] { 1, 2, 3, 4, 5, 6, 7, 8, 9 });
                        
            // Picked once, so every ball shows the same fruit sprite.
            var image = Dependencies.ImageGenerator.GetImageByCategory(ImageAttributes.Category.Aliments_Fruites);
            

            for (int i=0; i<totalBalls; i++)
            {
                // The integer Random.Range excludes its upper bound, so this picks an index among
                // the counts still unused.
                var nApples = Random.Range(0, totalApples.Count);
                for (int j=0;j<totalApples[nApples];j++)
                {
                    GameObject objApple = new GameObject();
                    objApple.transform.SetParent(Dependencies.Motor3.NumberBalls[i].Grid.transform);
                    objApple.AddComponent<Image>();
                    objApple.GetComponent<Image>().sprite = Dependencies.ImageGenerator.LoadAssetSync(image._imageName);
                    objApple.GetComponent<Image>().preserveAspect = true;
                    objApple.GetComponent<RectTransform>().sizeDelta = new Vector2(32f, 32f);
                    // SetParent keeps the world transform by default, so the local position and
                    // scale are reset to sit cleanly in the grid.
                    objApple.GetComponent<RectTransform>().localPosition = Vector3.zero;
                    objApple.GetComponent<RectTransform>().localScale = Vector3.one;                
                }

                // Even counts map to box 0 and odd counts to box 1; for example, 4 apples give 0
                // and 7 give 1.
                statement._boxesResult[i] = (totalApples[nApples] % 2 == 0) ? 0 : 1;
                Dependencies.Motor3.NumberBalls[i].ImageInside.gameObject.SetActive(false);
                Dependencies.Motor3.NumberBalls[i].TMPro.gameObject.SetActive(false);
                // Removing the used count keeps every ball's count distinct.
                totalApples.RemoveAt(nApples);
            }

            return statement;
        }
    }
}
