/*
 * Builds a two-box sorting round from pictures of one category and tints each ball's picture with
 * a fixed color. Distinct pictures without the _boolean flag are drawn at random, each one's
 * integer attribute decides the box stored at the matching index of _boxesResult, and the sprites
 * are then loaded synchronously in that order.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class Var224 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {
            int total = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement stt = new()
            {
                _balls = new List<Motor3_controller.BallAttributes>(),
                _boxesResult = new int[total]
            };

            // One tint per ball position, used by index, so the scene can hold at most six balls
            // for this round.
            Color32[] colors = new Color32[]
            {
                    new Color32(44, 80, 255, 255),
                    new Color32(255, 150, 97, 255),
                    new Color32(63, 239, 67, 255),
                    new Color32(255, 51, 51, 255),
                    new Color32(75, 230, 234, 255),
                    new Color32(255, 114, 216, 255)
            };

            List<ImageAttributes.Picture> assets = new();
            List<ImageAttributes.Picture> finalAssets = new();

            Dependencies.Motor3.SetStatementText("S858");
            Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1378");
            Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1379");

            var allAssets = Dependencies.ImageGenerator.GetAllPicturesFromCategory(ImageAttributes.Category.Regular_NonRegular);

            foreach (var asset in allAssets)
                assets.Add(asset);

            // A picked picture is removed from the pool so none repeats, while flagged ones are
            // skipped and may be drawn again.
            while (finalAssets.Count < total)
            {
                int index = UnityEngine.Random.Range(0, assets.Count);

                if (!assets [index]._boolean)
                {
                    finalAssets.Add(assets[index]);

                    // An integer of 1 or above maps to box 1 and one below 1 to box 0; for example
                    // 0 gives box 0.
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

                returnBall._sprites = new UnityEngine.Sprite[1];
                returnBall._sprites[0] = Dependencies.ImageGenerator.LoadAssetSync(finalAssets[i]._imageName);
                returnBall._text = "";

                stt._balls.Add(returnBall);

                // Ball i always gets color i, so the same position shows the same tint every
                // round.
                Dependencies.Motor3.NumberBalls[i].ImageInside.color = colors[i];
                Dependencies.Motor3.NumberBalls[i].ImageInside.preserveAspect = true;
            }

            return stt;
        }
    }
}
