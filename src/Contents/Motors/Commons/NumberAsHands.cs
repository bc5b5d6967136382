/*
 * Shows an integer as a row of hand images, each worth zero to five fingers, with sprites looked
 * up by their NumberValue in _numberRepresentations. Each call first destroys the hands from the
 * previous call. It then either fills hands five at a time or spreads the value over a random
 * number of hands. One sprite index is drawn per call from the five-finger entry and reused for
 * every hand, so every other entry needs at least as many sprites.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Commons
{
    /// <summary>
    /// Class that represents a number using hand images
    /// </summary>
    public class NumberAsHands : MonoBehaviour
    {
        [SerializeField] private HorizontalLayoutGroup _horizontalLayout;

        [SerializeField] private Image _referenceImage;
        [SerializeField] private List<NumberRepresentation> _numberRepresentations;

        private List<GameObject> _instantiatedHands = new List<GameObject>();

        private const int HAND_FINGERS = 5;

        /// <summary>
        /// Uses the best set in order to represent a number
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public void SetRepresentation(int value)
        {
            if (_instantiatedHands.Count > 0)
            {
                RemoveHands();
            }

            SetOptimalDistribution(value);
        }

        public void SetRandomRepresentation(int value, int maxHands)
        {
            if (_instantiatedHands.Count > 0)
            {
                RemoveHands();
            }

            SetRandomDistribution(value, maxHands);
        }

        /// <summary>
        /// The ceiling of value / 5, but never below one: 10 gives 2, 11 gives 3 and 0 gives 1.
        /// </summary>
        public int NeededHands(int value)
        {
            if (value % HAND_FINGERS == 0 && value != 0)
            {
                return value / HAND_FINGERS;
            }

            return (value / HAND_FINGERS) + 1;
        }

        private void InstantiateHand(NumberRepresentation representation, int colorIndex)
        {
            Image image = Instantiate(_referenceImage, _horizontalLayout.transform);
            image.gameObject.SetActive(true);
            image.sprite = representation.NumberAsSprite[colorIndex];
            image.preserveAspect = true;
            _instantiatedHands.Add(image.gameObject);
        }

        private void SetRandomDistribution(int value, int maxHands)
        {
            NumberRepresentation fiveRepresentation = _numberRepresentations.Find(x => x.NumberValue == HAND_FINGERS);
            int colorIndex = Random.Range(0, fiveRepresentation.NumberAsSprite.Count);
            int remainingValue = value;
            int minHands = NeededHands(value);
            // The upper bound rises to maxHands only when maxHands exceeds the minimum and the
            // value is above 1; Random.Range on ints excludes its top, hence the + 1.
            int hands = minHands < maxHands && value > 1 ? maxHands : minHands;

            int randomHandNumber = Random.Range(minHands, hands + 1);

            for (int currentHand = 0; currentHand < randomHandNumber; currentHand++)
            {
                // The lower bound keeps enough for the hands still to come at five each, and once
                // five or fewer remain, this hand takes all of it. For 7 over 3 hands: the first
                // takes 0 to 5, say 1; the second needs at least 6 − 5 = 1, say 1; the third takes
                // the last 5.
                int minValue = remainingValue > HAND_FINGERS ? Mathf.Max(0, remainingValue - ((randomHandNumber - currentHand - 1) * HAND_FINGERS)) : remainingValue;
                int maxValue = Mathf.Min(remainingValue, HAND_FINGERS);
                int handValue = Random.Range(minValue, maxValue + 1);

                // Zero-valued hands are skipped unless they are the only hand, so 0 still shows
                // one empty hand.
                if (handValue > 0 || randomHandNumber == 1)
                {
                    fiveRepresentation = _numberRepresentations.Find(x => x.NumberValue == handValue);
                    InstantiateHand(fiveRepresentation, colorIndex);
                }

                remainingValue = remainingValue - handValue;
            }
        }

        private void SetOptimalDistribution(int value)
        {
            int handValue;

            NumberRepresentation fiveRepresentation = _numberRepresentations.Find(x => x.NumberValue == HAND_FINGERS);
            int colorIndex = Random.Range(0, fiveRepresentation.NumberAsSprite.Count);
            int remainingValue = value;
            int neededHands = NeededHands(value);

            for (int currentHand = 0; currentHand < neededHands; currentHand++)
            {
                // Greedy split: 12 becomes 5, 5 and 2.
                handValue = Mathf.Min(remainingValue, HAND_FINGERS);

                if (handValue > 0 || neededHands == 1)
                {
                    fiveRepresentation = _numberRepresentations.Find(x => x.NumberValue == handValue);
                    InstantiateHand(fiveRepresentation, colorIndex);
                }

                remainingValue = remainingValue - handValue;
            }
        }

        private void RemoveHands()
        {
            foreach (GameObject instantiatedHand in _instantiatedHands)
            {
                Destroy(instantiatedHand);
            }

            _instantiatedHands.Clear();
        }
    }
}
