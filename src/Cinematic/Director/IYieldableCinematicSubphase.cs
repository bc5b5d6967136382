namespace Cinematic.Director
{
    /// <summary>
    /// A subphase that the phase runs as a coroutine and waits on, and that is reset when the
    /// cinematic pauses or stops.
    /// </summary>
    public interface IYieldableCinematicSubphase : IYieldPlayable, IRebootable
    {

    }
}
