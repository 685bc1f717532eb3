/*
 * Lets the player drag a fertilizer bag into a fertilizer zone. While it is dragged inside a
 * trigger tagged Fertilizer, it plays the drop sound and animation and stops returning on release.
 * The first such entry starts CheckStage, which polls each frame until Stages[2] is done. Then it
 * moves the bag away, disables dragging and restores the defaults.
 */
using System.Collections;
using UnityEngine;

public class Fertilizer : MonoBehaviour
{
	public BaseSceneManager SceneManager;
	public SpriteRenderer SpriteRenderer;
	public DragBehaviour DragBehaviour;
	public GameObject Animation;
	public AnimationCurveBehaviour AnimationCurveBehaviour;
	public Move Move;

	private bool _isBlock;
	private bool _isCoroutineStarted;
	private bool _isDrag;

	private void Awake()
	{
		DragBehaviour.OnBeginDragEvent.AddListener(OnBeginDrag);
		DragBehaviour.OnEndDragEvent.AddListener(OnEndDrag);
	}

	private void OnBeginDrag()
	{
		AnimationCurveBehaviour.StartAnimate();
		_isDrag = true;
	}

	private void OnEndDrag()
	{
		_isDrag = false;

		// The animation is reverted only when the bag will be sent back, that is, when it is not
		// over the zone.
		if (!DragBehaviour.IsReturnOnFail)
		{
			return;
		}

		AnimationCurveBehaviour.Revert();
	}

	private IEnumerator CheckStage()
	{
		if (SceneManager.Stages[2].IsDone)
		{
			AnimationCurveBehaviour.Revert();
			Move.StartMove();

			_isBlock = true;

			Singleton<GameManager>.Instance.StopRepeatSound();
			DragBehaviour.enabled = false;

			ResetToDefault();

			yield break;
		}

		// Polls about once a frame by restarting itself.
		yield return new WaitForSeconds(Time.deltaTime);
		StartCoroutine(CheckStage());
	}

	public void Drag(bool isDrag)
	{
		_isDrag = isDrag;
		// The tag follows the drag state, so checks for the Fertilizer tag match only while the
		// bag is dragged.
		gameObject.tag = isDrag ? "Fertilizer" : "FertilizerOff";
	}

	private void OnTriggerEnter2D(Collider2D other)
	{
		if (!other.CompareTag("Fertilizer"))
		{
			return;
		}

		if (!_isDrag)
		{
			return;
		}

		if (_isBlock)
		{
			return;
		}

		Singleton<GameManager>.Instance.PlayRepeatSound("DropFertilizer");
		Animation.SetActive(true);

		DragBehaviour.IsReturnOnFail = false;

		if (!_isCoroutineStarted)
		{
			_isCoroutineStarted = true;
			StartCoroutine(CheckStage());
		}
	}

	private void OnTriggerExit2D(Collider2D other)
	{
		// Leaving any trigger stops the sound and restores return-on-fail.
		Singleton<GameManager>.Instance.StopRepeatSound();
		ResetToDefault();
	}

	private void ResetToDefault()
	{
		DragBehaviour.IsReturnOnFail = true;
		Animation.SetActive(false);
	}
}
