/*
 * Shows a number as two digit displays, each a set of GameObjects where only the one at the
 * digit's index is active. Values from 0 to 99 display as-is, and values of 100 or more show 99.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.AppletControllers.Fair.F3
{
    public class CounterController : MonoBehaviour
    {
        [SerializeField] private Number _numberRight;
        [SerializeField] private Number _numberLeft;


        public Number NumberRight => _numberRight;
        public Number NumberLeft => _numberLeft;


        #region Method
        public void SetNumber(int number)
        {
            // Hiding every digit first leaves only the digits chosen below visible.
            ResetCounter();

            if (number < 100)
            {
                int numberRight = number % 10;
                NumberRight.Numbers[numberRight].SetActive(true);

                // The left display appears only for two-digit values. For example, 42 shows 4 and
                // 2, while 7 shows just 7 with the left container hidden.
                if (number > 9)
                {
                    NumberLeft.NumberContainer.SetActive(true);
                    int numberLeft = (number / 10) % 10;
                    NumberLeft.Numbers[numberLeft].SetActive(true);
                }
            }
            else
            {
                NumberRight.Numbers[9].SetActive(true);
                NumberLeft.NumberContainer.SetActive(true);
                NumberLeft.Numbers[9].SetActive(true);
            }
        }

        private void ResetCounter()
        {
            // Uses the right array's length for both arrays, so the left Numbers array must be at
            // least as long.
            for (int i = 0; i < NumberRight.Numbers.Length; i++)
            {
                NumberRight.Numbers[i].SetActive(false);
                NumberLeft.Numbers[i].SetActive(false);
            }

            NumberLeft.NumberContainer.SetActive(false);
        }


        #endregion

        #region Structure
        [Serializable]
        public struct Number
        {
            [SerializeField] private GameObject _numberContainer;
            [SerializeField] private GameObject[] _numbers;


            public GameObject NumberContainer => _numberContainer;
            public GameObject[] Numbers => _numbers;
        }
        #endregion
    }
}
