/*
 * Lets a cow be clicked and sent back to where it stood at Start. A click raises OnCowIsClicked
 * with the cow's GameObject, and Corral and PositionInCorral stay at -1 until assigned.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace A20
{
    public class Cow : MonoBehaviour, IPointerClickHandler
    {
        public event CowSelected OnCowIsClicked;

        private Vector3 OriginPosition { get; set; }

        public int Corral { get; set; } = -1;

        public int PositionInCorral { get; set; } = -1;


        private void Start()
        {
            OriginPosition = this.transform.position;
        }

        public void ToOriginalPosition()
        {
            this.transform.position = OriginPosition;
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            OnCowIsClicked?.Invoke(this.gameObject);
        }

        public delegate void CowSelected(GameObject cow);
    }
}
