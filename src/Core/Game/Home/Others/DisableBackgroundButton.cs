/*
 * Declares an empty MonoBehaviour with no fields or methods of its own.
 */
using UnityEngine;

namespace Core.Game.Home.Others
{
    public class DisableBackgroundButton : MonoBehaviour {}
}
