using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    /// <summary>
    /// Serializable brick description used to build models and to check them; unset fields take the
    /// first enum value.
    /// </summary>
    [System.Serializable]
    public struct BrickModelParams
    {
        /// <param name="_brickColor">Color of the brick can be specified as any of the colors in the BrickColoursOptions list</param>
        public BrickColoursOptions _brickColor;
        /// <param name="_brickAspect">Aspect of the brick can be specified as any of the aspects in the BrickAspects enum</param>
        public BrickAspects _brickAspect;
        /// <param name="_position">Brick can be placed in a 3D space if necessary</param>
        public Vector3 _position;
    }
}
