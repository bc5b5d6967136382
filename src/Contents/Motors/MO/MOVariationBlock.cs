/*
 * Base class for one exercise variation. The controller calls InitializeVariation, which stores
 * the controller and runs OnVariationInit, and then pulls the interface, background, steps,
 * statement, cards, title and text from the subclass. VariationNumber and Resources read the
 * controller on each access, so they fail before InitializeVariation and one subclass can serve
 * several ids.
 */
using System.Collections.Generic;
using Contents.Motors.Shared;
using Core.UI.TutorialHand;
using UnityEngine;
using MyBox;

namespace Contents.Motors.MO
{
    public abstract class MOVariationBlock
    {
        // Properties
        protected MOController MotorController { get; private set; }

        public int VariationNumber => MotorController.CurrentVariation;

        public MOResources Resources => MotorController.Resources;

        // Methods
        public void InitializeVariation(MOController controller)
        {
            MotorController = controller;
            OnVariationInit();
        }

        // Abstract Methods
        protected abstract void OnVariationInit();
        public abstract InterfaceConfiguration ConfigureInterface();
        public abstract BackgroundConfiguration ConfigureBackground();
        public abstract StepsConfiguration ConfigureSteps();
        public abstract MOStatement GenerateStatement();
        public abstract void GenerateCards(List<CardData> cards);
        public abstract void GenerateTitle(TitleBoxHandler title);
        public abstract StatementText SetStatementText();
        public abstract void Help(bool isCalledByHelper);
        public abstract void Reset();

    }
}
