/*
 * Asset holding the card pool a variation deals from; the base variation filters it into left,
 * right and impossible options.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    [CreateAssetMenu(fileName = "MCDBlockOptions", menuName = "ScriptableObjects/MCD/LogicBlockOptions", order = 1)]
    public class MCDBlockOptions : ScriptableObject
    {
        public MCDCardScriptable[] Cards;
    }
}
