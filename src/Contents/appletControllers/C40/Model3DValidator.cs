/*
 * Base class for the brick-model validators. Subclasses set ValidationMode and list the wrong
 * bricks. ValidateModels compares the answer with the first correct model, skipping bricks whose
 * visibility differs among the accepted models.
 */
using System.Collections.Generic;
using Contents.Widgets.CityBuilder;

namespace Contents.AppletControllers.C40
{
    public abstract class Model3DValidator : IModel3DValidator
    {
        public ValidationMode ValidationMode { get; protected set; }
        
        /// <summary>
        /// This is true only in Color mode, and it is passed to Model3D.Equals as the color flag.
        /// </summary>
        public bool CheckColor => ValidationMode == ValidationMode.Color;
         
        /// <summary>
        /// Only correctModels[0] is compared directly. The other models count only by marking
        /// disputed bricks to skip, so the list must contain at least one model.
        /// </summary>
        public bool ValidateModels(List<Model3D> correctModels, Model3D copyModel)
        {
            List<int> brickIdsToNotCorrect = GetBrickIdsToNotCorrect(correctModels);

            if (correctModels[0].Equals(copyModel, CheckColor, false, brickIdsToNotCorrect))
            {
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Returns the indexes of bricks that are Hidden in one accepted model but visible in
        /// another. For example, if brick 3 is Hidden in model 0 and visible in model 2, index 3 is
        /// returned. With a single model the list is empty.
        /// </summary>
        private List<int> GetBrickIdsToNotCorrect(List<Model3D> correctModels)
        {
            List<int> brickIdsToNotCorrect = new List<int>();
                            
            if (correctModels.Count == 1)
                return brickIdsToNotCorrect;
            
            for (int i = 0; i < correctModels[0].BrickModelParams.Count; i++)
            {
                bool hasDiferentAspect = false;
                BrickAspects brickAspect = correctModels[0].BrickModelParams[i]._brickAspect;
                for(int j = 1; j < correctModels.Count; j++)
                {
                    if (brickAspect != correctModels[j].BrickModelParams[i]._brickAspect)
                    {
                        // Two different visible aspects do not count. Only a Hidden versus visible
                        // difference makes a brick optional.
                        if(brickAspect == BrickAspects.Hidden || correctModels[j].BrickModelParams[i]._brickAspect == BrickAspects.Hidden)
                        {
                            hasDiferentAspect = true;
                            break;
                        }
                    }
                }

                if (hasDiferentAspect)
                {
                    brickIdsToNotCorrect.Add(i);
                }
            }

            return brickIdsToNotCorrect;
        }

        public abstract List<Model3DWrongBrick> GetWgrongBricks(Model3D correctModel, Model3D wrongModel);
    }
}
