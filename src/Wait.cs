/*
 * Invokes OnExecute WaitTime seconds after WaitForSeconds is called, or after enabling when
 * StartOnEnable is set; disabling cancels pending waits.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Wait : MonoBehaviour
{
	public bool StartOnEnable = false;
	public UnityEvent OnExecute;
	public float WaitTime = 0f;

	private void OnEnable()
	{
		if (StartOnEnable)
		{
			WaitForSeconds();
		}
	}

	private void OnDisable()
	{
		StopAllCoroutines();
	}

	public void WaitForSeconds()
	{
		// Each call starts its own timer, so overlapping calls invoke OnExecute once per call.
		StartCoroutine(_WaitForSeconds());
	}

	public IEnumerator _WaitForSeconds()
	{
		yield return new WaitForSeconds(WaitTime);
		OnExecute.Invoke();
	}
}
