/*
 * Plays a curve-shaped tween of position, rotation or scale on this object between two vectors,
 * and can play it back the other way. Move toggles between the forward and reverse runs using a
 * flag that records which direction played last. Each run stops any tween already running and
 * starts one coroutine that advances once per frame. If IsBlockInput is set, the run blocks input
 * through GameManager and unblocks it when the run completes.
 */
using System.Collections;
using UnityEngine;
 
public class AnimationCurveBehaviour : MonoBehaviour
{
    public AnimationCurve animationCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
    public float Duration = 1.0f;
    public AnimationCurveType Type;
    public Vector3 Origin, Target;
    public bool IsUseLocalSpace;
    public bool IsBlockInput = true;
 
    /// <summary>
    /// Starts true so that the first Move plays forward, from Origin to Target.
    /// </summary>
    private bool _isRevert = true;
    Transform _transform;
 
    private void Awake()
    {
        _transform = transform;
    }
 
    public void Move()
    {
        if (_isRevert) StartAnimate();
        else Revert();
    }
 
    public void StartAnimate()
    {
        // An inactive object cannot start coroutines, so the call is ignored and the direction
        // flag stays as it was.
        if (!gameObject.activeSelf) return;
 
        _isRevert = false;
 
        // Only one tween drives the transform at a time; the new run starts from wherever the
        // stopped one left it.
        StopAllCoroutines();
        StartCoroutine(StartAnimate(Origin, Target, Duration));
    }
 
    public void Revert()
    {
        if (!gameObject.activeSelf) return;
 
        _isRevert = true;
 
        StopAllCoroutines();
        StartCoroutine(StartAnimate(Target, Origin, Duration));
    }
 
    private IEnumerator StartAnimate(Vector3 origin, Vector3 target, float duration)
    {
        float journey = 0f;
        if (IsBlockInput) GameManager.BlockInput();
        // The loop test is <=, so the last frame samples the curve at the clamped end. With
        // duration 1 and 0.4 s frames, journey goes 0.4, 0.8, 1.2, which gives fractions 0.4, 0.8
        // and 1.0, and then the loop exits.
        while (journey <= duration)
        {
            journey = journey + Time.deltaTime;
            float curvePercent = GetCurvePercent(journey, duration, animationCurve);
            switch (Type)
            {
                case AnimationCurveType.Position:
                    // LerpUnclamped lets curve values outside 0..1 overshoot past either endpoint.
                    var position = Vector3.LerpUnclamped(origin, target, curvePercent);
                    if (IsUseLocalSpace)
                        _transform.localPosition = position;
                    else
                        _transform.position = position;
                    break;
                case AnimationCurveType.Rotation:
                    // Origin and Target are read as Euler angles here and converted to quaternions
                    // before interpolating.
                    var rotation = Quaternion.LerpUnclamped(Quaternion.Euler(origin), Quaternion.Euler(target), curvePercent);
                    if (IsUseLocalSpace)
                        _transform.localRotation = rotation;
                    else
                        _transform.rotation = rotation;
                    break;
                case AnimationCurveType.Scale:
                    var scale = Vector3.LerpUnclamped(origin, target, curvePercent);
                    // Scale is always set in local space, whatever IsUseLocalSpace says.
                    _transform.localScale = scale;
                    break;
            }
            yield return null;
        }
        if (IsBlockInput) GameManager.UnblockInput();
    }
 
    private float GetCurvePercent(float journey, float duration, AnimationCurve curve)
    {
        var delta = Mathf.Clamp01(journey / duration);
        var value = curve.Evaluate(delta);
        return value;
    }
}
