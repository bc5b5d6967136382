/*
 * Exposes a RawImage and its texture as the target for one sidebar view render.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Widgets.CityBuilder.ViewSidebar
{
    public class ViewRender : MonoBehaviour
    {
        [SerializeField] private RawImage _image;

        public Texture Texture => _image.texture;

        public RawImage Image => _image;
    }
}
