/*
 * A minimap arrow button that SetArrow tints and binds to a cube side; ArrowSelected then raises
 * OnArrowClicked with that side.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Contents.Widgets.CityBuilder.MiniMap
{
    public class Arrow : MonoBehaviour
    {
        [SerializeField] private Image _image;
        [SerializeField] private Button _btn;
        [SerializeField] private Directions _direction;

        public event UnityAction<MinimapCubeSide> OnArrowClicked;

        public Image Image => _image;
        public Button Btn => _btn;
        public Directions Direction => _direction;
        public MinimapCubeSide SideToRender { get; set; }

        public void SetArrow(Color32 color, MinimapCubeSide sideToRender)
        {
            Image.color = color;
            SideToRender = sideToRender;
        }

        public void ArrowSelected()
        {
            // If SetArrow was never called, SideToRender is null, which Minimap.ShowCubeSide
            // ignores.
            OnArrowClicked?.Invoke(SideToRender);
        }
    }
}
