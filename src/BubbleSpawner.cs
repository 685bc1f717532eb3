/*
 * Spawns pooled bubbles as children of this object, each at a random x between MinX and MaxX, y -1
 * and z -3. It waits a random MinSpawnTime–MaxSpawnTime interval between spawns. Disabling the
 * spawner runs ResetToDefault, which destroys every spawned child.
 */
using System.Collections;
using UnityEngine;

public class BubbleSpawner : Reset
{
    public Bubble BubblePrefab;
    public float MinSpawnTime;
    public float MaxSpawnTime;
    public float MaxX;
    public float MinX;
    
    private Transform _transform;
    private ObjectPool _objectPool;
    
    private void OnEnable()
    {
        _objectPool = ObjectPool.GetPool(BubblePrefab);
        _transform = transform;
        StartCoroutine(Spawn());
    }

    private void OnDisable()
    {
        ResetToDefault();
    }

    private IEnumerator Spawn()
    {
        var item = _objectPool.GetObject();
        item.SetParent(_transform);
        item.transform.position = new Vector3(Random.Range(MinX, MaxX), -1f, -3f);
        item.gameObject.SetActive(true);
        yield return new WaitForSeconds(Random.Range(MinSpawnTime, MaxSpawnTime));
        StartCoroutine(Spawn());
    }
    
    public override void ResetToDefault()
    {
        foreach (Transform child in transform)
        {
            // Spawned bubbles are destroyed here, not returned to the pool.
            Destroy(child.gameObject);
        }
        
        base.ResetToDefault();
    }
}
