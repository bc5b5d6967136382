// Stands in for UnityEngine.Light and UnityEngine.Animation (Unity's lights and legacy animation): nothing is lit or animated; Animation keeps its clip and whether it was played.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        public bool isPlaying { get; private set; }

        public bool Play()
        {
            isPlaying = clip != null;
            return isPlaying;
        }
    }
}
