/*
 * Bundles what a variation block reaches through Dependencies: the resources manager, the motor
 * controller and an M8Utils created with this component.
 */
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class M8Dependencies : MonoBehaviour
    {
        [SerializeField]
        private M8ResourcesManager _resources;

        [SerializeField]
        private Motor8Controller _motorController;

        public M8ResourcesManager Resources => _resources;

        public Motor8Controller MotorController => _motorController;

        public M8Utils Utils { get; private set; } = new M8Utils();
    }
}
