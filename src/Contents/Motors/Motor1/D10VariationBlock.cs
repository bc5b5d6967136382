/*
 * Builds one four-option statement for variations 145, 146 and 147, where a unit image is shown
 * and the options are unit abbreviations. The correct unit is drawn from the variation's own pair,
 * and it also picks the image. Three distractors come from the units outside that pair. A
 * draw-and-remove shuffle then places the four units on the buttons and records where the correct
 * one landed. Any other id returns an empty statement, and ResetStatement re-enables all buttons
 * before the base reset.
 */
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Contents.Motors.Motor1
{
    public class D10VariationBlock : VariationBlockM1
    {
        protected override Motor1Controller.Statement GenerateVariation(string variationId)
        {
            var item = new Motor1Controller.Statement();

            // D10 Reconocer y ordenar medidas de capacidad y masa
            if (variationId == "145" || variationId == "146" || variationId == "147")
            {
                MotorController.ButtonsTextLowerCase();
                MotorController.SetTextSize(90, 100);
                Resources.GridLayout.localScale = new Vector3(2, 2, 2);
                // Indices 0-1, 2-3 and 4-5 form the three unit pairs, one pair per variation id,
                // and the three branches below depend on this order.
                var measure = new string[] { "m", "cm", "l", "ml", "kg", "g" };
                var isCorrect = false;
                var correctOp = 0;
                var options = new List<string>();
                int amount = Random.Range(1, 5);
                var image = string.Empty;
                // Holds the current variation's pair; its units are kept out of the distractors,
                // so only one unit of the pair ever appears among the options.
                var ops = new List<string> { };

                Resources.GridLayoutGroup.transform.localScale = Vector3.one * 2;

                // Integer Random.Range excludes its upper bound, so Range(0,2) gives index 0 or 1;
                // this first entry is the correct answer and stays at options[0] until the
                // shuffle.
                if (variationId == "145") {ops.Add(measure[0]); ops.Add(measure[1]); MotorController.SetStatementText("S866"); options.Add(measure[Random.Range(0,2)]);}
                if (variationId == "146") {ops.Add(measure[2]); ops.Add(measure[3]); MotorController.SetStatementText("S867"); options.Add(measure[Random.Range(2,4)]);}
                if (variationId == "147") {ops.Add(measure[4]); ops.Add(measure[5]); MotorController.SetStatementText("S868"); options.Add(measure[Random.Range(4,6)]);}

                var i = 0;

                // Four units lie outside the pair and three are needed, so the rejection loop
                // always ends; for 146 it draws until three of m, cm, kg and g are added.
                while (options.Count < 4)
                {
                    image = measure[Random.Range(0,6)];
                    if (!options.Contains(image) && !ops.Contains(image)) {options.Add(image);}
                    i++;
                }

                // options[0] is still the correct unit here, so the image must be chosen before
                // the shuffle removes entries.
                switch (options[0])
                {
                    case "m":   item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.M)._imageName)}; break;
                    case "cm":  item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.Cm)._imageName)}; break;
                    case "l":   item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.L)._imageName)}; break;
                    case "ml":  item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.Ml)._imageName)}; break;
                    case "kg":  item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.Kg)._imageName)}; break;
                    case "g":   item._images = new Sprite []{ImageGenerator.LoadAssetSync(ImageGenerator.GetImageByCategory(ImageAttributes.Category.G)._imageName)}; break;
                }

                // The correct unit stays at index 0 until that index is drawn, so the first draw
                // of 0 records its button. If it survives three draws, only one entry remains,
                // Range(0,1) returns 0, and it lands on button 4, so correctOp always ends between
                // 1 and 4.
                var option = Random.Range(0, options.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 1;
                    isCorrect = true;
                }
                item._OP1Text = options[option];
                options.RemoveAt(option);

                option = Random.Range(0, options.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 2;
                    isCorrect = true;
                }
                item._OP2Text = options[option];
                options.RemoveAt(option);

                option = Random.Range(0, options.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 3;
                    isCorrect = true;
                }
                item._OP3Text = options[option];
                options.RemoveAt(option);

                option = Random.Range(0, options.Count);

                if (!isCorrect && option == 0)
                {
                    correctOp = 4;
                    isCorrect = true;
                }
                item._OP4Text = options[option];
                options.RemoveAt(option);

                // Besides the correct flag, two other buttons get the EsDescarta flag: buttons 2
                // and 4 when button 3 is correct, otherwise two of buttons 1 to 3.
                switch (correctOp)
                {
                    case 1: item._OP1Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 2: item._OP2Correcta = true; item._OP1EsDescarta = true; item._OP3EsDescarta = true; break;
                    case 3: item._OP3Correcta = true; item._OP2EsDescarta = true; item._OP4EsDescarta = true; break;
                    case 4: item._OP4Correcta = true; item._OP2EsDescarta = true; item._OP3EsDescarta = true; break;
                }
            }

            return item;
        }

        /// <summary>
        /// Buttons are turned back on before the base class resets the statement.
        /// </summary>
        public override void ResetStatement()
        {
            MotorController.AllButtonsActivated();
            base.ResetStatement();
        }
    }
}
