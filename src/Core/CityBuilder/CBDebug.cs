using UnityEngine;

namespace Core.CityBuilder
{
    /// <summary>
    /// Debug helper of the city scene: sessions added to the player's session number in debug
    /// builds.
    /// </summary>
    public class CBDebug : MonoBehaviour
    {
        public int _addedSessions;
    }
}
