/*
 * Holds the sprite arrays, a color, prefabs and layout references for Motor6, assigned in the
 * Inspector. It exposes them through read-only properties and does no work of its own. Callers get
 * these assets through M6Dependencies.Resources rather than looking them up themselves.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor6
{
    public class M6ResourcesManager : MonoBehaviour
    {
        [SerializeField] Sprite[] _dogSprites;
        [SerializeField] Sprite[] _slicedSprites;
        [SerializeField] Color32 _quarterSpritesColor;
        [SerializeField] GameObject _capacityMeasurer;
        [SerializeField] GameObject _popUpContainerPrefab;
        [SerializeField] RectTransform _verticalHelpTransform;
        [SerializeField] RectTransform _horizontalHelpTransform;
        [SerializeField] VerticalLayoutGroup _verticalHelpVerticalLayout;
        [SerializeField] GameObject _multiplicativeBoxesPrefab;

        public Sprite[] DogSprites => _dogSprites;
        public Color32 QuarterSpritesColor => _quarterSpritesColor;
        public Sprite[] SlicedSprites => _slicedSprites;
        public GameObject CapacityMeasurer => _capacityMeasurer;
        public GameObject PopUpContainerPrefab => _popUpContainerPrefab;
        public RectTransform VerticalHelpTransform => _verticalHelpTransform;
        public RectTransform HorizontalHelpTransform  => _horizontalHelpTransform;
        public VerticalLayoutGroup VerticalHelpVerticalLayout => _verticalHelpVerticalLayout;
        public GameObject MultiplicativeBoxesPrefab => _multiplicativeBoxesPrefab;
    }
}
