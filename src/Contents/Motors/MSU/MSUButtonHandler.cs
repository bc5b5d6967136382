/*
 * Creates the answer buttons for a statement inside one of several layout containers. Init pairs
 * each button type with an MSUButtonType object built from the shared templates and a layout
 * parent. InstantiateButtons then hides the previously used layout, shows the chosen one, clones
 * the template that object picks for the requested count and collects the new buttons.
 * DestroyButtons tears down the buttons from the latest call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.MSU
{
    [RequireComponent(typeof(MSUButtonTemplates))]
    public class MSUButtonHandler : MonoBehaviour
    { 
        public enum ButtonType
        {
            Squared,
            RectangularVertical,
            RectangularHorizontal,
            FullscreenSquared,
            RectangularVerticalBig,
            FullscreenHorizontal,
            RectangularVerticalBigCentered
        }
        
        [System.Serializable]
        public struct LayoutParent
        {
            [SerializeField] private GameObject _gameObject;
            [SerializeField] private Transform _transform;
            [SerializeField] private LayoutGroup _layoutGroup;

            public Transform Transform => _transform;
            
            public LayoutGroup LayoutGroup => _layoutGroup;

            public GameObject GameObject => _gameObject;
        }

        [Header("Parent references")]
        [SerializeField] private LayoutParent _squaredParent;
        
        [SerializeField] private LayoutParent _rectangularVerticalParent;

        [SerializeField] private LayoutParent _rectangularHorizontal;
        
        [SerializeField] private LayoutParent _fullscreenSquared;

        [SerializeField] private LayoutParent _verticalFree;

        [SerializeField] private LayoutParent _fullscreenHorizontal;
        
        [SerializeField] private LayoutParent _rectangularVerticalBigCentered;
        
        [Header("Template references")]
        [SerializeField] private MSUButtonTemplates _buttonTemplates;

        /// <summary>
        /// Starts empty, so InstantiateButtons throws KeyNotFoundException if Init has not run.
        /// </summary>
        private Dictionary<ButtonType,MSUButtonType> _buttonTypeParents=new Dictionary<ButtonType,MSUButtonType>();
        private List<MSUButton> _currentButtons=new List<MSUButton>();

        /// <summary>
        /// Only one layout container is kept active: the one used by the latest InstantiateButtons
        /// call.
        /// </summary>
        private GameObject _lastLayoutGameObject;
        
        public void Init()
        {
            _buttonTypeParents = new Dictionary<ButtonType, MSUButtonType>() 
            {
                {ButtonType.Squared, new Squared(_buttonTemplates, _squaredParent) },
                {ButtonType.RectangularHorizontal, new RectangularHorizontal(_buttonTemplates, _rectangularHorizontal) },
                {ButtonType.RectangularVertical, new RectangularVertical(_buttonTemplates, _rectangularVerticalParent)},
                {ButtonType.FullscreenSquared, new FullscreenSquared(_buttonTemplates, _fullscreenSquared)},
                {ButtonType.RectangularVerticalBig, new RectangularVerticalBig(_buttonTemplates, _verticalFree)},
                {ButtonType.FullscreenHorizontal,new FullscreenHorizontal(_buttonTemplates,_fullscreenHorizontal)},
                {ButtonType.RectangularVerticalBigCentered,new RectangularVerticalBigCentered(_buttonTemplates,_rectangularVerticalBigCentered)}
            };
        }

        public List<MSUButton> InstantiateButtons(ButtonType buttonType, int totalObjects)
        {
            
            if (_lastLayoutGameObject!=null)
            {
                _lastLayoutGameObject.SetActive(false);
            }
            _currentButtons=new List<MSUButton>();
            
            Transform parent = _buttonTypeParents[buttonType].LayoutParent.Transform;
            // The template is chosen from the count, so the same button type can use a different
            // prefab for different numbers of buttons.
            GameObject templateToUse = _buttonTypeParents[buttonType].GetTemplateToUse(totalObjects);
            _lastLayoutGameObject = _buttonTypeParents[buttonType].LayoutParent.GameObject;
            _lastLayoutGameObject.SetActive(true);
            
            // With totalObjects 0 the layout is still activated and an empty list is returned.
            for (int i = 0; i < totalObjects; i++)
            {
                // The template must carry an MSUButton component. Otherwise GetComponent returns
                // null and Initialize throws.
                MSUButton button=Instantiate(templateToUse,parent).GetComponent<MSUButton>();
                
                // Each button receives its index, from 0 to totalObjects-1, in creation order.
                button.Initialize(i);
            
                _currentButtons.Add(button);
            }

            // A copy is returned so callers can remove buttons from their list without shrinking
            // the list that DestroyButtons walks.
            return new List<MSUButton>(_currentButtons);
        }
        
        public void DestroyButtons()
        {
            foreach (var button in _currentButtons)
            { 
                button.Destroy();
            }
        }
    }
}
