using System.Collections.Generic;
using System.Reflection;
using ObjectPoolerNamespace;
using UnityEngine;
using Xunit;

public class RootTests
{
    public RootTests()
    {
        Runtime.Reset();
    }

    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    [Fact]
    public void Object_pooler_hands_out_and_takes_back_objects()
    {
        var prefab = new GameObject("Bubble");
        var pooler = new GameObject("Pooler").AddComponent<ObjectPoolerTool>();
        var pool = new ObjectPoolerTool.Pool { _tag = "Red", _prefab = prefab, _size = 2 };
        Set(pooler, "_pools", new List<ObjectPoolerTool.Pool> { pool });
        Runtime.RunFrames(1);

        Assert.Equal(2, pool._objectPool.Count);
        Assert.All(pool._objectPool, o => Assert.False(o.activeSelf));

        var first = pooler.SpownFromPool("Red", new Vector3(1, 2, 0), Quaternion.identity, false);
        Assert.True(first.activeSelf);
        Assert.Equal(new Vector3(1, 2, 0), first.transform.position);
        Assert.Single(pool._objectPool);

        pooler.Despawn("Red", first);
        Assert.False(first.activeSelf);
        Assert.Equal(2, pool._objectPool.Count);
        Assert.Null(pooler.SpownFromPool("Green", Vector3.zero, Quaternion.identity));
    }
}
