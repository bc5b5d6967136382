/*
 * Moves a UI tractor rightward across the screen, pulling one wagon for each fruit list it is
 * given. Callers add wagons with AddFruitWagon and then call Show. Show resets the tractor's
 * position and starts a coroutine that advances it every frame. Once the last wagon's world x
 * passes limitTransform, Hide deactivates the tractor, destroys the wagons and raises
 * OnAnimationFinished. Each wagon's magnet start is forwarded through OnMagnetStarted.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
namespace Contents.Animations
{
    public class TractorController : MonoBehaviour
    {
        /// <summary>
        /// Base speed in anchored-position units per second, multiplied by _tractorSpeedFactor.
        /// </summary>
        private const float TRACTOR_SPEED = 450f;

        public delegate void VoidDelegate();
        public event VoidDelegate OnAnimationFinished;
        public event VoidDelegate OnMagnetStarted;

        [SerializeField]
        private GameObject _wagonsContainer = null;
        [SerializeField]
        private GameObject _wagonPrefab = null;
        [SerializeField]
        private float _tractorSpeedFactor = 1f;
        [Header("Tractor Settings")]
        [Space(10)]
        [SerializeField, Space(2)]
        private Vector2 _initialPosition = new Vector2(-50, 60);
        [SerializeField]
        private Transform limitTransform;

        private RectTransform _tractorPosition = null;
        private IEnumerator _tractorMovement = null;
        /// <summary>
        /// Created lazily by the first AddFruitWagon and set back to null by DestroyWagons, so each
        /// run starts with an empty list.
        /// </summary>
        private List<WagonController> _wagons = null;

        private void Awake()
        {
            _tractorPosition = GetComponent<RectTransform>();
        }

        public void AddFruitWagon(List<GameObject> fruitList, Sprite fruitType)
        {
            // An empty fruit list adds no wagon.
            if (fruitList.Count <= 0) return;

            InitializeWagonsListIfNeeded();

            WagonController wagon = _wagonPrefab.InstantiateAndGet<WagonController>(_wagonsContainer.transform);
            // Wagon magnet events are re-raised as this controller's OnMagnetStarted.
            wagon.OnMagnetStarted += WagonStartedMagnet;

            wagon.SetFruits(fruitList, fruitType);
            wagon.Show();
            _wagons.Add(wagon);
        }
        public void Show()
        {
            _tractorPosition.anchoredPosition = _initialPosition;
            gameObject.SetActive(true);
            // The enumerator is kept so Hide can stop this exact coroutine instance.
            _tractorMovement = TractorAutomaticMovement();
            StartCoroutine(_tractorMovement);
        }

        private void InitializeWagonsListIfNeeded()
        {
            if (_wagons != null) return;

            _wagons = new List<WagonController>();
        }
        private void WagonStartedMagnet()
        {
            OnMagnetStarted?.Invoke();
        }
        private void Hide()
        {
            gameObject.SetActive(false);
            StopCoroutine(_tractorMovement);
            DestroyWagons();
            OnAnimationFinished?.Invoke();
        }
        private void DestroyWagons()
        {
            for (int i = 0; i < _wagons.Count; i++)
                Destroy(_wagons[i].gameObject);
            // Nulled so the next AddFruitWagon builds a fresh list instead of reusing destroyed
            // wagons.
            _wagons = null;
        }
        private IEnumerator TractorAutomaticMovement()
        {
            // Captured once when the coroutine starts, so at least one wagon must have been added
            // before Show, and wagons added later are not tracked.
            var lastWagon = _wagons[_wagons.Count - 1].gameObject;
            while (true)
            {
                Vector2 currentTractorPosition = _tractorPosition.anchoredPosition;
                // Only x moves. For example, at a factor of 1 and a frame of 0.02 s, x grows by
                // 0.02 * 450 = 9 units.
                currentTractorPosition = new Vector2(currentTractorPosition.x + Time.deltaTime * TRACTOR_SPEED * _tractorSpeedFactor, currentTractorPosition.y);
                _tractorPosition.anchoredPosition = currentTractorPosition;

                // When the last wagon is past the limit, Hide stops this loop and cleans up.
                if (CheckIfLastWagonIsOutBounds(lastWagon)) Hide();
                yield return new WaitForEndOfFrame();
            }
        }

        private bool CheckIfLastWagonIsOutBounds(GameObject lastWagon)
        {
            // Compares world-space x positions, not anchored positions.
            return lastWagon.transform.position.x > limitTransform.position.x;
        }
    }
}
