/*
 * Receives items dropped on its Dropzone and flies each one into the next free slot: first to
 * MovePosition, then onto the slot's position and rotation, with input blocked during the flight.
 * The slot list is rebuilt from Items on every reset. The _isMove flag and the input block keep a
 * second drop from starting while one is in flight. Progress is reported to SceneManager only when
 * the flight ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Basket : MonoBehaviour
{
    public GameObject Arrow;
    public List<Reset> Items;
    public Dropzone Dropzone;
    public Reset Reset;
    public BaseSceneManager SceneManager;
    public Transform MovePosition;

    private List<Transform> _items;
    private AnimationCurve _moveCurve;
    private AnimationCurve _rotationCurve;
    private bool _isMove;

    private void Start()
    {
        _moveCurve = CurvesHolder.GetCurve(CurveType.Move);
        _rotationCurve = CurvesHolder.GetCurve(CurveType.Rotation);

        Dropzone.OnDropEvent.AddListener(OnDrop);
        Reset.OnReset.AddListener(ResetToDefault);
        // Builds the slot list at start so the first drop has targets even before any reset event.
        this.ResetToDefault();
    }

    public void ActivateArrow()
    {
        Arrow.gameObject.SetActive(true);
    }

    public void DeactivateArrow()
    {
        Arrow.gameObject.SetActive(false);
    }

    public void ResetToDefault()
    {
        this.DeactivateArrow();
        // A fresh list of the slot transforms, which OnDrop consumes from the front.
        _items = Items.Select(x => x.transform).ToList();
        _isMove = false;
    }

    private void OnDrop()
    {
        if (GeneralSettings.IsBlockInput)
        {
            return;
        }
        // Drops that arrive during a flight are ignored rather than queued.
        if ( _isMove)
        {
            return;
        }
        this.DeactivateArrow();
        if (Dropzone.DragItem == null)
        {
            Debug.Log("DragItem is null");
            return;
        }
        if (_items.Count > 0)
        {
            var firstItem = _items.First();
            // The last slot is never removed, so once the others are used every further drop lands
            // on it.
            if (_items.Count > 1)
            {
                _items.Remove(firstItem);
            }
            GameManager.BlockInput();
            _isMove = true;
            Dropzone.DragItem.OnSccessfullDropEvent.Invoke();
            StartCoroutine(MoveToBasket(Dropzone.DragItem.Transform, firstItem, 1));
        }
    }

    private IEnumerator MoveToBasket(Transform objectTransform, Transform target, float duration)
    {
        // Two legs of 0.3 s each, so a drop takes about 0.6 s before input is unblocked and
        // progress counts.
        yield return this.AnimateMove(objectTransform, MovePosition, 0.3f);
        yield return this.AnimateMoveAndRotation(objectTransform, target, 0.3f);
        GameManager.UnblockInput();
        SceneManager.UpdateProgress();
        _isMove = false;
    }

    private IEnumerator AnimateMove(Transform objectTransform, Transform target, float duration)
    {
        float journey = 0f;
        var originPosition = objectTransform.position;
        var targetPosition = target.position;

        // Percent is clamped to 1, so the last pass sets the curve's end value even if journey
        // overshoots duration. LerpUnclamped lets curve values outside 0..1 carry the object past
        // either end.
        while (journey <= duration)
        {
            journey += Time.deltaTime;
            float percent = Mathf.Clamp01(journey / duration);
            float curvePercent = _moveCurve.Evaluate(percent);

            objectTransform.position = Vector3.LerpUnclamped(originPosition, targetPosition, curvePercent);

            yield return null;
        }
    }

    private IEnumerator AnimateMoveAndRotation(Transform objectTransform, Transform target, float duration)
    {
        float journey = 0f;
        var originPosition = objectTransform.position;
        var targetPosition = target.position;

        // Both rotations are captured once, so the slerp runs between fixed ends and not from the
        // changing current rotation.
        var originRotation = Quaternion.Euler(objectTransform.rotation.eulerAngles);
        var targetRotation = Quaternion.Euler(target.rotation.eulerAngles);

        while (journey <= duration)
        {
            journey += Time.deltaTime;
            float percent = Mathf.Clamp01(journey / duration);
            // On this leg the rotation curve drives both the turn and the move.
            float curvePercent = _rotationCurve.Evaluate(percent);

            objectTransform.rotation = Quaternion.SlerpUnclamped(originRotation, targetRotation, curvePercent);
            objectTransform.position = Vector3.LerpUnclamped(originPosition, targetPosition, curvePercent);

            yield return null;
        }
    }
}
