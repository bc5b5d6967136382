/*
 * Holds one MCDVariationScriptableObject per numbered variation, wired in the inspector, and
 * exposes each through a read-only property. The numbers run from 753 to 761 and from 765 to 771,
 * sixteen assets in all. MCDController passes this container, together with MCDDependencies, to
 * the variation manager's Init.
 */
using UnityEngine;

namespace Contents.Motors.MCD
{
    public class MCDScriptableDependencies : MonoBehaviour
    {
        /// <summary>
        /// Each field is set in the inspector. A slot left unassigned stays null, and its property
        /// then returns null.
        /// </summary>
        [SerializeField]
        private MCDVariationScriptableObject _variation753;
        [SerializeField]
        private MCDVariationScriptableObject _variation754;
        [SerializeField]
        private MCDVariationScriptableObject _variation755;
        [SerializeField]
        private MCDVariationScriptableObject _variation756;
        [SerializeField]
        private MCDVariationScriptableObject _variation757;
        [SerializeField]
        private MCDVariationScriptableObject _variation758;
        [SerializeField]
        private MCDVariationScriptableObject _variation759;
        [SerializeField]
        private MCDVariationScriptableObject _variation760;
        [SerializeField]
        private MCDVariationScriptableObject _variation761;
        [SerializeField]
        private MCDVariationScriptableObject _variation765;
        [SerializeField]
        private MCDVariationScriptableObject _variation766;
        [SerializeField]
        private MCDVariationScriptableObject _variation767;
        [SerializeField]
        private MCDVariationScriptableObject _variation768;
        [SerializeField]
        private MCDVariationScriptableObject _variation769;
        [SerializeField]
        private MCDVariationScriptableObject _variation770;
        [SerializeField]
        private MCDVariationScriptableObject _variation771;

        /// <summary>
        /// The properties only read the serialized fields, so the assets can be swapped in the
        /// editor but not replaced from code.
        /// </summary>
        public MCDVariationScriptableObject Variation753 => _variation753;
        public MCDVariationScriptableObject Variation754 => _variation754;
        public MCDVariationScriptableObject Variation755 => _variation755;
        public MCDVariationScriptableObject Variation756 => _variation756;
        public MCDVariationScriptableObject Variation757 => _variation757;
        public MCDVariationScriptableObject Variation758 => _variation758;
        public MCDVariationScriptableObject Variation759 => _variation759;
        public MCDVariationScriptableObject Variation760 => _variation760;
        public MCDVariationScriptableObject Variation761 => _variation761;
        public MCDVariationScriptableObject Variation765 => _variation765;
        public MCDVariationScriptableObject Variation766 => _variation766;
        public MCDVariationScriptableObject Variation767 => _variation767;
        public MCDVariationScriptableObject Variation768 => _variation768;
        public MCDVariationScriptableObject Variation769 => _variation769;
        public MCDVariationScriptableObject Variation770 => _variation770;
        public MCDVariationScriptableObject Variation771 => _variation771;
    }
}
