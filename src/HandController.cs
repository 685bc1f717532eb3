/*
 * A hand shows clones of a template item, pops in and out through its animation, and can give an
 * item back. SetItem stores the template and creates the first clone under the hand. Dragging or
 * pressing that clone hides the hand, and with auto drop the clone is handed to its drag parent
 * once the show animation ends. ReturnItem moves an item back into the hand, then destroys it,
 * disables it or leaves it, and raises OnItemInHandEvent. SceneStage, declared alongside, is a
 * progress counter that is done once progress reaches its target.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class HandController : MonoBehaviour
{
	public Transform ItemPosition;
	[SerializeField] private Transform _transform;
	[SerializeField] private AnimationBehaviour _animationBehaviour;
	[SerializeField] private SpriteRenderer _spriteRenderer;
	private GameObject _currentItem;
	private GameObject _cloneItem;
	private bool _isAutoDrop;
	private Vector3 _offset;
	private bool _isShowing;
	
	public UnityEvent OnItemInHandEvent;
	private GameObject _returnItem;

	private ReturnHandItemType ReturnType;

	private void OnEnable()
	{
		Show();
	}

	public void Show()
	{
		// Repeated calls while already shown do nothing, so the show animation and the auto-drop
		// callback run once per showing.
		if (_isShowing)
		{
			return;
		}

		_isShowing = true;
		_animationBehaviour.PlayFirst();
		
		if (_isAutoDrop)
		{
			StartCoroutine(_animationBehaviour.CheckAnimationDone(() =>
			{
				if (_cloneItem != null)
				{
					var dragScript = _cloneItem.GetComponent<DragBehaviour>();
					if (dragScript != null)
					{
						var parent = dragScript.Parent;
						// Moving the clone to its drag parent first keeps it in the scene when the
						// hand hides.
						_cloneItem.transform.SetParent(parent);
					}

					Hide();
				}
			}, 0f));
		}

	}

	public void Hide()
	{
		if (!_isShowing)
		{
			return;
		}

		_isShowing = false;
		_animationBehaviour.PlayLast();
	}

	public void ResetToDefault()
	{
		// Clears the listeners added by earlier users and destroys the clone. It leaves only
		// ItemPosition under the hand.
		OnItemInHandEvent.RemoveAllListeners();
		
		if (_currentItem)
		{
			_currentItem = null;
		}

		if (_cloneItem)
		{
			Destroy(_cloneItem);
		}
		
		_isShowing = false;
		gameObject.SetActive(false);
		ClearChilds();
	}

	public void SetSkin(Sprite sprite)
	{
		_spriteRenderer.sprite = sprite;
	}
	
	public GameObject SetItem(GameObject item, Vector3 offset, bool isAutoDrop = true)
	{
		_isAutoDrop = isAutoDrop;
		_offset = offset;
		_currentItem = item;

		return SetNext();
	}

	public GameObject SetNext()
	{
		if (!_currentItem)
		{
			// Returns null until SetItem has supplied a template.
			return null;
		}

		var position = GetItemPosition();

		_cloneItem = Instantiate(_currentItem, position, _currentItem.transform.rotation, _transform);
		_cloneItem.SetActive(true);

		var dragScript = _cloneItem.GetComponent<DragBehaviour>();
		var mouseDownScript = _cloneItem.GetComponent<MouseDownBehaviour>();

		if (dragScript)
		{
			dragScript.OnBeginDragEvent.AddListener(Hide);
		}

		if (mouseDownScript)
		{
			mouseDownScript.MouseDown.AddListener(Hide);
		}

		return _cloneItem;
	}

	public void ReturnItem(ReturnHandItemType type = ReturnHandItemType.Destroy, GameObject item = null)
	{
		_returnItem = item ?? _cloneItem;
		ReturnType = type;

		StartCoroutine(_ReturnItem());
	}

	private IEnumerator _ReturnItem()
	{
		if (_returnItem == null)
		{
			yield break;
		}

		// Стопаем таймер
		_isAutoDrop = false;

		Show();

		yield return new WaitForSeconds(1f);

		// Блокируем обьект на перенос
		var moveScript = _returnItem.GetComponent<Move>();
		var dragScript = _returnItem.GetComponent<DragBehaviour>();

		if (dragScript)
		{
			dragScript.enabled = false;
		}

		// Двигаем обьект
		moveScript.enabled = true;
		// The item needs a Move component; it is parented to the hand so it travels with it.
		moveScript.Transform.SetParent(_transform);

		moveScript.OnMoveDone.AddListener(() =>
		{
			// The listener removes itself, so a later return does not call OnItemInHand twice.
			moveScript.OnMoveDone.RemoveAllListeners();
			OnItemInHand();
		});

		moveScript.StartMove(GetItemPosition());
	}

	private void OnItemInHand()
	{
		Hide();
		StartCoroutine(_OnItemInHand());
	}

	private IEnumerator _OnItemInHand()
	{
		// Waits one second after hiding before disposing of the item according to ReturnType.
		yield return new WaitForSeconds(1f);

		switch (ReturnType)
		{
			case ReturnHandItemType.Destroy:
				Destroy(_returnItem.gameObject);
				break;

			case ReturnHandItemType.Disable:
				_returnItem.gameObject.SetActive(false);
				break;

			case ReturnHandItemType.Ignore:
				break;
		}

		OnItemInHandEvent.Invoke();
	}

	public void ClearChilds()
	{
		foreach (Transform child in _transform)
		{
			if (child != ItemPosition)
            {
				Destroy(child.gameObject);
			}
		}
	}

	private Vector3 GetItemPosition()
	{
		var position = ItemPosition.position;
		// Uses the template's sprite even for a returned item. Example: ItemPosition (1,2,0),
		// extents.y 0.5 and offset (0,0.2,0) give (1,2.7,0).
		position.y += _currentItem.GetComponent<SpriteRenderer>().sprite.bounds.extents.y;
		position += _offset;

		return position;
	}
}


[Serializable]
public class SceneStage
{
	public int CurrentProgress;
	public int ProgressToDone = 1;

	/// <summary>
	/// Example: with ProgressToDone 2, two Update calls make the stage done.
	/// </summary>
	public bool IsDone => CurrentProgress >= ProgressToDone;

	public void Update(int count = 1)
	{
		CurrentProgress += count;
		Debug.Log($"currentProgress {CurrentProgress}");
	}

	public void Reset()
	{
		CurrentProgress = 0;
	}
}
