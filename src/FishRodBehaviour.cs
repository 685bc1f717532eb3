/*
 * Animates the fishing rod. A click aims it toward the pointer, rotates it there in 0.3 s, then
 * extends it 0.75 units along that direction in 1 s. When the extension ends, or StopFishRod is
 * called on a catch, the rod moves back to Position and rotates back to zero. If the boat holds a
 * fish at that point, the rod tells the boat to deliver it. IsMove marks the outgoing trip and
 * IsReturn the way back; Boat reads both to block clicks.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

public class FishRodBehaviour : Reset
{
    public bool IsMove;
    public bool IsReturn;
    public Boat Boat;
    public Transform FishPoint;
    private Camera _mainCamera;
    public Vector3 MoveDirection;
    public Vector3 CurrentMoveVector;
    public float Angle = 0f;

    public override void ResetToDefault()
    {
        IsMove = false;
        IsReturn = false;
        base.ResetToDefault();
    }

    private void OnEnable()
    {
        _mainCamera = Camera.main;
    }

    public void OnClick(PointerEventData data)
    {
        GameManager.Instance.StopSound(SoundType.Farm, 0);
        GameManager.Instance.PlayFarmSound("DropFishRod");
        var pointer = Transform;
        var mousePosition = _mainCamera.ScreenToWorldPoint(data.position);
        // Matching z keeps the direction and angle in the rod's 2D plane.
        mousePosition.z = pointer.position.z;
        MoveDirection = (mousePosition - pointer.position).normalized;

        // Get angle between pointer and mouse position
        var v3 = mousePosition - pointer.position;
        // Vector3.Angle is unsigned (0–180), so the click side sets the sign. For example, if the
        // rod's up is +y, a click straight below gives 180 and maps to 0. A click to the right at
        // 90 gives -90, and one to the left gives 90. The rod then rotates to -Angle on z.
        Angle = Vector3.Angle(v3, pointer.up);
        if (mousePosition.x > pointer.position.x)
        {
            Angle = Angle - 180.0f;
        }
        else
        {
            Angle = 180.0f - Angle;
        }

        IsMove = true;
        // The rotation always starts from zero, not from the current angle.
        StartCoroutine(AnimateRotation(Vector3.zero, new Vector3(0f, 0f, -Angle), 0.3f));
    }

    public void StopFishRod()
    {
        IsMove = false;
        IsReturn = true;
        // Stops any aiming or outgoing animation before the return move begins.
        StopAllCoroutines();
        GameManager.Instance.StopSound(SoundType.Farm, 0);
        GameManager.Instance.PlayFarmSound("GetFishRod");
        StartCoroutine(AnimateMove(Transform.position, Position, 1f, true));
    }

    public void OnRodMoveDone()
    {
        // If the outgoing trip ended without a catch, the return starts. If the return finished,
        // the flag is cleared so clicks work again.
        if (IsMove)
        {
            StopFishRod();
        }
        else if (IsReturn)
        {
            IsReturn = false;
        }
    }

    private IEnumerator AnimateRotation(Vector3 origin, Vector3 target, float duration, bool isReturn = false)
    {
        var journey = 0f;
        var animationCurve = CurvesHolder.GetCurve(CurveType.Move);
        GameManager.BlockInput();
        while (journey <= duration) {
            journey = journey + Time.deltaTime;
            var percent = Mathf.Clamp01(journey / duration);
            var curvePercent = animationCurve.Evaluate(percent);
            Transform.rotation = Quaternion.LerpUnclamped(Quaternion.Euler(origin), Quaternion.Euler(target), curvePercent);
            
            yield return null;
        }
            
        GameManager.UnblockInput();

        // Only StopFishRod sets IsReturn, so after the return rotation this ends the cycle instead
        // of extending the rod again.
        if (IsReturn)
        {
            OnRodMoveDone();
            yield break;
        }

        StartCoroutine(AnimateMove(Transform.position,  Transform.position + MoveDirection * 0.75f, 1f));
    }

    private IEnumerator AnimateMove(Vector3 origin, Vector3 target, float duration, bool isReturn = false)
    {
        var journey = 0f;
        
        GameManager.BlockInput();
        var animationCurve = CurvesHolder.GetCurve(CurveType.FishRod);
        while (journey <= duration) {
            journey = journey + Time.deltaTime;
            var percent = Mathf.Clamp01(journey / duration);
            var curvePercent = animationCurve.Evaluate(percent);
            CurrentMoveVector = Vector3.LerpUnclamped(origin, target, curvePercent);
            transform.position = CurrentMoveVector;
            yield return null;
        }

        // Snaps to the exact target in case the curve does not end at 1.
        transform.position = target;
        GameManager.UnblockInput();

        if (isReturn)
        {
            // The return rotation and the fish delivery start together.
            StartCoroutine(AnimateRotation(Transform.rotation.eulerAngles, Vector3.zero, 0.3f, isReturn));
            if (Boat.IsFishCatch)
            {
                Boat.OnFishCatch();
            }
            yield break;
        }
        OnRodMoveDone();
    }
}
