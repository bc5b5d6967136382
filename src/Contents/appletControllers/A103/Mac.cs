/*
 * Adds nothing to ScreenDivision: resetting and help run only the base behaviour.
 */
using Definitions;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.A103
{
    public class Mac : ScreenDivision
    {
        public override void ResetScreen()
        {
            base.ResetScreen();
        }

        public override void Help()
        {
            base.Help();
        }
    }
}
