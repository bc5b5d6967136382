/*
 * Builds a Motor3 round without pictures, using the two Bars transforms inside each ball slot
 * instead. Each ball is randomly made straight (box 0) or bent (box 1). For a bent ball, Bars[1]
 * is rotated by a fixed 90 degrees in variation "215" or by a random angle otherwise. The whole
 * pair is then turned to a random angle. Variation "216" gets one pair of box titles, and every
 * other variation gets the second pair.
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
    public class Var215 : VariationBlockM3
    {
        protected override Motor3_controller.Statement GenerateVariation(string variation)
        {

            int n = Dependencies.Motor3.NumberBalls.Length;
            Motor3_controller.Statement balls = new Motor3_controller.Statement();

            balls._balls = new List<Motor3_controller.BallAttributes>();
            balls._boxesResult = new int[n];

            Dependencies.Motor3.SetStatementText("S858");
            List<Picture> pictures = new List<Picture>();
            if (variation == "216")
            {
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1372");
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1373");

            }
            else
            {
                Dependencies.Motor3.BoxTitles[0]._text.SetImmediate("S1374");
                Dependencies.Motor3.BoxTitles[1]._text.SetImmediate("S1375");


            }
            // Before any bending, all three transforms are set to the same absolute 90-degree z
            // pose. The relative Rotate below then always starts from a known angle, whatever an
            // earlier round left.
            Vector3 rotation = new Vector3(0, 0, 90);
            for (int i = 0; i < n; i++)
            {
                Dependencies.Motor3.NumberBalls[i].Bars[0].parent.gameObject.SetActive(true);
                // Random.Range(0, 2) returns 0 or 1, so each ball has an even chance of being
                // straight.
                bool recta = UnityEngine.Random.Range(0, 2) == 0;
         
                    Dependencies.Motor3.NumberBalls[i].Bars[0].parent.eulerAngles = rotation;
                Dependencies.Motor3.NumberBalls[i].Bars[1].eulerAngles = rotation;
                Dependencies.Motor3.NumberBalls[i].Bars[0].eulerAngles = rotation;

                // No sprite is set; the ball shows only its bars.
                Motor3_controller.BallAttributes ball = new Motor3_controller.BallAttributes
                {
                    _sprites = null,
                    _text = ""
                };
                balls._balls.Add(ball);
                // A straight ball goes to box 0 and a bent ball to box 1, filled in slot order i.
                balls._boxesResult[i] = (recta) ? 0 : 1;
                if (!recta)
                {
                    // The int Random.Range(45, 150) gives 45 to 149 degrees, added on top of the
                    // 90-degree pose set above.
                    Dependencies.Motor3.NumberBalls[i].Bars[1].Rotate(new Vector3(0, 0, (variation == "215") ? 90 : UnityEngine.Random.Range(45, 150)));
                }

                // Runs after the bend, so the parent carries both bars to one random angle from 0
                // to 179 while keeping the angle between them.
                Dependencies.Motor3.NumberBalls[i].Bars[0].parent.eulerAngles = new Vector3(0, 0, UnityEngine.Random.Range(0, 180));
            }


            return balls;

        }
    }
}
