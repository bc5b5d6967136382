/*
 * Play variant that returns an IEnumerator, so a caller can run it as a Unity coroutine.
 */
using System.Collections;

namespace Cinematic.Director
{
    public interface IYieldPlayable
    {
        IEnumerator Play();
    }
}
