/*
 * Contract for objects started by a void Play call, unlike the coroutine form in IYieldPlayable.
 */
namespace Cinematic.Director
{
    public interface IPlayable
    {
        void Play();
    }
}
