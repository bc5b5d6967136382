/*
 * Stores a snapshot of a grid as a ScriptableObject: the model type plus, for each brick in brick
 * order, its aspect, colour and position. Init takes the snapshot. Equals compares two snapshots
 * index by index, with options to ignore colour, exact aspect or chosen indexes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    public class Model3D : ScriptableObject
    {
        [SerializeField] private ModelType _type;
        [SerializeField] private List<BrickModelParams> _brickModelParams;

        public ModelType Type => _type;
        public List<BrickModelParams> BrickModelParams => _brickModelParams;

        public void Init(ModelType type, List<IBrickModel> bricks, bool isRndColors)
        {
            _type = type;
            _brickModelParams = new List<BrickModelParams>();

            for (int i = 0; i < bricks.Count; i++)
            {
                // With isRndColors, every colour is saved as Any, and LoadSetUp later replaces it
                // with a random colour per brick.
                _brickModelParams.Add(new BrickModelParams
                {
                    _brickAspect = bricks[i].CurrentAspect,
                    _brickColor = isRndColors ? BrickColoursOptions.Any : bricks[i].CurrentColor,
                    _position = bricks[i].Position
                });
            }
        }

        /// <summary>
        /// Positions are not compared. modelToCompare must have at least as many entries as this
        /// model, and any extra entries in it are ignored. Visibility must match at every checked
        /// index, while colour and aspect are compared only when both bricks are visible.
        /// </summary>
        public bool Equals(Model3D modelToCompare, bool checkColor = true, bool checkExactAspect = true, List<int> idsToAvoidChecking = null)
        {
            if (Type != modelToCompare.Type)
            {
                return false;
            }

            for (int i = 0; i < BrickModelParams.Count; i++)
            {
                if (idsToAvoidChecking == null || !idsToAvoidChecking.Contains(i))
                {
                    if (BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        modelToCompare.BrickModelParams[i]._brickAspect == BrickAspects.Hidden)
                    {
                        return false;
                    }
                    else if (BrickModelParams[i]._brickAspect == BrickAspects.Hidden &&
                             modelToCompare.BrickModelParams[i]._brickAspect != BrickAspects.Hidden)
                    {
                        return false;
                    }

                    // Any on either side matches every colour. A colour against Any passes, while
                    // two different concrete colours fail.
                    if (checkColor &&
                        BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        modelToCompare.BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        BrickModelParams[i]._brickColor != modelToCompare.BrickModelParams[i]._brickColor &&
                        BrickModelParams[i]._brickColor != BrickColoursOptions.Any &&
                        modelToCompare.BrickModelParams[i]._brickColor != BrickColoursOptions.Any)
                    {
                        return false;
                    }

                    // With checkExactAspect false, Solid against Wireframe passes as long as
                    // neither is Hidden.
                    if (checkExactAspect &&
                        BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        modelToCompare.BrickModelParams[i]._brickAspect != BrickAspects.Hidden &&
                        BrickModelParams[i]._brickAspect != modelToCompare.BrickModelParams[i]._brickAspect)
                    {
                        return false;
                    }
                }
            }

            return true;
        }
    }
}
