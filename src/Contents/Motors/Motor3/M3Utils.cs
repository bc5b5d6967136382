/*
 * Empty MonoBehaviour in the Motor3 namespace that declares no members.
 */
using UnityEngine;

namespace Contents.Motors.Motor3
{
    public class M3Utils : MonoBehaviour
    {
    }
}
