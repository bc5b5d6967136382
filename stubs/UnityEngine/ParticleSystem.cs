// Stands in for UnityEngine.ParticleSystem (Unity's particle effects): nothing is drawn, the playing state is kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }

        public class ColorOverLifetimeModule
        {
            public bool enabled { get; set; }
            public Gradient color { get; set; }
        }

        private ColorOverLifetimeModule _colorOverLifetime;
        public ColorOverLifetimeModule colorOverLifetime => _colorOverLifetime ??= new ColorOverLifetimeModule();
        public void Clear() { }
    }
}
