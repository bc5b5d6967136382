/*
 * Lists the bricks whose visibility differs between a correct model and an answer. Color is
 * ignored, which suits shadow levels where only the outline matters.
 */
using System.Collections.Generic;
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    internal class Model3DShadowValidator : Model3DValidator
    {
        public Model3DShadowValidator()
        {
            ValidationMode = ValidationMode.Shadow;
        }

        public override List<Model3DWrongBrick> GetWgrongBricks(Model3D correctModel, Model3D wrongModel)
        {
            var wrongBricks = new List<Model3DWrongBrick>();

            for (int i = 0; i < correctModel.BrickModelParams.Count; i++)
            {
                // A brick is wrong only when exactly one of the two models has it Hidden. Any two
                // visible aspects count as a match.
                if (correctModel.BrickModelParams[i]._brickAspect == BrickAspects.Hidden &&
                                wrongModel.BrickModelParams[i]._brickAspect != BrickAspects.Hidden ||
                    (correctModel.BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                     wrongModel.BrickModelParams[i]._brickAspect == BrickAspects.Hidden))
                {
                    wrongBricks.Add(new Model3DWrongBrick
                    {
                        Id = i,
                        CorrectBrickParams = correctModel.BrickModelParams[i]
                    });
                }
            }

            return wrongBricks;
        }
    }
}
