/*
 * Contract for an effect that is started and stopped, and that signals its completion through
 * OnEffectEnds.
 */
using UnityEngine.Events;

namespace Contents.Widgets.CityBuilder
{
    public interface IBrickEffect
    {
        event UnityAction OnEffectEnds;
        void StartEffect();
        void StopEffect();
    }
}
