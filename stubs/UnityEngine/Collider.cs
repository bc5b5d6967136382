// Stand-in for UnityEngine.Collider (Unity's 3D physics): no physics runs; a collider is a
// component that keeps its trigger flag.
namespace UnityEngine
{
    public class Collider : Behaviour
    {
        public bool isTrigger { get; set; }
    }
}
