/*
 * Makes a ladybird count once when tapped. It reports progress, flips horizontally, flies back to
 * its reset position and deactivates after two seconds. _isClick blocks repeat taps until the
 * Reset component's event clears it.
 */
using System.Collections;
using UnityEngine;

public class LadyBird : MonoBehaviour
{
	public BaseSceneManager SceneManager;
	public Reset Reset;
	public Move MoveScript;

	private Transform _transform;
	private bool _isClick;
	
	private void Awake()
	{
		_transform = transform;

		Reset.OnReset.AddListener(ResetToDefault);
	}

	private void ResetToDefault()
	{
		_isClick = false;
	}

	public void Return()
	{
		if (_isClick)
		{
			return;
		}
		
		SceneManager.UpdateProgress();
		_isClick = true;

		var scale = _transform.localScale;
		scale.x *= -1;
		_transform.localScale = scale;

		MoveScript.StopMove();
		MoveScript.StartMove(Reset.Position);
		StartCoroutine(Disable());
	}

	private IEnumerator Disable()
	{
		yield return new WaitForSeconds(2f);
		gameObject.SetActive(false);
	}
}
