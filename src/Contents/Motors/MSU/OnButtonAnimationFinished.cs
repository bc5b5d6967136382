/*
 * Game event with no data, marking that a button's animation has finished.
 */
using Core.EventManager;

namespace Contents.Motors.MSU
{
    public class OnButtonAnimationFinished : GameEvent { }
}
