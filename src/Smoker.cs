/*
 * Smokes bees away one per click once the smoker has been dropped. Each run takes the next bee
 * from a working copy and plays the smoke in and out around a brief sprite swap. It then sends the
 * bee back to its position and advances progress. After the last bee the smoker moves off.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Smoker : Reset
{	
	public BaseSceneManager SceneManager;
	public List<Reset> BeeList;
	private List<Reset> _beeList;
	public Disolve Smoke;
	public Move MoveScript;
	public SpriteRenderer SmokerSpriteRenderer;
	public Sprite SmokerSprite;	
	public Sprite SmokerActiveSprite;
	private bool _isSmoke;
	private bool _isDrop;

	public void OnDrop() {
		_isDrop = true;
		SmokerSpriteRenderer.enabled = true;
	}

	public void OnClick() {
		if (!_isSmoke && _isDrop) {
			_isSmoke = true;
			StartCoroutine(StartSmoke());
		}
	}

	public override void ResetToDefault() {
		_isDrop = false;
		_isSmoke = false;
		// This is a copy, so removing bees during play leaves BeeList whole for the next reset.
		_beeList = BeeList.ToList();
		SmokerSpriteRenderer.enabled = false;
		SmokerSpriteRenderer.sprite = SmokerSprite;
		Smoke.IsInvertReset = false;
		Smoke.Invert = true;
		Smoke.ResetToDefault();
		foreach (var bee in BeeList) {
			bee.ResetToDefault();
		}
		base.ResetToDefault();
	}

	private IEnumerator StartSmoke() {
		// With no bees left, this ends at once and _isSmoke stays set, so later clicks do nothing
		// until ResetToDefault.
		if (_beeList.Count <= 0) yield break;
		var bee = _beeList.First();
		_beeList.Remove(bee);
		Smoke.StartDisolve();
		Smoke.Invert = true;
		SmokerSpriteRenderer.sprite = SmokerActiveSprite;
		yield return new WaitForSeconds(0.5f);
		SmokerSpriteRenderer.sprite = SmokerSprite;
		yield return new WaitForSeconds(1f);
		bee.GetComponent<Fly>().Stop();
		bee.GetComponent<Move>().StartMove(bee.Position);
		Smoke.Invert = false;
		Smoke.StartDisolve();
		yield return new WaitForSeconds(1.5f);
		_isSmoke = false;
		if (_beeList.Count <= 0) {
			MoveScript.StartMove();
		}
		SceneManager.UpdateProgress();
	}
}
