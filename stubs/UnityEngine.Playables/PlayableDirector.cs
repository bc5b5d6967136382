// Stand-in for Unity's Timeline player (UnityEngine.Playables.PlayableDirector): keeps its time; nothing is played.
namespace UnityEngine.Playables
{
    public class PlayableDirector : Behaviour
    {
        public double time { get; set; }
    }
}
