using UnityEngine;

namespace Core.Contents
{
    /// <summary>
    /// Scene-wide holder of the clips played when an answer is checked. The last one to wake is
    /// the instance.
    /// </summary>
    public class AppletAudiosWrapper : MonoBehaviour
    {
        [SerializeField] private AudioClip[] _correctClips;
        [SerializeField] private AudioClip[] _errorClips;

        public static AppletAudiosWrapper Instance { get; private set; }

        public AudioClip[] CorrectClips => _correctClips;
        public AudioClip[] ErrorClips => _errorClips;

        private void Awake()
        {
            Instance = this;
        }
    }
}
