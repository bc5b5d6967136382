// Stand-in for Unity's physics layers (UnityEngine.LayerMask): a bit mask over the project's layer names.
namespace UnityEngine
{
    public struct LayerMask
    {
        /// <summary>The project's layers by index, as its tag manager would list them.</summary>
        public static readonly System.Collections.Generic.List<string> Names = new System.Collections.Generic.List<string>
            { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value { get; set; }

        public static int NameToLayer(string layerName) => Names.IndexOf(layerName);

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (var name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer >= 0) mask |= 1 << layer;
            }
            return mask;
        }

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int intVal) => new LayerMask { value = intVal };
    }
}
