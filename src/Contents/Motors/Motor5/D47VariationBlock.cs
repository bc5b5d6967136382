/*
 * Builds a five-box surface-sorting statement from area images. Each box draws a surface unit,
 * gets an image and an area for it from the measure image generator, and rerolls until its value
 * in square metres is new. The values are then converted to square metres, the boxes are sorted
 * with UnitComparer, and the comparison flag is set to false.
 */
using System;
using System.Collections.Generic;
using Contents.Motors.Commons;
using Contents.Motors.Motor5;
using UnityEngine;
using static Utils.ConversionController;

namespace Contents.Motors.Motor5
{
    public class D47VariationBlock : M5VariationBlock
    {
        private const string STATEMENT_TEXT = "S3403";

        protected override Motor5Controller.Statement GenerateVariation(string variationId)
        {
            Motor5Controller.Statement block = new Motor5Controller.Statement { _boxes = new Motor5Controller.SortingBox[5] };

            DataType[] data = new DataType[block._boxes.Length];

            List<float> numbers = new List<float>();

            Commons.MeasureImageGenerator.MeasureImageType[] picture = new Commons.MeasureImageGenerator.MeasureImageType[block._boxes.Length];


            for (int i = 0; i < block._boxes.Length; i++)
            {
                // Range(1, 5) gives 1 to 4, and 3 is turned into 2, so only enum values 1, 2 and 4
                // occur, with 2 chosen half the time.
                int surfaceNumber = UnityEngine.Random.Range(1, 5);
                if (surfaceNumber == 3)
                {
                    surfaceNumber = 2;
                }

                data[i].multiplier = 1;

                Utils.SurfaceUnits aux = (Utils.SurfaceUnits)surfaceNumber;

                picture[i] = Dependencies.MeasureImgGenerator.GetImageSurfaceUnit(aux);

                // Rerolls the same way until the square-metre value differs from all earlier
                // boxes, so sorting never meets a tie.
                while (numbers.Contains(ConvertSurfaceTo(picture[i]._surface * data[i].multiplier, aux, Utils.SurfaceUnits.m2)))
                {
                    surfaceNumber = UnityEngine.Random.Range(1, 5);

                    if (surfaceNumber == 3)
                    {
                        surfaceNumber = 2;
                    }

                    data[i].multiplier = 1;

                    aux = (Utils.SurfaceUnits)surfaceNumber;

                    picture[i] = Dependencies.MeasureImgGenerator.GetImageSurfaceUnit(aux);
                }

                numbers.Add(ConvertSurfaceTo(picture[i]._surface * data[i].multiplier, aux, Utils.SurfaceUnits.m2));


                // Kept in the drawn unit for now; the loop below converts it to square metres.
                data[i].value = picture[i]._surface * data[i].multiplier;
                data[i].SurfaceType = aux;


                // multiplier is 1 here, so each box gets a single copy of the image.
                data[i].images = new Sprite[data[i].multiplier];
                for (int j = 0; j < data[i].multiplier; j++)
                {
                    data[i].images[j] = picture[i]._image;
                }
            }

            for (int i = 0; i < data.Length; i++)
            {
                data[i].value = ConvertSurfaceTo(data[i].value, data[i].SurfaceType, Utils.SurfaceUnits.m2);
            }

            Array.Sort(data, new UnitComparer());

            for (int i = 0; i < data.Length; i++)
            {
                block._boxes[i]._images = data[i].images;
            }

            Dependencies.MotorController.SetStatementText(STATEMENT_TEXT);
            Dependencies.Resources.SetComparision(false);

            return block;
        }
    }
}
