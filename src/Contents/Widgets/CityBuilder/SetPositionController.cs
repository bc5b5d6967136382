/*
 * Copies each position the brick view reports through OnPositionIsSetted into the brick model. It
 * subscribes once, in the constructor.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    // Set the position of the model to the requested position
    internal class SetPositionController
    {
        private readonly IBrickModel MODEL;

        public SetPositionController(IBrickModel model, IBrickView brickView)
        {
            MODEL = model;
            brickView.OnPositionIsSetted += BrickView_OnPositionIsSetted;
        }

        private void BrickView_OnPositionIsSetted(Vector3 position)
        {
            MODEL.Position = position;
        }
    }
}
