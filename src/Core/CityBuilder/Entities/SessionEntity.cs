/*
 * Serializable snapshot of one session: its activities and buffered groups of activities, name
 * fields and school year, content progress counts and the prize multiplier state.
 */
using Core.Game.Entities.SessionsModule;

namespace Core.CityBuilder.Entities
{
    [System.Serializable]
    public class SessionEntity
    {
        public int session;
        public Activity[] activities;

        public BufferingSession[] bufferingSessions;

        public string name;
        public string surname;
        public int schoolYear;

        public int accomplishedContents;
        public int totalContents;

        public bool hasReachedMaxMultiplier;
        public int currentMultiplier;
    }
    
    /// <summary>
    /// Holds one group of activities inside a session's buffer.
    /// </summary>
    [System.Serializable]
    public class BufferingSession
    {
        public Activity[] activities;
    }
}
