/*
 * Places the main camera, either by snapping it to one of two preset positions or by stepping it
 * toward a target over several frames and then running an optional callback. MoveCamera and
 * MoveToStart write the shared target field, and the recursive Move coroutine reads it. The camera
 * transform is looked up in Start, so these methods rely on Start having run.
 */
using System;
using System.Collections;
using UnityEngine;
 
public class CameraManager : MonoBehaviour
{
    private Vector3 _movePosition;
 
    private Transform _transform;
    private Camera _camera;
 
    public Vector3 SceneCameraPosition;
    public Vector3 MenuCameraPosition;
    public float Speed = 10;
 
    /// <summary>
    /// Moves toward position at Speed units per second; action runs once the camera is within 0.01
    /// units. A new move replaces one still running, and its action.
    /// </summary>
    public void MoveCamera(Vector3 position, Action action = null)
    {
        _movePosition = position;
        StopAllCoroutines();
        StartCoroutine(Move(action));
    }
 
    private void Start()
    {
        _camera = Camera.main;
        _transform = _camera.GetComponent<Transform>();
    }
    public void SetSceneCamera(Action action = null)
    {
        StopAllCoroutines();
        // Stopping first keeps a running move from pulling the camera away from the snapped
        // position; SetMenuCamera does not stop it.
        _transform.position = SceneCameraPosition;
        if (action != null) action();
    }
    public void SetMenuCamera(Action action = null)
    {
        _transform.position = MenuCameraPosition;
        if (action != null) action();
    }
 
    public void MoveToStart(Action action = null)
    {
        _movePosition = new Vector3(0, 0, -10);
        StopAllCoroutines();
        StartCoroutine(Move(action));
    }
 
    private IEnumerator Move(Action action = null)
    {
        // Each step covers at most Speed * deltaTime, so Speed 10 at 0.02 s moves 0.2 units.
        var position = Vector3.MoveTowards(_transform.position, _movePosition, Speed * Time.deltaTime);
 
        _transform.position = position;
 
        if (Vector3.Distance(_transform.position, _movePosition) < 0.01f)
        {
            if (action != null) action();
 
            yield break;
        }
 
        // Waits about one frame, then yields a nested Move so the next step runs inside this same
        // coroutine.
        yield return new WaitForSeconds(Time.deltaTime);
 
        yield return Move(action);
    }
}
