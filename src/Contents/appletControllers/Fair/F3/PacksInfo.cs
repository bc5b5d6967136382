/*
 * Holds inspector-edited data for packs, each listing the objects and painting options offered and
 * the solution for each box. A painter layer offers several patterns and colours, while a solution
 * layer fixes one pattern and one colour. A box solution pairs one object with its array of
 * solution layers. The structs expose serialized private fields through properties without
 * setters, so the values come from the inspector.
 */
namespace Contents.AppletControllers.Fair.F3 {
using UnityEngine;

public class PacksInfo : MonoBehaviour {
    [SerializeField, Header("Packs")]
    private Pack[] _packs = default;
    public Pack[] Packs => _packs;

    [System.Serializable]
    public struct PainterLayer {
        [SerializeField]
        private Elements.Patterns[] _layerPatterns;
        public Elements.Patterns[] LayerPatterns => _layerPatterns;

        [SerializeField]
        private Elements.Colors[] _layerColors;
        public Elements.Colors[] LayerColors => _layerColors;
    }

    [System.Serializable]
    public struct SolutionLayer {
        [SerializeField]
        private Elements.Patterns _layerPattern;
        public Elements.Patterns LayerPattern => _layerPattern;

        [SerializeField]
        private Elements.Colors _layerColor;
        public Elements.Colors LayerColor => _layerColor;
    }

    [System.Serializable]
    public struct BoxSolution {
        [SerializeField]
        private Elements.Objects _object;
        public Elements.Objects Object => _object;

        [SerializeField]
        private SolutionLayer[] _solutionLayers;
        public SolutionLayer[] SolutionLayers => _solutionLayers;
    }

    /// <summary>
    /// The properties return the serialized arrays themselves, so any change made through them
    /// alters the pack data.
    /// </summary>
    [System.Serializable]
    public struct Pack {
        [SerializeField]
        private BoxSolution[] _boxesSolution;
        public BoxSolution[] BoxesSolution => _boxesSolution;

        [SerializeField]
        private Elements.Objects[] _avaliableObjects;
        public Elements.Objects[] AvaliableObjects => _avaliableObjects;

        [SerializeField]
        private PainterLayer[] _avaliablePaintingOptions;
        public PainterLayer[] AvaliablePaintingOptions => _avaliablePaintingOptions;
    }
}

}
