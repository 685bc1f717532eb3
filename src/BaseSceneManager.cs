/*
 * Runs a level as an ordered list of progress stages. Each UpdateProgress call adds one step to
 * the current stage and reports the stage and its progress, first to the subclass hook and then to
 * the registered listeners. When the current stage is done, control moves to the next stage, or
 * after the last stage it starts the level-end sequence. Enabling and disabling both reset stage
 * progress, input blocking and the registered resetables, and enabling announces Stage1 one second
 * later.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class BaseSceneManager : MonoBehaviour
{
	public List<SceneStage> Stages;

	protected Transform Transform;

	protected SceneStage CurrentStage;

	[Header("Level End")]
	public SceneHolder SceneHolder;
	public Reset Basket;
	public GameObject Character;
	public GameObject Rays;
	public string ItemsDropSound;

	protected abstract void OnUpdateProgress(StageType currentStage, int progress);

	protected abstract void OnStageChange(StageType stage);

	public List<IUpdateProgress> UpdateProgressList = new List<IUpdateProgress>();
	public List<IStageChange> StageChangeList = new List<IStageChange>();

	/// <summary>
	/// Awake puts Basket in this list, and every entry is reset on each enable and disable.
	/// </summary>
	protected List<IResetable> ResetList = new List<IResetable>();

	/// <summary>
	/// Parameter Name if you want to use in LevelEnd character animator
	/// </summary>
	public string CharacterAnimatorParametr = string.Empty;

	protected float ScreenDifference => GeneralSettings.ScreenDifference;

	protected virtual void Awake()
	{
		Transform = GetComponent<Transform>();
		
		ResetList.Add(Basket);
	}

	protected virtual void OnEnable()
	{
		ResetToDefault();

		// If Stages is empty, CurrentStage stays null; the error is only logged and enabling
		// carries on.
		CurrentStage = Stages.FirstOrDefault();
		
		if (CurrentStage == null)
		{
			Debug.LogError($"Please add stage to SceneManager in {gameObject.name} object");
		}

		StartCoroutine(StartFirstStage());
	}

	private System.Collections.IEnumerator StartFirstStage()
	{
		yield return new WaitForSeconds(1f);
		UpdateStage(StageType.Stage1);
	}

	private void OnDisable()
	{
		ResetToDefault();
	}

	public System.Collections.IEnumerator DelayProgress(float delay)
	{
		yield return new WaitForSeconds(delay);
		UpdateProgress();
	}

	public void UpdateProgress()
	{
		CurrentStage.Update();
		// The list index is cast straight to StageType, so the enum's values must follow the order
		// of Stages.
		var index = Stages.IndexOf(CurrentStage);
		var stage = (StageType) index;
		
		OnUpdateProgress(stage, CurrentStage.CurrentProgress);
		
		foreach (var updateProgress in UpdateProgressList)
		{
			updateProgress.OnUpdateProgress(stage, CurrentStage.CurrentProgress);
		}

		if (CurrentStage.IsDone)
		{
			var newIndex = index + 1;
			var newStage = (StageType) newIndex;

			// Example with three stages: finishing index 2 gives newIndex 3, which reaches Count,
			// so LevelEnd is announced and CurrentStage stays on the last stage.
			if (newIndex >= Stages.Count)
			{
				UpdateStage(StageType.LevelEnd);
				StartCoroutine(OnLevelEnd());
			}
			else
			{
				CurrentStage = Stages[newIndex];
				// Cancels coroutines started on this component, such as a pending DelayProgress or
				// the first-stage announcement, before the next stage is announced.
				StopAllCoroutines();
				UpdateStage(newStage);
			}
		}
	}

	public void FinishStage()
	{
		// UpdateProgress still adds one more step, so with ProgressToDone 3 the progress ends at
		// 4.
		CurrentStage.CurrentProgress = CurrentStage.ProgressToDone;
		UpdateProgress();
	}

	protected virtual void OnReset()
	{
		
	}

	protected virtual System.Collections.IEnumerator OnLevelEnd()
	{
		Basket.gameObject.SetActive(true);

		var move = Basket.GetComponent<Move>();
		var drag = Basket.GetComponent<DragBehaviour>();

		if (drag)
		{
			drag.enabled = false;
		}

		if (move)
		{
			move.StartMove();
            Singleton<GameManager>.Instance.PlayFarmSound("BasketLeft" , 3);
        }

		// Gives the basket two seconds to move before input is blocked; ResetToDefault unblocks
		// input on the next disable or enable.
		yield return new WaitForSeconds(2f);

		GameManager.BlockInput();
        Singleton<GameManager>.Instance.PlayFarmSound(UnityEngine.Random.Range(0,2) == 0 ? "MainMagic" : "MainMagic1");
        Rays.SetActive(true);
		Character.SetActive(true);

		if (!string.IsNullOrEmpty(CharacterAnimatorParametr))
		{
			var animator = Character.GetComponent<Animator>();
			// The animator is held at speed 0 for 0.3 s after the parameter is set, then it
			// resumes as the drop sound plays.
			animator.speed = 0f;
			animator.SetBool(CharacterAnimatorParametr , true);
            yield return new WaitForSeconds(0.3f);
            Singleton<GameManager>.Instance.PlayFarmSound(ItemsDropSound , 1);
            animator.speed = 1f;
        }

		Debug.Log("LevelDone");
		yield return new WaitForSeconds(3f);

		SceneHolder.LevelDone();
		Character.SetActive(false);
	}

	private void UpdateStage(StageType stage)
	{
		OnStageChange(stage);
		
		foreach (var stageChange in StageChangeList)
		{
			stageChange.OnStageChange(stage);
		}
	}

	private void ResetToDefault()
	{
		if (Character)
		{
			Character.SetActive(false);
		}

		foreach (var stage in Stages)
		{
			stage.Reset();
		}
		
		GameManager.UnblockInput();
		
		foreach (var resetable in ResetList)
		{
			resetable.ResetToDefault();
		}
		OnReset();
	}
}
