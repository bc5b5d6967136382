/*
 * Runs the C7 rotation activity on a geoplane and hands each pack's logic to a C7PackGenerator
 * taken from a fixed table. Start picks the generator for _packTypes[CurrentPack] and gives it the
 * scene references and this controller. The generator then sets its values and generates a pack,
 * Start builds a grid of the pack's size, and the first statement is loaded. Loading, resetting,
 * help, answer checking and teardown all go to that generator before, or instead of, the Applet
 * base behaviour. So Initialize and Generate must run before any statement is loaded.
 */
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Tools;
using Core.Contents;
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = System.Random;

namespace Contents.AppletControllers.C7
{
    public class C7Controller : Applet
    {
        /// <summary>
        /// Holds one generator instance per pack type, created with each controller. The four
        /// IdentifyRotationCenter types reuse RotationPack values 05 to 08 from
        /// IdentifyRotationsGenerator. If a pack type is missing from this table, the lookup in
        /// Start throws.
        /// </summary>
        private readonly Dictionary<C7PackGenerator.PackType, C7PackGenerator> _packGenerators =
            new Dictionary<C7PackGenerator.PackType, C7PackGenerator>
            {
                { C7PackGenerator.PackType.IdentifyRotationsSingle, new IdentifyRotationsSingleGenerator() },
                {
                    C7PackGenerator.PackType.IdentifyRotations1,
                    new IdentifyRotationsGenerator(IdentifyRotationsGenerator.RotationPack.Pack01)
                },
                {
                    C7PackGenerator.PackType.IdentifyRotations2,
                    new IdentifyRotationsGenerator(IdentifyRotationsGenerator.RotationPack.Pack02)
                },
                {
                    C7PackGenerator.PackType.IdentifyRotations3,
                    new IdentifyRotationsGenerator(IdentifyRotationsGenerator.RotationPack.Pack03)
                },
                { C7PackGenerator.PackType.IdentifyFigureRotationCenter, new IdentifyFigureRotationCenterGenerator() },
                {
                    C7PackGenerator.PackType.IdentifyRotationCenter5,
                    new IdentifyRotationCenterGenerator(IdentifyRotationsGenerator.RotationPack.Pack05)
                },
                {
                    C7PackGenerator.PackType.IdentifyRotationCenter6,
                    new IdentifyRotationCenterGenerator(IdentifyRotationsGenerator.RotationPack.Pack06)
                },
                {
                    C7PackGenerator.PackType.IdentifyRotationCenter7,
                    new IdentifyRotationCenterGenerator(IdentifyRotationsGenerator.RotationPack.Pack07)
                },
                {
                    C7PackGenerator.PackType.IdentifyRotationCenter8,
                    new IdentifyRotationCenterGenerator(IdentifyRotationsGenerator.RotationPack.Pack08)
                },
                { C7PackGenerator.PackType.BuildRotatedFigures, new BuildRotatedFiguresGenerator() }
            };

        [Header("Activity References")] [SerializeField]
        private GPGeoplaController _geoplaController;

        [SerializeField] private Transform _rotationObject;
        [SerializeField] private DashedLineController _dashedLine;
        [SerializeField] private AngleRepresentationController _angleRepresentation;

        /// <summary>
        /// Indexed by the Applet's CurrentPack to choose which pack type this scene runs.
        /// </summary>
        [SerializeField] private C7PackGenerator.PackType[] _packTypes;

        private C7PackGenerator _currentPackGenerator;
        private C7PackGenerator.C7Pack _currentPack;
        private C7PackGenerator.C7Statement _currentStatement;
        private GPPinTool _gpPinTool;

        /// <summary>
        /// Clears the previous statement's shapes before the generator sees the new one. The
        /// statement text is set from the pack Id, not from the statement, so every statement of a
        /// pack shares it.
        /// </summary>
        protected override void LoadStatement()
        {
            ResetStatement();
            _currentStatement = _currentPack.Statements[CurrentStatement];
            _currentPackGenerator.LoadStatement(_currentStatement);
            SetStatementText(_currentPack.Id);
            base.LoadStatement();
        }

        public override void OnSubmitButtonClick()
        {
            LastResult = _currentPackGenerator.IsInputOk();

            // A correct answer, or a wrong one on the last step, skips the base submit here.
            // ManualSubmit is the public way to run it directly, for example from the generator,
            // which received this controller in Initialize.
            if (!LastResult && CurrentStep != MaxSteps)
            {
                base.OnSubmitButtonClick();
            }
        }

        protected override void HelpAction(bool calledByHelper)
        {
            _currentPackGenerator.HelpAction();
            base.HelpAction(calledByHelper);
        }

        public void ManualSubmit()
        {
            base.OnSubmitButtonClick();
        }

        /// <summary>
        /// The order matters. The pin tool is fetched after LockAll and cast to GPPinTool, and the
        /// cast throws if the tool is another type. The pack must also exist before CreateGrid
        /// reads its GridSize and LoadStatement reads its Statements.
        /// </summary>
        private void Start()
        {
            OnInit();
            _geoplaController.GeoplaneEnvironment = GPGeoplaController.Environment.Activity;
            _geoplaController.GPTools.LockAll();
            _gpPinTool = (GPPinTool)_geoplaController.GPTools.PinTool;
            _currentPackGenerator = _packGenerators[_packTypes[CurrentPack]];
            _currentPackGenerator.Initialize(_geoplaController, _gpPinTool,
                _dashedLine, _angleRepresentation, HelpComponent, this, _rotationObject);
            _currentPackGenerator.SetPackValues();
            _currentPack = _currentPackGenerator.Generate();
            _geoplaController.CreateGrid(GPGeoplaController.GeneratorTypes.ortogonal, _currentPack.GridSize);
            LoadStatement();
        }

        protected override void OnDestroy()
        {
            _currentPackGenerator.OnDestroy();
            base.OnDestroy();
        }

        /// <summary>
        /// Shapes are removed from the geoplane before the generator resets its own state.
        /// </summary>
        private void ResetStatement()
        {
            _geoplaController.DestroyAllGPShapes();
            _currentPackGenerator.ResetStatement();
        }
    }
}
