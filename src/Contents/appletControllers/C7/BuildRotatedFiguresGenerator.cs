/*
 * Implements the C7 BuildRotatedFigures pack type with hooks that do nothing: LoadStatement only
 * stores the statement, Generate returns a pack built from a zero vector, the type's name and no
 * statements, and IsInputOk always reports false.
 */
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Tools;
using Newtonsoft.Json;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    public class BuildRotatedFiguresGenerator : C7PackGenerator
    {
        public override void LoadStatement(C7Statement currentStatement) => _currentStatement = currentStatement;
        public override void SetPackValues() { }
        public override C7Pack Generate() => new C7Pack(Vector2.zero, PackType.BuildRotatedFigures.ToString(), new C7Statement[0]);
        public override void HelpAction() { }
        public override void ResetStatement() { }
        public override bool IsInputOk() => false;
        public override void OnDestroy() { }
    }
}
