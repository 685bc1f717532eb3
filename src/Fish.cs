/*
 * A swimming fish that moves along MoveDirection at a random speed between 0.5 and 0.8, set on
 * each enable. Touching a Respawn-tagged collider returns it to the boat's spawn pool and resets
 * it. Touching the rod disables its collider and hands it to Boat.CatchFish, which calls Stop to
 * end the movement.
 */
using System.Collections;
using UnityEngine;

public class Fish: Reset
{
    private Transform _transform;
    public Boat Boat;
    public BoxCollider2D BoxCollider2D;
    public FishType Type;
    public bool IsFlip;
    
    public Vector3 MoveDirection = Vector3.left;
    public float Speed = .1f;

    private void OnEnable()
    {
        Speed = Random.Range(0.5f, 0.8f);
        _transform = transform;
        StartCoroutine(Move());
    }
    
    public void StartMove()
    {
        // StartCoroutine needs an active GameObject, so hidden fish are skipped.
        if (!gameObject.activeSelf)
            return;
        
        StartCoroutine(Move());
    }

    private IEnumerator Move()
    {
        _transform.Translate(MoveDirection * Time.deltaTime * Speed);
        yield return new WaitForSeconds(Time.deltaTime);
        StartCoroutine(Move());
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.CompareTag("Respawn"))
        {
            Boat.AddFish(this);
            ResetToDefault();
        }
        else if (collision.CompareTag("FishRod"))
        {
            // The collider is off before the boat decides; Boat turns it back on if another fish
            // is already held.
            BoxCollider2D.enabled = false;
            Boat.CatchFish(this);
        }
    }
    
    public void Stop()
    {
        StopAllCoroutines();
    }
}
