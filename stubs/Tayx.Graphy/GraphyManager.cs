// Stand-in for Tayx Graphy (the on-screen FPS, RAM and audio graphs): only the module enums that the game's Graphy UI interfaces name.
namespace Tayx.Graphy
{
    public class GraphyManager : UnityEngine.MonoBehaviour
    {
        public enum ModuleState { FULL, TEXT, BASIC, BACKGROUND, OFF }

        public enum ModulePosition { TOP_RIGHT, TOP_LEFT, BOTTOM_RIGHT, BOTTOM_LEFT, FREE }
    }
}
