/*
 * Exposes a sprite and a UI Image assigned in the inspector as read-only properties.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor3
{
    public class ResourcesManagerM3 : MonoBehaviour
    {
        public Sprite WaterBottle => _titleTextBottle;
        public Image HelpBufferImg => _helpImage;

        [SerializeField] Sprite _titleTextBottle;
        [SerializeField] Image _helpImage;
    }
}
