/*
 * A pooled bubble that picks a random sprite and a speed between MinSpeed and MaxSpeed on each
 * enable. It drifts upward step by step until it touches a collider tagged Destroy, then returns
 * itself to the pool.
 */
using System.Collections;
using UnityEngine;

public class Bubble : PooledObject
{
    private Transform _transform;
    public Sprite[] Sprites;
    public SpriteRenderer SpriteRenderer;
    public float MaxSpeed = .5f;
    public float MinSpeed = .1f;
    private float _speed;

    private void Start()
    {
        _transform = transform;
    }

    private void OnEnable()
    {
        SpriteRenderer.sprite = Sprites[Random.Range(0, Sprites.Length)];
        // Stops a loop left over from a previous use before a fresh one starts.
        StopAllCoroutines();
        
        // OnEnable can run before Start, so the transform is cached here as well.
        if (!_transform)
        {
            _transform = transform;
        }
        
        _speed = Random.Range(MinSpeed, MaxSpeed);
        StartCoroutine(MoveUp());
    }

    private void OnDisable()
    {
        StopAllCoroutines();
    }

    private IEnumerator MoveUp()
    {
        _transform.Translate(Vector3.up * Time.deltaTime * _speed);
        yield return new WaitForSeconds(Time.deltaTime);
        // Each step starts a new coroutine instead of looping; disabling the bubble ends the
        // chain.
        StartCoroutine(MoveUp());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Destroy"))
        {
            ReturnToPool();
        }
    }
}
