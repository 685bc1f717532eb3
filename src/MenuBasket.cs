/*
 * Holds a menu basket whose content objects are keyed by shop item type. SetItem shows the entries
 * whose type matches and hides all others, and StartMove sends the basket to a given point.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class BaksetItem
{
	public ShopItemType Type;
	public GameObject Content;

	public void Activate(bool isActivate)
	{
		Content.gameObject.SetActive(isActivate);
	}
}

public class MenuBasket : Reset
{
	public Move MoveScript;
	public List<BaksetItem> ContentItems;

	public void SetItem(ShopItemType type)
	{
		foreach (var item in ContentItems)
		{
			item.Activate(item.Type == type);
		}
	}

	public void SetParent(Transform parent)
	{
		Transform.SetParent(parent);
	}

	public void StartMove(float x, float y, float z)
	{
		MoveScript.StartMove(new Vector3(x, y, z));
	}
}
