/*
 * Help contract with two help steps and a call that shows the correction.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public interface IMCDHelpController
    {
        void FirstStepHelp();
        void SecondStepHelp();
        void ShowCorrection();
    }
}
