/*
 * Keeps a column of caught-fish icons under Transform, with a counter showing how many there are.
 * Add instantiates the icon prefab matching a FishType at the Transform origin. To scroll,
 * MoveDown or MoveUp reparents items onto PlaneTransform and has Plane's Move shift it by
 * ItemSize; OnMoveDone then reparents them back to Transform. Clear destroys all icons and resets
 * the plane.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pairs a BoardShip prefab with the FishType it shows; Serializable so lists of it appear in the
/// inspector.
/// </summary>
[System.Serializable]
public class FishListItem
{
    public BoardShip Item;
    public FishType Type;
}

public class FishList : MonoBehaviour
{
    public TextMesh CounterText;
    public List<BoardShip> Items;
    public List<FishListItem> FishItems;
    public Move Plane;
    public Transform Transform;
    public Transform PlaneTransform;
    public Transform FishPoint;
    public Transform FishFlipPoint;
    public float ItemSize = .2f;

    private void Awake()
    {
        
    }

    public void Clear()
    {
        // Items is emptied first so the counter at the end reads 0.
        Items.Clear();
        foreach (Transform child in Transform)
        {
            // The plane is a child of Transform and is kept; its own children are destroyed next.
            if (child != PlaneTransform)
            {
                Destroy(child.gameObject);
            }
        }

        foreach (Transform child in PlaneTransform)
        {
            Destroy(child.gameObject);
        }
        PlaneTransform.localPosition = Vector3.zero;
        
        UpdateCounterText();
    }

    public Vector3 GetFishPosition()
    {
        var position = Transform.position;
        position.z--;
        return position;
    }

    public void ActivateFishes()
    {
        foreach (var fishListItem in Items)
        {
            fishListItem.Activate();
        }
    }

    public void Add(FishType fishType)
    {
        // First throws if FishItems has no entry for this type.
        var asset = Instantiate(FishItems.First(x => x.Type == fishType).Item, Transform);
        // Boat calls MoveDown before Add, so earlier icons have already shifted down by ItemSize
        // when the new icon is placed at the origin.
        asset.transform.localPosition = Vector3.zero;
        asset.gameObject.SetActive(true);
        
        Items.Add(asset);
        
        UpdateCounterText();
    }

    public void Remove(BoardShip item)
    {
        MoveUp(item);
        UpdateCounterText();
    }

    public void MoveDown()
    {
        foreach (var item in Items)
        {
            // Items ride on the plane during the move, and OnMoveDone returns them to Transform.
            item.Transform.SetParent(PlaneTransform);
        }
        
        var pos = PlaneTransform.position;
        pos.y -= ItemSize;
        Plane.StartMove(pos);
    }

    public void MoveUp(BoardShip removedItem = null)
    {
        if (removedItem != null)
        {
            // Only items before the removed one travel with the plane. For example, with [A, B, C]
            // and B removed, only A is reparented, and the plane moves up by ItemSize.
            var isNext = false;
            foreach (var item in Items)
            {
                if (item == removedItem)
                {
                    isNext = true;
                }

                if (isNext)
                    break;

                item.Transform.SetParent(PlaneTransform);
            }
            
            // The removed item leaves Items but is not destroyed here.
            Items.Remove(removedItem);
        }
        else
        {
            foreach (var item in Items)
            {
                item.Transform.SetParent(PlaneTransform);
            }    
        }
        
        var pos = PlaneTransform.position;
        pos.y += ItemSize;
        Plane.StartMove(pos);
    }

    public void OnMoveDone()
    {
        foreach (var item in Items)
        {
            item.Transform.SetParent(Transform);
        }
    }

    private void UpdateCounterText()
    {
        CounterText.text = Items.Count.ToString();
    }
}
