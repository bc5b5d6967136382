// Stands in for UnityEngine.Collider2D (Unity's 2D physics): no physics runs; a collider is a component that keeps its flags.
namespace UnityEngine
{
    public class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
    }
}
