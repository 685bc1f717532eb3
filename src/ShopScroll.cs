/*
 * Lets the player drag a transform sideways. OnBeginDrag records the pointer's world position, and
 * each OnDrag moves the transform's x by the pointer's world x change times Speed. OnEndDrag
 * clears the record and raises OnEndDragEvent, which ShopManager listens to in order to snap to a
 * page.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class ShopScroll : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public float Speed = 1;
    /// <summary>
    /// Listeners are added from code, as ShopManager does in its Start.
    /// </summary>
    [HideInInspector] public UnityEvent OnEndDragEvent;
    public Transform Transform;

    private Vector3 _lastDragPosition = Vector3.zero;
    private Camera _camera;
    private float _startX;
    private float _endX;
    private bool _isReturn;

    public float smoothTime = 0.3f;
    private Vector3 velocity = Vector3.zero;

    private void Start()
    {
        _camera = Camera.main;
        // Replaces any Transform set in the Inspector with this object's own transform.
        Transform = GetComponent<Transform>();
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_isReturn)
        {
            return;
        }

        Vector3 position = Transform.position;
        Vector3 currentPosition = GetCurrentWorldPosition(eventData);
        // A pointer moving from world x 1.2 to 1.5 with Speed 2 shifts the transform 0.6 to the
        // right. The stored position is then updated, so the next event moves only by its own
        // delta.
        float difX = -1 * (_lastDragPosition.x - currentPosition.x);
        position.x += difX * Speed;
        SetX(Transform, position);
        _lastDragPosition = currentPosition;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        _lastDragPosition = GetCurrentWorldPosition(eventData);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // OnBeginDrag sets this again before the next drag, so the zero is never used as a start
        // point.
        _lastDragPosition = Vector3.zero;
        OnEndDragEvent.Invoke();
    }

    private Vector3 GetCurrentWorldPosition(PointerEventData eventData)
    {
        return _camera.ScreenToWorldPoint(eventData.position);
    }

    private System.Collections.IEnumerator Return(Vector3 targetPosition, bool isReturnToStart)
    {
        Debug.Log(targetPosition);
        targetPosition.z = Transform.position.z;
        Vector3 newPosition = Vector3.SmoothDamp(Transform.position, targetPosition, ref velocity, smoothTime);

        SetX(Transform, newPosition);

        yield return new WaitForSeconds(Time.deltaTime);

        if (Transform.position.x - targetPosition.x <= 0.01f)
        {
            if (isReturnToStart)
            {
                targetPosition.x = _startX;
            }
            else
            {
                targetPosition.x = _endX;
            }
            SetLocalX(Transform, targetPosition);
            _isReturn = false;
        }
        else
        {
            StartCoroutine(Return(targetPosition, isReturnToStart));
        }
    }

    /// <summary>
    /// Only x changes; y and z keep their current world values.
    /// </summary>
    private void SetX(Transform objTransform, Vector3 position)
    {
        Vector3 objPosition = objTransform.position;
        objPosition.x = position.x;
        objTransform.position = objPosition;
    }

    private void SetLocalX(Transform objTransform, Vector3 position)
    {
        Vector3 objPosition = objTransform.localPosition;
        objPosition.x = position.x;
        objTransform.localPosition = objPosition;
    }
}
