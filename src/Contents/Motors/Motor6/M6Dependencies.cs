/*
 * Holds the scene references that variation blocks use: the resources, the controller, a grid
 * generator and a MonoBehaviour used to host coroutines. It exposes them read-only and is handed
 * to each block when it generates. Utils is created with new when the component is constructed.
 */
using Contents.Motors.Commons;
using UnityEngine;
using UnityEngine.UI;

namespace Contents.Motors.Motor6
{
    public class M6Dependencies : MonoBehaviour
    {
        [SerializeField] M6ResourcesManager _resources;
        [SerializeField] Motor6Controller _motorController;
        [SerializeField] FilledGridGenerator _filledGridGenerator;
        [SerializeField] MonoBehaviour _coroutineHolder;

        public M6ResourcesManager Resources => _resources;
        public Motor6Controller MotorController => _motorController;
        public FilledGridGenerator FillGridGenerator => _filledGridGenerator;
        public MonoBehaviour CoroutineHolder => _coroutineHolder;
        public M6Utils Utils { get; private set; } = new M6Utils();

    }
}
