/*
 * Models one hive. Once activated, it starts its ScaleScript and waits for a click. The click
 * swaps to the open sprite, shows the honeycomb and advances scene progress. ActivateHoneyComb
 * later makes that comb draggable.
 */
using UnityEngine;

public class Hive : Reset
{	
	public BaseSceneManager SceneManager;
	public SpriteRenderer SpriteRenderer;
	public Sprite HiveSprite;
	public Sprite OpenHiveSprite;
	public Reset HoneyComb;
	public Scale ScaleScript;
	private bool _isHiveActive;
	private bool _isHiveCombActive;

	public override void ResetToDefault()
	{
		_isHiveCombActive = false;
		_isHiveActive = false;
		HoneyComb.ResetToDefault();
		SpriteRenderer.sprite = HiveSprite;
		base.ResetToDefault();
	}

	public void ActivateHive()
	{
		_isHiveActive = true;
		ScaleScript.StartScale();
	}

	public void ActivateHoneyComb()
	{
		HoneyComb.GetComponent<DragBehaviour>().enabled = true;
	}

	public void OnClick()
	{
		// This goes on only when the hive is active and its comb not yet shown, so a hive opens
		// once per reset.
		if ((_isHiveActive && _isHiveCombActive) || !_isHiveActive) {
			return;
		}

		Singleton<GameManager>.Instance.PlayFarmSound("OpenHive");
		GetComponent<BoxCollider2D>().enabled = false;
		ScaleScript.Stop();
		Transform.localScale = Scale;
		SpriteRenderer.sprite = OpenHiveSprite;
		SceneManager.UpdateProgress();
		HoneyComb.gameObject.SetActive(true);
		_isHiveCombActive = true;
	}
}
