/*
 * Makes an object wander around its starting point. Each cycle picks a random point within Radius
 * on x and y, moves there through MoveUtils, waits Delay, and starts the next cycle. StartFly
 * captures the centre and starts the cycle, and Stop ends it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class Fly : MonoBehaviour
{
    public float Radius = 1.0f;
    public float Speed = 1.0f;
    public float Delay = 0.5f;
 
    Transform _transform;
    Vector3 _centerPosition;
 
    readonly MoveUtils _moveUtils = new MoveUtils();
 
    public void StartFly()
    {
        _transform = transform;
        _centerPosition = _transform.position;
 
        StartCoroutine(_StartFly());
    }
 
    IEnumerator _StartFly()
    {
        // Targets are drawn from a square around the centre, and z stays at the centre's depth.
        var destination = new Vector3(
            Random.Range(_centerPosition.x - Radius, _centerPosition.x + Radius),
            Random.Range(_centerPosition.y - Radius, _centerPosition.y + Radius),
            _centerPosition.z
            );
 
        // Moves with precision 100, no completion callback and no input blocking.
        yield return _moveUtils.MoveToPosition(_transform, destination, 100f, Speed, null, false);
 
        yield return new WaitForSeconds(Delay);
 
        // Each cycle starts a fresh coroutine; Stop's StopAllCoroutines ends whichever one is
        // running.
        StartCoroutine(_StartFly());
    }
 
    public void Stop()
    {
        StopAllCoroutines();
    }
}
