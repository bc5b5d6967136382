/*
 * Inspector-set group of GameObjects that a tour page highlights: it moves them to the Tour
 * sorting layer at a chosen order, sets whether they can be clicked, and on close restores their
 * active state as configured. Init must run first, because it sets TotalObjects and, for
 * AsInitial, records each object's activeSelf. InitComponents then adds a TourPageObjectComponents
 * to each object, which ApplyPageValues and ResetPage both need.
 */
namespace Core.Game.Tour
{
    using System;
    using UnityEngine;


    [Serializable]
    public class TourPageObject
    {
        [SerializeField] private GameObject[] _objects;

        /// <summary>
        /// ForceEnable and ForceDisable set every object to that state on close; AsInitial restores
        /// what Init recorded.
        /// </summary>
        [SerializeField] private ActiveState _onCloseState;

        [Tooltip("Will object be interactable when shown?")]
        [SerializeField]
        private bool _interactable;

        [MyBox.PositiveValueOnly]
        [SerializeField]
        private int _orderInLayer;

        private bool[]                    _initialStates;
        private TourPageObjectComponents[] _components;

        private int TotalObjects { get; set; }

        public enum ActiveState
        {
            ForceEnable,
            ForceDisable,
            AsInitial,
        }

        public void Init()
        {
            TotalObjects = _objects.Length;

            if (_onCloseState == ActiveState.AsInitial)
            {
                // The snapshot is taken only for AsInitial, since ResetPage reads it only in that
                // case.
                _initialStates = new bool[TotalObjects];
                for (int i = 0; i < _initialStates.Length; i++)
                {
                    _initialStates[i] = _objects[i].activeSelf;
                }
            }
        }

        public void ApplyPageValues()
        {
            for (int i = 0; i < TotalObjects; i++)
            {
                // Recaptures the Canvas and raycaster state if an earlier ResetPage released them.
                _components[i].CheckComponents();
                _components[i].ChangeCanvasLayer("Tour");
                _components[i].ChangeCanvasOrder(_orderInLayer);
                _components[i].SetInteractability(_interactable);
            }
        }

        public void InitComponents()
        {
            _components = new TourPageObjectComponents[TotalObjects];
            for (int i = 0; i < TotalObjects; i++)
            {
                _components[i] = _objects[i].AddComponent<TourPageObjectComponents>();
                _components[i].Init(_objects[i]);
            }
        }

        public void ChangeObjectState(bool state)
        {
            for (int i = 0; i < TotalObjects; i++)
            {
                _objects[i].SetActive(state);
            }
        }

        public void ResetPage()
        {
            if (_onCloseState == ActiveState.AsInitial)
            {
                for (int i = 0; i < TotalObjects; i++)
                {
                    _objects[i].SetActive(_initialStates[i]);
                    _components[i].ResetComponents();
                }

                return;
            }

            // Example: ForceDisable gives false, so every object is hidden on close.
            bool objectState = _onCloseState == ActiveState.ForceEnable;
            for (int i = 0; i < TotalObjects; i++)
            {
                _objects[i].SetActive(objectState);
                _components[i].ResetComponents();
            }
        }
    }
}
