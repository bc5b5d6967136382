/*
 * Hides the preview brick at construction. For each builder passed to SubscribeToViewEvent, it
 * shows the preview with that builder's current build method whenever the builder's action starts.
 */
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public class ShowBrickMokeController
    {
        private readonly MokeBrick CUBE_MOKE;

        public ShowBrickMokeController(MokeBrick cubeMoke)
        {
            CUBE_MOKE = cubeMoke;
            CUBE_MOKE.gameObject.SetActive(false);
        }

        public void SubscribeToViewEvent(Builder builder)
        {
            builder.OnActionHasStarted += ShowMokeView;
        }

        private void ShowMokeView(Builder builder)
        {
            CUBE_MOKE.Show(builder, builder.CurrentBuildMethod);
        }
    }
}
