/*
 * Shows or hides a click indicator object, and each time it is shown plays a configured sound
 * effect through the shared sound manager.
 */
using UnityEngine;

namespace Commons.HandClick
{
    public class HandClick : MonoBehaviour
    {

        [SerializeField]
        private GameObject _click;

        [SerializeField]
        private AudioClip _clakSound;
        
        
        public void DeactivateClick()
        {
            _click.SetActive(false);
        }


        public void ActivateClick()
        {
            _click.SetActive(true);
            SoundManager.Instance.PlaySoundEffect(_clakSound, 1f, true);
        }

    }
}
