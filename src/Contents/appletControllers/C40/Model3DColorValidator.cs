/*
 * Lists the bricks that differ between a correct model and an answer when color counts. A brick is
 * wrong if it is hidden in one model but visible in the other, or visible in both but with a
 * different color.
 */
using System.Collections.Generic;
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    internal class Model3DColorValidator : Model3DValidator
    {
        public Model3DColorValidator()
        {
            ValidationMode = ValidationMode.Color;
        }

        public override List<Model3DWrongBrick> GetWgrongBricks(Model3D correctModel, Model3D wrongModel)
        {
                var wrongBricks = new List<Model3DWrongBrick>();

                // Loops over the correct model's bricks by index, so the answer must have at least
                // as many bricks. Bricks are compared position by position.
                for (int i = 0; i < correctModel.BrickModelParams.Count; i++)
                {
                    // This is a visibility mismatch: one side is Hidden and the other is not. Its
                    // aspect differences other than Hidden are ignored.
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
                    // This check only runs when both bricks are visible, so it never adds a brick
                    // already added by the visibility check. Each index appears at most once.
                    if (wrongModel.BrickModelParams[i]._brickAspect != BrickAspects.Hidden && 
                        correctModel.BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        correctModel.BrickModelParams[i]._brickColor != wrongModel.BrickModelParams[i]._brickColor)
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
