/*
 * Pairs the SoundTranslator on the same object with that translator's target TextTranslator, so
 * setting a text id here also drives its sound. The clips play each time the SoundTranslator
 * reports them updated, as long as AutoPlay is on at that moment.
 */
using UnityEngine;
using Utils;

namespace Core.TranslationModule.Components
{
    [RequireComponent(typeof(SoundTranslator))]
    public class SoundTextTranslator : MonoBehaviour
    {
        #region Properties
        public bool AutoPlay { get; set; } = true;

        //Clips duration cache
        public float ClipsDuration { get { return SoundTranslator.ClipsDuration; } }
        public TextTranslator TextTranslator { get; private set; }

        public SoundTranslator SoundTranslator { get; private set; }
        #endregion

        #region API methods
        public void SetImmediate(string id, string[] parameters = null) 
        {
            TextTranslator.SetImmediate(id, parameters);
        }

        public void Play() 
        {
            SoundTranslator.Play();
        }
        #endregion

        #region Editor
        public void SetComponents() { }
        #endregion

        #region Unity callbacks
        private void Awake()
        {
            SoundTranslator = GetComponent<SoundTranslator>();
            // The TextTranslator is not looked up on this object but taken from the
            // SoundTranslator, so this component writes to whatever text the SoundTranslator
            // targets.
            TextTranslator = SoundTranslator.TargetTextTranslator;

            SoundTranslator.OnClipsAreUpdated += () => 
            {
                if (AutoPlay) 
                {
                    Play();
                }
            };
        }
        #endregion
    }
}
