/*
 * Empty component; M8Dependencies creates one and exposes it as Utils.
 */
using UnityEngine;

namespace Contents.Motors.Motor8
{
    public class M8Utils : MonoBehaviour
    {
    }
}
