/*
 * Builds an exercise of coin or pal images grouped by two or five and asks for the total. The
 * variation ID picks the range, the group size and the category, and the number generator receives
 * that range as "min-max". The answer is the chosen total, with one image shown per group.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Core.TranslationModule.Components;

namespace Contents.Motors.Motor2
{
	public class A54VariationBlock : M2VariationBlock
	{
		protected override Motor2Controller.Statement GenerateVariation(string variationId)
		{
			Motor2Controller.Statement statement = new Motor2Controller.Statement();

			int maxImage = 0;
			int minImage = 1;
			int maxValue = 10;
			List<int> maxList = new List<int>();

			MotorController.IsTextBox = false;
			MotorController.WhiteBackground.SetActive(false);

			if (variationId == "20")
			{
				minImage = 4;
				maxValue = 14;
			}
			else if (variationId == "21")
			{
				minImage = 5;
				maxValue = 20;
			}
			else if (variationId == "22")
			{
				minImage = 20;
				maxValue = 50;
			}
			else if (variationId == "23")
			{
				minImage = 50;
				maxValue = 100;
			}

			Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.NumberRange;
			Dependencies.NumberGenerator._parameters = string.Format("{0}-{1}", minImage, maxValue);

			ImageAttributes.Category cat = ImageAttributes.Category.Euros;
			// "20" always counts by 2, "21" always by 5, and any other ID picks at random.
			bool reducedResult = variationId == "20" ? false : (variationId == "21") ? true :  Random.value > 0.5 ? true : false;

			int divisor = reducedResult ? 5 : 2;

			// Candidate totals step by divisor from minImage; for "20" these are 4, 6, …, 16.
			for (int i = minImage; i <= maxValue + divisor; i += divisor)
			{
				maxList.Add(i);
			}

			maxImage = 5;
			while (maxImage == 5)
			{
				// The int Range excludes its upper bound, so the last candidate is never drawn; a
				// draw of 5 is repeated.
				maxImage = maxList[Random.Range(0, maxList.Count - 1)];
			}

			statement.Images = new Sprite[maxImage/divisor];

			if (reducedResult && Random.Range(0,2) == 1 && variationId != "21")
			{
				cat = ImageAttributes.Category.Pals;
			}

			for (int i = 0; i < maxImage/divisor; i++)
			{
				// Takes the first image for the divisor and category, once per group.
				statement.Images[i] = Dependencies.ImageGenerator.GetImagesByCategoryAndInteger(divisor, cat, -1)[0];
			}

			statement.SetResults(new SingleIntResult(maxImage));

			if (statement.Images != null)
			{
				MotorController.ImageContainerPrefab.GetComponent<Image>().enabled = true;
			}

			MotorController.CenterImg.color = MotorController.TransparentColor;
			MotorController.SetStatementText("C131", new string[] {
				TextTranslator.ValueToId(divisor),
				TextTranslator.ValueToId(divisor)
			});

			return statement;
		}
	}
}
