/*
 * Shows a whole number as a row or column of dice faces. SetRepresentation destroys any earlier
 * dice and picks the vertical layout when the parent is taller than it is wide, the horizontal one
 * otherwise. It fills that layout with clones of the reference die whose faces add up to the
 * value. At the end of the frame it freezes the layout and lets each die resize itself. The
 * overload that takes a size first centres the parent and sets its size.
 */
using System.Collections;
using System.Collections.Generic;
using Contents.AppletControllers.A3.Components;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    public class NumberAsDices : MonoBehaviour
    {
        [SerializeField] 
        private HorizontalLayoutGroup _horizontalLayout;

        [SerializeField]
        private VerticalLayoutGroup _verticalLayout;

        [SerializeField] 
        private DiceController _referenceDice;

        [SerializeField] RectTransform parentTransform;
       
        private List<DiceController> _instantiatedDices = new List<DiceController>();
        private HorizontalOrVerticalLayoutGroup _currentLayout;

        public void SetRepresentation(int value)
        {
            if (_instantiatedDices.Count > 0)
            {
                RemoveDices();
            }


            var isVertical = parentTransform.rect.height > parentTransform.rect.width;

            if (isVertical)
            {
                _currentLayout = _verticalLayout;
            }
            else
            {
                _currentLayout = _horizontalLayout;
            }

            
            _currentLayout.gameObject.SetActive(true);
            // Values below the die's smallest face are raised to it, so they show one die with
            // that face.
            int value2 = value < _referenceDice.MinDiceValue ? _referenceDice.MinDiceValue : value;
            

            // Values above the largest face become as many full dice as fit, plus one die for the
            // remainder. Example with a top face of 6: 14 gives 14 / 6 = 2 dice of 6 and one die
            // of 14 % 6 = 2, while 12 gives two dice and no remainder die.
            if (value > _referenceDice.MaxDiceValue)
            {
                value2 /= _referenceDice.MaxDiceValue;

                for (int i = 0; i < value2; i++)
                {
                    InstantiateDice(_referenceDice.MaxDiceValue);
                }
                

                value2 = value % _referenceDice.MaxDiceValue;

                if (value2 > 0)
                {
                    InstantiateDice(value2);
                }
            }
            else
            {
                // A value from the smallest face up to the largest fits on one die.
                InstantiateDice(value2);
            }



            // The coroutine waits for the end of the frame, so the layout group sizes the new dice
            // first.
            StartCoroutine(UpdateDices());
        }

        public void SetRepresentation(int value, Vector2 size)
        {
            // With anchors and pivot all at the centre, sizeDelta becomes the parent's actual
            // size.
            parentTransform.anchorMax = parentTransform.anchorMin = parentTransform.pivot = Vector2.one * 0.5f;
            parentTransform.sizeDelta = size;
            SetRepresentation(value);
        }
        
        

        private void InstantiateDice(int value)
        {
            DiceController newDice = Instantiate(_referenceDice, _currentLayout.transform);
            newDice.gameObject.SetActive(true);
            newDice.SetDiceFace(value);

            _instantiatedDices.Add(newDice);
        }

        private void RemoveDices()
        {
            foreach (var dice in _instantiatedDices)
            {
                Destroy(dice.gameObject);
            }
            
            _instantiatedDices.Clear();

            // Layout control is switched back on so the layout group sizes the next set of dice;
            // UpdateDices switches it off again.
            _currentLayout.childControlHeight = true;
            _currentLayout.childControlWidth = true;
        }

        private IEnumerator UpdateDices()
        {
            yield return new WaitForEndOfFrame();

            // With control off, the dice keep the sizes the layout gave them while each one runs
            // UpdateDiceSize.
            _currentLayout.childControlHeight = false;
            _currentLayout.childControlWidth = false;

            foreach (var dice in _instantiatedDices)
            {
                dice.UpdateDiceSize();
            }
        }
    }
}
