/*
 * Record that pairs a wrong brick's id with its correct brick parameters, plus the mode used for
 * validation.
 */
using Contents.Widgets.CityBuilder;
using UnityEngine;
namespace Contents.AppletControllers.C40
{
    public struct Model3DWrongBrick
    {
        [HideInInspector] public int Id;
        public BrickModelParams CorrectBrickParams;
    }

    public enum ValidationMode
    {
        Color,
        Shadow
    }
}
