/*
 * Builds a two-box sorting round in which each ball shows a picture from one category, and the
 * picture's integer attribute decides its box. Distinct pictures are drawn at random, each one's
 * box is stored in _boxesResult at the same index as its ball, and the sprites are then loaded and
 * set on the balls in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class Var218: VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            int total = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement stt = new()
            {
                _balls = new List<Motor3_controller.BallAttributes>(),
                _boxesResult = new int[total]
            };

            Dependencies.Motor3.SetStatementText("S858");

            List<ImageAttributes.Picture> assets = new();
            List<ImageAttributes.Picture> finalAssets = new();

            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1376");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1377");

            var allAssets = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Circulo_Circum);

            for (int i = 0; i < allAssets.Length; i++)
                assets.Add(allAssets[i]);

            // Pictures flagged by _boolean are never picked but stay in the pool, while a picked
            // one is removed, so no picture appears twice.
            while (finalAssets.Count < total)
            {
                int index = UnityEngine.Random.Range(0, assets.Count);

                if (!assets[index]._boolean)
                {
                    finalAssets.Add(assets[index]);

                    // An integer of 1 or more sends the ball to box 1, and anything lower sends it
                    // to box 0.
                    if (assets[index]._integer >= 1)
                    {
                        stt._boxesResult[finalAssets.Count - 1] = 1;
                    }
                    else if (assets[index]._integer < 1)
                    {
                        stt._boxesResult[finalAssets.Count - 1] = 0;
                    }

                    assets.RemoveAt(index);
                }
            }

            for (int i = 0; i < finalAssets.Count; i++)
            {
                Motor3_controller.BallAttributes returnBall = new();

                returnBall._sprites = new Sprite[1];

                returnBall._sprites[0] = Dependencies.ImageGenerator.LoadAssetSync(finalAssets[i]._imageName);
                returnBall._text = "";
                stt._balls.Add(returnBall);
                // Ball i of the list is shown on the scene's ball i, whose inner image keeps the
                // sprite's proportions.
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }

            return stt;
        }
    }
}
