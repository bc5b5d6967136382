namespace Core.Curriculum
{
    /// <summary>
    /// The activity opened from the curriculum: its scene, pack and variation, kept while it is
    /// played. Closing the activity ends the session.
    /// </summary>
    public static class CurriculumSession
    {
        public static bool IsCurriculumSessionActive { get; private set; }
        public static string SceneName { get; private set; }
        public static int Pack { get; private set; }
        public static string Variation { get; private set; }

        public static void StartActivity(string sceneName, int pack, string variation = null)
        {
            SceneName = sceneName;
            Pack = pack;
            Variation = variation;
            IsCurriculumSessionActive = true;
        }

        public static void CloseActivity()
        {
            IsCurriculumSessionActive = false;
            SceneName = null;
            Pack = 0;
            Variation = null;
        }
    }
}
