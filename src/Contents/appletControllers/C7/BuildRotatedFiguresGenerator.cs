using Contents.AppletControllers.C7.Attributes;
using Contents.Tools;
using Contents.Widgets.Geopla;
using Contents.Widgets.Geopla.Attributes;
using Contents.Widgets.Geopla.Tools;
using Newtonsoft.Json;
using UnityEngine;

namespace Contents.AppletControllers.C7
{
    /// <summary>
    /// Adds nothing to C7PackGenerator; it exists so BuildRotatedFigures has an entry in the pack
    /// table.
    /// </summary>
    public class BuildRotatedFiguresGenerator : C7PackGenerator
    {
    }
}
