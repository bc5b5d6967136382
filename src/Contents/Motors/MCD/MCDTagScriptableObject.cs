/*
 * Asset listing the tag scriptables passed as tagBlock when sets instantiate visible and global
 * tags.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    [CreateAssetMenu(fileName = "MCDTagBlock", menuName = "ScriptableObjects/MCD/MCDTagBlock", order = 1)]

    public class MCDTagScriptableObject : ScriptableObject
    {
        public MCDTagScriptable[] TagScriptables;
    }
}
