/*
 * Exposes the A35Controller to scene components that need to reach it.
 */
using UnityEngine;

namespace Contents.AppletControllers.TELDAFEN
{
    public class A35Dependencies : MonoBehaviour
    {
        public A35Controller ActivityController { get; set; }
    }
}
