/*
 * Accepts items dropped through the UI event system once input is unblocked, the drop limit allows
 * it and the types match. A match records the item, may reparent and move it, fires OnDropEvent
 * and then tells the item it landed. Any refusal calls the item's OnDropFailed, and Reset sets the
 * count back so the zone can take drops again.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Dropzone : MonoBehaviour, IDropHandler
{
    public int MaxDropCount;
    public DragBehaviour DragItem;
    public bool UseDropPosition = true;
    public bool UseLocalPosition;
    public bool IsSetParent;
    public Vector3 DropPosition;
    public bool DestroyDragItemOnReset;
    public DropzoneType Type;
    public UnityEvent OnDropEvent;

    private int _currentDropCount = 0;
    private Transform _transform;

    public void Reset()
    {
        if (DestroyDragItemOnReset)
        {
            DestroyDragItem();
        }

        DragItem = null;
        _currentDropCount = 0;
    }

    private void Awake()
    {
        _transform = GetComponent<Transform>();
    }

    public void OnDrop(PointerEventData eventData)
    {
        // While input is blocked the drop is ignored, and the item's OnDropFailed is not called.
        if (GeneralSettings.IsBlockInput) { return; }

        Debug.Log(eventData.pointerDrag.name + "was dropped on " + gameObject.name);

        DragBehaviour dragItem = eventData.pointerDrag.GetComponent<DragBehaviour>();

        if (dragItem == null)
        {
            return;
        }

        // A MaxDropCount of 0 means no limit. With 2, the third accepted drop fails until Reset
        // clears the count. A drag that never started is also refused.
        if (!dragItem.IsDragStarted || (MaxDropCount != 0 && _currentDropCount >= MaxDropCount))
        {
            dragItem.OnDropFailed();
            return;
        }

        // Items typed Ignore are always refused. A zone typed All takes any other type; otherwise
        // the two types must be equal.
        if (dragItem.Type != DropzoneType.Ignore)
        {
            if (Type == DropzoneType.All || dragItem.Type == Type)
            {
                OnCorrectTarget(dragItem);
                return;
            }
        }

        dragItem.OnDropFailed();
    }

    private void OnCorrectTarget(DragBehaviour item)
    {
        _currentDropCount++;

        // Only the latest item is kept, even when MaxDropCount allows several.
        DragItem = item;

        if (IsSetParent)
        {
            DragItem.Transform.SetParent(transform);
        }

        if (UseDropPosition)
        {
            if (UseLocalPosition)
            {
                // Here DropPosition is an offset from the zone's world position; in the else
                // branch it is an absolute world position.
                DragItem.Transform.position = _transform.position + DropPosition;
            }
            else
            {
                DragItem.Transform.position = DropPosition;
            }
        }

        OnDropEvent.Invoke();
        item.OnSccessfullDrop();
    }

    public void SetActiveDragItem(bool isActive)
    {
        if (DragItem != null)
        {
            DragItem.gameObject.SetActive(isActive);
        }
    }

    public void DestroyDragItem()
    {
        if (DragItem)
        {
            Destroy(DragItem.gameObject);
        }
    }
}
