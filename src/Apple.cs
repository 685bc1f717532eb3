/*
 * Runs an apple's growth sequence: dissolve, a two-second wait, scale up, a one-second wait, then
 * enable the collider so the grown apple can be hit.
 */
using System.Collections;
using UnityEngine;

public class Apple : Reset
{
	public Disolve Disolve;
	public Collider2D Collider2D;
	public Scale ScaleScript;

	public override void ResetToDefault()
	{
		Disolve.ResetToDefault();
		base.ResetToDefault();
	}

	public void Grow()
	{
		StartCoroutine(StartGrow());
	}

	private IEnumerator StartGrow()
	{
		Disolve.StartDisolve();
		yield return new WaitForSeconds(2f);
		
		ScaleScript.ScaleUp();
		yield return new WaitForSeconds(1f);
		
		Collider2D.enabled = true;
	}
}
