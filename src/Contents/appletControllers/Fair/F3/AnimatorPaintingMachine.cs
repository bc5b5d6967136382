/*
 * Controls the painting machine's Animator through two bool parameters and plays a sound on each
 * cover change. Index 0 is vibration, and index 1 is the cover, true when closed and false when
 * open.
 */
using UnityEngine;

namespace Contents.AppletControllers.Fair.F3
{
    public class AnimatorPaintingMachine : F3AnimatorController
    {
        [SerializeField] private AudioSource _closeCoverFX;
        [SerializeField] private AudioSource _openCoverFX;


        public AudioSource CloseCoverFX => _closeCoverFX;
        public AudioSource OpenCoverFX => _openCoverFX;


        public void ActivateVibration()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, true);
        }
        public void DeactivateVibration()
        {
            ChangeParameter(Parameters[0].Name, Parameters[0].Type, false);
        }        

        public void CloseCover()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type, true);
            CloseCoverFX.Play();
        }

        public void OpenCover()
        {
            ChangeParameter(Parameters[1].Name, Parameters[1].Type, false);
            OpenCoverFX.Play();
        }


        /// <summary>
        /// Unity calls Start once before the first frame update, so vibration begins switched off.
        /// </summary>
        void Start()
        {
            DeactivateVibration();
        }
    }
}
