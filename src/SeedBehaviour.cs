/*
 * Sows seeds while the dragged bag overlaps a Dropzone-tagged bed. A coroutine adds frame time to
 * that bed's entry in SeedItems until it reaches SeedDropTime, showing the seed effect and playing
 * sound. Once the time is reached it raises the bed's drop event. Leaving the bed or entering
 * another one cancels the run but keeps the time already gathered, so the bed resumes from there.
 * Beds that reach the full time are skipped afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SeedBehaviour : MonoBehaviour
{
	public BoxCollider2D BoxCollider2D;
	public BaseSceneManager SceneManager;
	public DragBehaviour DragBehaviour;
	public GameObject DropSeeds;
	public AnimationCurveBehaviour AnimationCurveBehaviour;
	public float SeedDropTime = 1f;
	public List<SeedItem> SeedItems = new List<SeedItem>();
	private GameObject _currentSeedItem;
	/// <summary>
	/// Set while a run is going, so only one bed is sown at a time.
	/// </summary>
	private bool _isSeedActive;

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

		if (DragBehaviour.IsReturnOnFail)
		{
			AnimationCurveBehaviour.Revert();
		}
	}

	public void ActivateSeeds(Dropzone dropzone)
	{
		if (_isSeedActive)
		{
			return;
		}

		_isSeedActive = true;
		// Beds are matched by their GameObject, and an unseen bed gets a new entry.
		var item = SeedItems.FirstOrDefault(x => x.Obj == dropzone.gameObject);
		if (item == null)
		{
			item = new SeedItem
			{
				Obj = dropzone.gameObject
			};

			SeedItems.Add(item);
		}

		// A bed that is already sown is not sown again.
		if (item.Time >= SeedDropTime)
		{
			_isSeedActive = false;
			return;
		}

		_currentSeedItem = dropzone.gameObject;
		StartCoroutine(_ActivateSeeds(dropzone, item));
	}

	private System.Collections.IEnumerator _ActivateSeeds(Dropzone dropzone, SeedItem item)
	{
		// With IsReturnOnFail off, ending a drag during sowing skips the revert in OnEndDrag.
		DragBehaviour.IsReturnOnFail = false;
		DropSeeds.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.PlayFarmSound("SeedsSoundLong");

        // Resumes from the stored time; with SeedDropTime 1 and 0.4 already gathered, about 0.6 s
        // remains.
        while (item.Time < SeedDropTime)
		{
			item.Time += Time.deltaTime;
			yield return null;
		}

		DropSeeds.gameObject.SetActive(false);
		BoxCollider2D.enabled = true;
		_isSeedActive = false;

		// If the bag was released during sowing, it is reverted and returned only now.
		if (!_isDrag)
		{
			AnimationCurveBehaviour.Revert();
			DragBehaviour.Return();
		}

		dropzone.OnDropEvent.Invoke();
		DragBehaviour.IsReturnOnFail = true;
	}

	/// <summary>
	/// Stops the sound and the coroutines and restores the flags; the time the bed already gathered
	/// is kept.
	/// </summary>
	public void DeactivateSeeds()
	{
        Singleton<GameManager>.Instance.StopSound(SoundType.Farm, 0);
		_currentSeedItem = null;
		StopAllCoroutines();
		_isSeedActive = false;
		BoxCollider2D.enabled = true;
		DragBehaviour.IsReturnOnFail = true;
		DropSeeds.gameObject.SetActive(false);
	}

	private void OnTriggerEnter2D(Collider2D collision)
	{
		// Ignores beds touched while the bag is not being dragged, and cancels any running bed
		// before switching.
		if (!_isDrag)
		{
			return;
		}

		if (_isSeedActive)
		{
			DeactivateSeeds();
		}

		if (collision.CompareTag("Dropzone"))
		{
			StopAllCoroutines();
			ActivateSeeds(collision.GetComponent<Dropzone>());
		}
	}

	/// <summary>
	/// Restarts sowing when the bag stays over a bed not yet sown after a run finishes or was
	/// cancelled, without needing to exit and re-enter.
	/// </summary>
	private void OnTriggerStay2D(Collider2D collision)
	{
		if (!_isSeedActive)
		{
			if (collision.CompareTag("Dropzone"))
			{
				StopAllCoroutines();
				ActivateSeeds(collision.GetComponent<Dropzone>());
			}
		}
	}

	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.CompareTag("Dropzone"))
		{
			// Leaving a bed other than the one being sown changes nothing.
			if (_currentSeedItem != collision.gameObject)
			{
				return;
			}

			DeactivateSeeds();
		}
	}
}
