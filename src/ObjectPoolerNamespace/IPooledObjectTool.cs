/*
 * Hook that is called when the object is spawned from a pool.
 */
namespace ObjectPoolerNamespace
{
    public interface IPooledObjectTool
    {
        void OnObjectSpawn();
    }
}
