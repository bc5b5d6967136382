// Stands in for UnityEngine.Light, UnityEngine.Animation and AnimationEvent (Unity's lights and legacy animation): nothing is lit or drawn; playing an animation sends its clip's events to the object at their times on the simulated clock.
namespace UnityEngine
{
    public class Light : Behaviour
    {
    }

    public class AnimationEvent
    {
        public string functionName { get; set; }
        public float time { get; set; }
    }

    public class Animation : Behaviour
    {
        private float _endTime = -1f;

        public AnimationClip clip { get; set; }
        public bool isPlaying => clip != null && Time.time < _endTime;

        public bool Play()
        {
            if (clip == null)
            {
                return false;
            }

            _endTime = Time.time + clip.length;
            foreach (var animationEvent in clip.events)
            {
                var functionName = animationEvent.functionName;
                Runtime.Schedule(Time.time + animationEvent.time, () => SendMessage(functionName));
            }

            return true;
        }
    }
}
