/*
 * Builds a three-option question in which each option is a translated phrase followed by a tens
 * number drawn from 20, 30 and 40. The three numbers are kept distinct, and one is picked as
 * correct. The image row always shows a fruit count two away from the correct option's number.
 * ResetStatement recenters the three buttons before the base reset.
 */
using System.Collections.Generic;
using Core.TranslationModule.Components;
using UnityEngine;

namespace Contents.Motors.Motor1
{
    public class A49VariationBlock : VariationBlockM1
    {
    
    
        protected override Motor1Controller.Statement GenerateVariation(string variation)
        {
            Motor1Controller.Statement statement = new Motor1Controller.Statement();

            Dependencies.NumberGenerator._parameterType = NumberGenerator.ParameterType.DozensRange;
            Dependencies.NumberGenerator._parameters = "20-30-40";
            Dependencies.MotorController.SetTextSize(40,100);
            Dependencies.Resources.GridLayoutGroup.cellSize = Vector2.one * 80f;

            int cantidadPreguntas = 3;

            List<int> numerosGenerados = new List<int>();

            // Re-rolls until each number is new; with three options the parameters must offer at
            // least three distinct values.
            for (int i = 0; i < cantidadPreguntas; i++)
            {
                int generado = (int)Dependencies.NumberGenerator.Generate();
                while (numerosGenerados.Contains(generado))
                {
                    generado = (int)Dependencies.NumberGenerator.Generate();
                }

                numerosGenerados.Add(generado);
            }

            // The same translated prefix is joined with each number, e.g. prefix + " 30".
            string enuncitado = TextTranslator.GetCurrentLanguageValue("S1445", 0, out bool translationFound, false);

            statement._OP1Text = string.Format(enuncitado +" {0}", numerosGenerados[0].ToString());
            statement._OP2Text = string.Format(enuncitado + " {0}", numerosGenerados[1].ToString());
            statement._OP3Text = string.Format(enuncitado + " {0}", numerosGenerados[2].ToString());

            // Range(1, 4) yields 1 to 3, matching OP1 to OP3; each case also flags one other
            // option as a discard.
            int selected = UnityEngine.Random.Range(1, 4);

            switch (selected)
            {
                case 1:
                    statement._OP1Correcta = true;
                    statement._OP3EsDescarta = true;
                    break;
                case 2:
                    statement._OP2Correcta = true;
                    statement._OP1EsDescarta = true;
                    break;
                case 3:
                    statement._OP3Correcta = true;
                    statement._OP2EsDescarta = true;
                    break;
            }

            int resultado = numerosGenerados[selected - 1];
            
            Dependencies.MotorController.SetStatementText("S888");
            
            Sprite[] spriteObtenets = Dependencies.ImageGenerator.GetImagesByCategory(ImageAttributes.Category.Aliments_Fruites, 1);

            // The offset is -2 or +2, never 0; e.g. resultado 30 with random 0 gives 28 sprites,
            // and with random 1 gives 32.
            int random = UnityEngine.Random.Range(0, 2);
            random = random == 0 ? -2 : 2;

            statement._images = new Sprite[resultado + random];

            for (int i = 0; i < resultado + random; i++)
            {
                statement._images[i] = spriteObtenets[0];
            }

            return statement;
        }

        public override void ResetStatement()
        {
            Dependencies.MotorController.RecenterButtons3();
            base.ResetStatement();
        }
    }
}
