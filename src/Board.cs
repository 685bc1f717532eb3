/*
 * Looks up board fish items by FishType. It can return an item's transform, switch on every item's
 * 2D box collider, or activate one item and then ask the scene manager to update progress.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Board : Reset
{
    public BaseSceneManager SceneManager;
    public List<FishItem> FishItems;
    
    public Transform GetItemPosition(FishType type)
    {
        // First throws if no item has this type, so every FishType passed in needs an entry in
        // FishItems.
        var item = FishItems.First(x => x.Type == type);
        return item.Transform;
    }

    public void ActivateColliders()
    {
        foreach (var fishItem in FishItems)
        {
            fishItem.BoxCollider2D.enabled = true;
        }
    }

    public override void ResetToDefault()
    {
        base.ResetToDefault();
    }

    public void Activate(FishType type)
    {
        var item = FishItems.First(x => x.Type == type);
        // Activation is skipped for an item that is already active, but progress is still reported
        // on every call.
        if (!item.IsActive)
        {
            item.Activate();
        }
        
        SceneManager.UpdateProgress();
    }
}
