/*
 * Data asset for one brick colour option in the city builder. It holds a solid and a transparent
 * material, the colour option it maps to, and a colour for UI images, all exposed read-only.
 */
using UnityEngine;

namespace Contents.Widgets.CityBuilder
{
    //Create a ScrtiptableObject to configure the color of the bricks
    [CreateAssetMenu(fileName = "BrickColorSetUp", menuName = "CityBuilderWidget/BrickColorSetUp", order = 2)]
    public class BrickColorSetUp : ScriptableObject
    {
        #region Serialized Variables

        [SerializeField] private Material _solid;
        [SerializeField] private Material _transparent;
        [SerializeField] private BrickColoursOptions _color;
        [SerializeField] private Color32 _imgColor;

        #endregion

        #region Public Accessors

        public Material SolidMaterial => _solid;
        public Material TransparentMaterial => _transparent;
        /// <summary>
        /// Inside this class the name Color refers to this property, so any code here that needs
        /// the UnityEngine.Color struct must qualify it.
        /// </summary>
        public BrickColoursOptions Color => _color;
        public Color32 ImgColor => _imgColor;

        #endregion
    }
}
