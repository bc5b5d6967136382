/*
 * Card variation state. It builds its help controller from MCDCardHelpFactory and raises the level
 * of help with each step: the last step shows the correction, step 1 gets first-step help, and any
 * other step gets second-step help.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDCardState : MCDState
    {
        public MCDCardState(MCDController controller, MCDCard cardPrefab, MCDSet[] sets, Transform answerParent) : base(controller,cardPrefab,sets, answerParent)
        {
        }

        public override void HelpAction(int currentStep, bool isLastStep)
        {
            // The last-step check comes first, so if step 1 is also the last step, the correction
            // wins over first-step help.
            if (isLastStep)
            {
                _helpController.ShowCorrection();
                return;
            }

            if (currentStep == 1)
            {
                _helpController.FirstStepHelp();
                return;
            }
            _helpController.SecondStepHelp();
        }

        protected override void GenerateHelpController()
        {
            _helpController = _helpFactory.Generate(_controller, _cardList, _sets);
        }

        protected override void GenerateHelpFactory()
        {
            _helpFactory = new MCDCardHelpFactory();
        }
    }
}
