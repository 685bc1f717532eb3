using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One pool per prefab: hands out an inactive copy that was given back, or a new copy when there is
/// none. A copy destroyed meanwhile is never handed out again.
/// </summary>
public class ObjectPool
{
    private static readonly Dictionary<PooledObject, ObjectPool> Pools = new Dictionary<PooledObject, ObjectPool>();

    private readonly PooledObject _prefab;
    private readonly Queue<PooledObject> _objects = new Queue<PooledObject>();

    private ObjectPool(PooledObject prefab)
    {
        _prefab = prefab;
    }

    public static ObjectPool GetPool(PooledObject prefab)
    {
        if (!Pools.TryGetValue(prefab, out var pool))
        {
            pool = new ObjectPool(prefab);
            Pools.Add(prefab, pool);
        }
        return pool;
    }

    public PooledObject GetObject()
    {
        while (_objects.Count > 0)
        {
            var item = _objects.Dequeue();
            if (item != null)
            {
                return item;
            }
        }

        var copy = Object.Instantiate(_prefab);
        copy.Pool = this;
        return copy;
    }

    public void ReturnObject(PooledObject item)
    {
        item.gameObject.SetActive(false);
        _objects.Enqueue(item);
    }
}
