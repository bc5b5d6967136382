/*
 * Registers a click handler that sets a flag on the first click; later clicks return early.
 */
using static Definitions.General;

namespace Core.UI.Components
{
    public class UIExitComponent : UIComponent
    {
        bool _isTransitioning;

        void Start()
        {
            OnPointerClickEvent += () =>
            {
                if (_isTransitioning)
                    return;

                _isTransitioning = true;
            };
        }
    }
}
