using UnityEngine;

/// <summary>
/// An object handed out by an ObjectPool, which it goes back to instead of being destroyed.
/// </summary>
public class PooledObject : MonoBehaviour
{
    public ObjectPool Pool { get; set; }

    public void SetParent(Transform parent)
    {
        transform.SetParent(parent);
    }

    public void ReturnToPool()
    {
        Pool.ReturnObject(this);
    }
}
