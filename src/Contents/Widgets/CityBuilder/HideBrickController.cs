/*
 * Links a brick view to its model: when the view raises OnBrickMustHide, the model's aspect is set
 * to Hidden. The subscription is made in the constructor and never removed here.
 */
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class HideBrickController
    {
        private readonly IBrickModel MODEL;

        public HideBrickController(IBrickModel model, IBrickView view)
        {
            MODEL = model;
            view.OnBrickMustHide += BrickView_OnBrickMustHide;
        }

        private void BrickView_OnBrickMustHide()
        {
            MODEL.SetAspect(BrickAspects.Hidden);
        }
    }
}
