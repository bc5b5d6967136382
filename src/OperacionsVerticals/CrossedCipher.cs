using UnityEngine;

namespace OperacionsVerticals
{
    /// <summary>
    /// Manages a cross that appears when the input has no more advance to a certain direction
    /// </summary>
    public class CrossedCipher : MonoBehaviour
    {
        [SerializeField] private GameObject _crossed;

        #region Gets i sets
        public bool IsCrossed
        {
            get
            {
                return _crossed.activeSelf;
            }
            set
            {
                _crossed.SetActive(value);
            }
        }
        #endregion
        private void Start()
        {
            // Starts uncrossed whatever the prefab state is.
            IsCrossed = false;
        }
    }
}
