/*
 * Answers a view's aspect request by asking the model to send its current aspect; the instance
 * stays reachable through the view event it subscribes to.
 */
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    internal class GetBrickAspectController
    {
        private readonly IBrickModel MODEL;

        public GetBrickAspectController(IBrickModel model, IBrickView brickView)
        {
            MODEL = model;
            brickView.OnAspectIsDemanded += SendAspect;
        }

        private void SendAspect()
        {
            MODEL.SendAspect();
        }
    }
}
