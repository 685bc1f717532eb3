/*
 * Drives a draggable shovel through a dig-and-pour cycle. Dragging it onto a Hole trigger starts
 * Dig, which plays the dig animation and polls until a state tagged Dirt. The shovel then becomes
 * dirty, fires both dig-done events and switches its drop type to Hole. Dragging the dirty shovel
 * onto an Earth trigger starts Throw, which tweens it to that dropzone's configured position and
 * scale, fires the dropzone's drop event and deactivates the shovel. Re-enabling a dirty shovel
 * clears it and moves it back, and End sends it along the closing path.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class GameObjectEvent : UnityEvent<GameObject>
{
}

[Serializable]
public class ShovelDropzone
{
	public GameObject Dropzone;
	public Vector3 Position;
}

public class Shovel : MonoBehaviour
{
	public List<ShovelDropzone> Dropzones;
	public GameObject[] EarthHint;
	public Move MoveScript;
	public Animator Animator;
	public Collider2D Collider2D;
	public DragBehaviour DragBehaviour;
	public Move EndMoveScript;
	public UnityEvent OnDigDone;
	public GameObjectEvent OnDigDoneWithGameObject;

	private Transform _transform;
	private AnimationCurve _curve;

	private bool _isDrag;
	private bool _isDirt;
	private bool _isEnd;

	private bool _isCheckAnimation;
	private bool _isThrowStarted;
	private bool _isDig;
	
	private void Awake()
	{
		_transform = transform;
		// This curve shapes the MoveAndScale tween.
		_curve = CurvesHolder.GetCurve(CurveType.Move);
	}

	void OnEnable()
	{
		DragBehaviour.BlockDrag = false;
		
		// Only a dirty shovel runs this block: it clears the dirt, restores the Ignore drop type
		// and the collider, and moves back, using EndMoveScript once End has been called.
		if (_isDirt)
		{
			DragBehaviour.Type = DropzoneType.Ignore;
			_isDirt = false;
			Animator.SetTrigger("IsClear");
			
			Singleton<GameManager>.Instance.PlayFarmSound("HandWithShovel", 2);
			
			Collider2D.enabled = true;

			if (_isEnd)
			{
				EndMoveScript.enabled = true;
				EndMoveScript.StartMove();
			}
			else
			{
				MoveScript.StartMove();
			}
		}
	}

	public void End()
	{
		_isEnd = true;
		// Clearing _isDirt before SetActive(true) keeps OnEnable from starting its own return
		// move.
		_isDirt = false;
		Collider2D.enabled = false;
          
		// Disabling does not stop the move back that OnEnable may have just started.
		MoveScript.StopMove();
		MoveScript.enabled = false;
		DragBehaviour.enabled = false;
		
		gameObject.SetActive(true);
		
		EndMoveScript.enabled = true;
		EndMoveScript.StartMove();
	}

	public void Drag(bool isDrag)
	{
		_isDrag = isDrag;
		
		foreach (var hint in EarthHint)
		{
			// Earth hints show only while a dirty shovel is being dragged.
			hint.SetActive(_isDrag && _isDirt);
		}
	}

	void OnTriggerEnter2D(Collider2D other)
	{
		// A clean shovel digs when dragged into a hole; a dirty one pours when it enters earth,
		// and _isThrowStarted blocks a second pour.
		if (_isDrag && other.gameObject.CompareTag("Hole") && !_isDirt)
		{
			StartCoroutine(Dig(other));
		}

		if (other.CompareTag("Earth") && _isDirt && !_isThrowStarted)
		{
			_isThrowStarted = true;
			StartCoroutine(Throw(other));
		}
	}

	void OnTriggerExit2D(Collider2D other)
	{
		// This branch acts only when no dig is running, no dirt is held and no pour is under way;
		// it restores dragging, and sends the shovel back if it was already released.
		if (other.gameObject.CompareTag("Hole") && !_isDirt && !_isDig && !_isThrowStarted)
		{
			StopAllCoroutines();
			
			DragBehaviour.BlockDrag = false;
			Collider2D.isTrigger = false;
			_isCheckAnimation = false;

			if (Animator.GetBool("IsDig"))
			{
				Animator.SetBool("IsDig", false);
			}

			if (!_isDrag && !DragBehaviour.IsReturnOnFail)
			{
				DragBehaviour.Return();
			}
			
			DragBehaviour.IsReturnOnFail = true;
		}

		// Leaving earth without pouring re-enables dragging and the animator.
		if (other.CompareTag("Earth") && _isDirt && !_isThrowStarted && !_isDig)
		{
			_isDrag = false;
			DragBehaviour.BlockDrag = false;

			DragBehaviour.enabled = true;
			Animator.enabled = true;
			
			DragBehaviour.IsReturnOnFail = true;
		}
	}

	IEnumerator Throw(Collider2D other)
	{
		DragBehaviour.enabled = false;
		DragBehaviour.BlockDrag = true;
		
		Animator.enabled = false;
		DragBehaviour.IsReturnOnFail = false;
		
		var dropzone = other.GetComponent<Dropzone>();

		// The target stays at zero unless a Dropzones entry matches the touched object; if several
		// match, the last one wins.
		var movePosition = Vector3.zero;

		foreach (var dropzoneItem in Dropzones)
		{
			if (dropzoneItem.Dropzone == other.gameObject)
			{
				movePosition = dropzoneItem.Position;
			}
		}
		
		Debug.Log($"{movePosition.x},{movePosition.y},{movePosition.z}");
          
		// Input stays blocked for the half-second tween.
		yield return MoveAndScale(_transform, movePosition, 0.5f);

		Debug.Log("Move done");
		
		DragBehaviour.IsReturnOnFail = true;
		// The dropzone receives this shovel's drag before its drop event fires.
		dropzone.DragItem = DragBehaviour;
		dropzone.OnDropEvent.Invoke();

		// No yield follows, so the remaining lines still run in this frame after deactivation.
		gameObject.SetActive(false);

		Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "PourGround", 0, 1f);
		
		Animator.enabled = true;
		DragBehaviour.enabled = true;
		
		_isThrowStarted = false;
	}

	IEnumerator Dig(Collider2D other)
	{
		_isDig = true;
		DragBehaviour.IsReturnOnFail = false;
		
		// A short pause passes before dragging is blocked and the dig animation starts.
		yield return new WaitForSeconds(0.05f);

		DragBehaviour.BlockDrag = true;

		Singleton<GameManager>.Instance.PlayFarmSound("GetGroundByShovel1");
		
		Animator.SetBool("IsDig", true);

		// _isCheckAnimation keeps only one animation poll running.
		if (!_isCheckAnimation)
		{
			StartCoroutine(CheckAnimationDone(other.gameObject));
		}
	}

	IEnumerator CheckAnimationDone(GameObject gameObj)
	{
		_isCheckAnimation = true;

		if (Animator.GetCurrentAnimatorStateInfo(0).IsTag("Dirt"))
		{
			DragBehaviour.BlockDrag = false;
			
			_isDig = false;
			OnDigDone.Invoke();
			OnDigDoneWithGameObject.Invoke(gameObj);
			_isCheckAnimation = false;

			_isDirt = true;
			Collider2D.isTrigger = false;

			DragBehaviour.Type = DropzoneType.Hole;

			Drag(true);
			yield break;
		}

		// Polls every 0.2 seconds by restarting itself.
		yield return new WaitForSeconds(0.2f);
		StartCoroutine(CheckAnimationDone(gameObj));
	}

	private IEnumerator MoveAndScale(Transform origin, Vector3 target, float duration)
	{
		var journey = 0f;

		GameManager.BlockInput();

		var originScale = origin.localScale;
		// The pour pose always ends at this fixed scale.
		var targetScale = new Vector3(0.714865f, 0.660265f, 1f);

		var originPosition = origin.position;

		// journey can pass duration on the last frame; the clamp in GetCurvePercent handles it, so
		// 0.52 of 0.5 evaluates the curve at 1.
		while(journey <= duration)
		{
			journey += Time.deltaTime;

			var curvePercent = GetCurvePercent(journey, duration, _curve);

			// Move.
			_transform.position = Vector3.LerpUnclamped(originPosition, target, curvePercent);

			// Scale.
			_transform.localScale = Vector3.LerpUnclamped(originScale, targetScale, curvePercent);
              
			yield return null;
		}

		Debug.Log("Move scale done");
		
		GameManager.UnblockInput();
	}
     
	private float GetCurvePercent(float journey, float duration, AnimationCurve curve)
	{
		var lerpProgress = Mathf.Clamp01(journey / duration);
		var curvePercent = curve.Evaluate(lerpProgress);
		return curvePercent;
	}
}
