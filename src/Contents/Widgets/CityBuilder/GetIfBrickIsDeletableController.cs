/*
 * Answers a view's deletability request by asking the model to send IsDeletable back; the view
 * event it subscribes to keeps the instance reachable.
 */
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    internal class GetIfBrickIsDeletableController
    {
        private readonly IBrickModel MODEL;

        public GetIfBrickIsDeletableController(IBrickModel model, IBrickView brickView)
        {       
            MODEL = model;      
            brickView.OnIsBrickDeletableInfoIsDemanded += SendDeletableInformation;
        }

        private void SendDeletableInformation()
        {
            MODEL.SendIfBrickIsDeletable();
        }
    }
}
