/*
 * Tracks which of seven slots in a pen hold cows and switches the pen between open and closed
 * sprites as it fills. Callers mark entries in OccupedPositions and then call UpdateCorral.
 * UpdateCorral compares the count with a capacity taken from A20_controller and opens or closes
 * the pen. Closing also plays the controller's first sound effect.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace A20
{
    public class Corral : MonoBehaviour
    {
        [SerializeField]
        private TextMeshProUGUI _signText;
        [SerializeField]
        private Transform[] _innerPositions;
        [SerializeField]
        private Sprite _closedSprite;
        [SerializeField]
        private Sprite _openSprite;
        private const int MAX_POSITIONS = 7;     
        public TextMeshProUGUI SignText=> _signText; 
        public Transform[] InnerPositions => _innerPositions;
        public bool[] OccupedPositions { get; private set; }
        public bool IsClosed {get;set;}
        private void Awake()
        {
            OccupedPositions = new bool[MAX_POSITIONS];

            for (int i = 0; i < OccupedPositions.Length; i++)
            {
                OccupedPositions[i] = false;
            }
        }

        public int GetNumberOccupedPositions()
        {
            int n = 0;

            foreach (var item in OccupedPositions)
            {
                if (item == true)
                    n++;
            }
            return n;
        }

        /// <summary>
        /// Returns the lowest free index, or -1 when all seven slots are taken.
        /// </summary>
        public int GetEmptyPosition()
        {
            int empty = -1;

            for (int i = 0; i < OccupedPositions.Length; i++)
            {
                if(!OccupedPositions[i])
                    return i;
            }
            return empty;
        }

        public void ResetCorral()
        {
            for (int i = 0; i < OccupedPositions.Length; i++)
            {
                OccupedPositions[i] = false;
            }
            OpenCorral();
        }

        public void UpdateCorral()
        {
            int occupiedNumber = GetNumberOccupedPositions();
            // With help active, the capacity comes from the current statement; otherwise it is all
            // seven slots. For example, with a capacity of 3, a third cow closes the pen and
            // removing one reopens it.
            var maxPositions = A20_controller.Instance._helpUsed ? A20_controller.Instance._currentStatement._vaquesCorrals : MAX_POSITIONS;

            if (A20_controller.Instance._helpUsed)
                SignText.text = occupiedNumber + "/" + maxPositions;

            // The IsClosed checks stop the sound and the sprite change from repeating on every
            // update while the count stays the same.
            if (occupiedNumber == maxPositions && !IsClosed)
            {
                CloseCorral();
            }
            else
            {
                if (IsClosed && occupiedNumber != maxPositions)
                    OpenCorral();
            }

        }

        public void CloseCorral()
        {
            GetComponent<Image>().sprite = _closedSprite;
            IsClosed = true;

            if (A20_controller.Instance._helpUsed)
            {
                SignText.color = Color.green;
            }

            SoundManager.Instance.PlaySoundEffect(A20_controller.Instance._soundEfects[0], 1);
        }

        public void OpenCorral()
        {
            SignText.color = A20_controller.Instance._STD_COLOR;
            GetComponent<Image>().sprite = _openSprite;
            IsClosed = false;
        }
    }
}
