/*
 * Component type with no members beyond those of MonoBehaviour.
 */
using UnityEngine;

namespace Contents.Motors.Motor6
{
    public class M6Utils : MonoBehaviour
    {
    }
}
