/*
 * Shows or hides configured GameObjects when figure events are raised through EventManager. Each
 * of the three events is listened to only if its list has at least one entry, and OnDestroy
 * removes listeners under the same checks, so every subscription made in Start is paired with a
 * removal. When an event fires, each entry sets its GameObject active or inactive as configured.
 */
using Core.EventManager;
using UnityEngine;

namespace Contents.AppletControllers.MotorTrace{

    public class MTAdditionalEvents : MonoBehaviour
    {
        /// <summary>
        /// Pairs one GameObject with the active state it should take; Apply calls SetActive with
        /// that state, so an entry always sets the state rather than toggling it.
        /// </summary>
        [System.Serializable]
        public struct GameObjectComposition
        {
            [SerializeField] private GameObject _gameObject;
            [SerializeField] private bool _active;

            public void Apply()
            {
                _gameObject.SetActive(_active);
            }
        }

        [System.Serializable]
        public struct AdditionalEvent
        {
            [SerializeField] private GameObjectComposition[] _gameObjects;

            public GameObjectComposition[] GameObjects => _gameObjects;
            /// <summary>
            /// An empty list leaves the event disabled, so it is never subscribed or removed.
            /// </summary>
            public bool Enabled => _gameObjects.Length > 0;
        }

        [SerializeField] private AdditionalEvent _onFigureInstantiated;
        [SerializeField] private AdditionalEvent _onFigureEnded;
        [SerializeField] private AdditionalEvent _onFigureFinishedAnimations;
        
        void Start()
        {
            if (_onFigureInstantiated.Enabled)
            {
                EventManager.AddListener<OnFigureInstantiated>(OnFigureIsInstantiated);
            }
            
            if (_onFigureEnded.Enabled)
            {
                EventManager.AddListener<OnFigureEnded>(OnFigureHasEnded);
            }
            
            if (_onFigureFinishedAnimations.Enabled)
            {
                EventManager.AddListener<OnFigureFinishedAnimations>(OnFigureHasFinishedAnimations);
            }
        }

        private void OnFigureHasFinishedAnimations(OnFigureFinishedAnimations data) => ApplyChangesToComposition(_onFigureFinishedAnimations);

        private void OnFigureHasEnded(OnFigureEnded data) => ApplyChangesToComposition(_onFigureEnded);
        
        private void OnFigureIsInstantiated(OnFigureInstantiated data) => ApplyChangesToComposition(_onFigureInstantiated);

        /// <summary>
        /// Entries apply in array order, so if one GameObject appears twice the later entry decides
        /// its final state.
        /// </summary>
        private void ApplyChangesToComposition(AdditionalEvent _additionalEvent)
        {
            foreach (var objectComposition in _additionalEvent.GameObjects)
            {
                objectComposition.Apply();
            }
        }

        private void OnDestroy()
        {
            if(_onFigureInstantiated.Enabled)
                EventManager.RemoveListener<OnFigureInstantiated>(OnFigureIsInstantiated);
            
            if(_onFigureEnded.Enabled)
                EventManager.RemoveListener<OnFigureEnded>(OnFigureHasEnded);
            
            if(_onFigureFinishedAnimations.Enabled)
                EventManager.RemoveListener<OnFigureFinishedAnimations>(OnFigureHasFinishedAnimations);
        }
    }
}
