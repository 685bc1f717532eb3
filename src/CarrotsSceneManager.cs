/*
 * Drives the carrot scene: whack-a-mole in stage 1, then seeds, watering with the hose, and
 * carrots collected in the basket. ShowMole raises moles in random holes and starts HideMoles,
 * which retracts them after four seconds and then calls ShowMole for a new wave. Each mole hit
 * reports progress, and that re-enters ShowMole until the stage is done. Awake registers the
 * basket, holes, background and hose in ResetList before calling base.Awake.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;

public class CarrotsSceneManager : BaseSceneManager
{
	public ItemSpawner HoleSpawner;
	public List<Hole> Holes;
	public GameObject RightFitter;
	public GameObject SeedsHolder;

	[Header("Stage 1")] public Reset Background;
	public ProgressBarBehaviour ProgressBar;

	[Header("Stage 2")] public Sprite HandSkin;
	public GameObject HandItem;
	public HandController Hand;
	public GameObject GroundSeeds;
	public Transform SeedsPoint;

	[Header("Stage 3")] public GameObject HandItem2;
	public Reset Hose;

	private List<Hole> _currentHoles;

	protected override void Awake()
	{
		ResetList.Add(Basket);
		ResetList.AddRange(Holes.OfType<IResetable>());
		ResetList.Add(Background);
		ResetList.Add(Hose);

		base.Awake();
		// RightFitter is switched on only after the base Awake has run.
		RightFitter.gameObject.SetActive(true);
	}

	protected override void OnReset()
	{
		base.OnReset();

		Hand.ResetToDefault();

		foreach (Transform item in SeedsHolder.transform)
		{
			Destroy(item.gameObject);
		}

		ProgressBar.ResetToDefault();
	}

	protected override void OnStageChange(StageType stage)
	{
		switch (stage)
		{
			case StageType.Stage1:
				ProgressBar.Show();

				_currentHoles = Holes.ToList();
				ShowMole();

				break;
			
			case StageType.Stage2:
				Hand.SetSkin(HandSkin);
				Hand.SetItem(HandItem, Vector3.zero, true);

				Hand.gameObject.SetActive(true);
				
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithSeeds", 2);
				
				break;
			
			case StageType.Stage3:
				Hand.SetItem(HandItem2, new Vector3(0.1f, -0.4f, 0), true);
				Hand.Show();
				
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithSeeds", 2);

				StartCoroutine(ActivateHose());
				break;

			case StageType.Stage4:
				Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin");
				
				Basket.gameObject.SetActive(true); 
				Basket.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * -1.27f, -0.626f, -3.35f));
				
				foreach (var hole in Holes)
				{
					hole.ActivateCarrot();
				}
				 
				break;
		}
	}

	private IEnumerator ActivateHose()
	{
		yield return new WaitForSeconds(1f);
		Hand.ClearChilds();
		
		Hose.gameObject.SetActive(true);
		Hand.Hide();
	}


	protected override void OnUpdateProgress(StageType currentStage, int progress)
	{
		switch (currentStage)
		{
			case StageType.Stage1:
				// The progress fraction is computed in float; for example, 9 of 20 gives 0.45.
				ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);
				if (!CurrentStage.IsDone)
				{
					ShowMole();
				}
				else
				{
					// StopAllCoroutines cancels the pending HideMoles cycle, so no further waves
					// start after completion.
					StopAllCoroutines();
					ProgressBar.Hide();
					Background.gameObject.SetActive(false);
					
					// The holes shrink and expose their seed dropzones for the next stage.
					foreach (var hole in Holes)
					{
						hole.ScaleDown();
					} 
				}
				break;
			
			case StageType.Stage3:
				if (CurrentStage.IsDone)
				{
					Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin");
					
					Hose.GetComponent<Move>().StartMove();
					Hose.GetComponent<DragBehaviour>().enabled = false;
				}
				break;
		}
	}

	private IEnumerator HideMoles()
	{
		// In each cycle the moles stay up for four seconds, retract, and one second later a new
		// wave is shown.
		yield return new WaitForSeconds(4f);

		foreach (var hole in Holes)
		{
			hole.HideMole();
		}
         		
		yield return new WaitForSeconds(1f);

		ShowMole();
	}

	private void ShowMole()
	{
		_currentHoles = Holes.ToList();

		// No new wave starts while any mole is still up.
		if (_currentHoles.Any(hole => hole.Mole.activeSelf))
		{
			return;
		}

		if (_currentHoles != null && _currentHoles.Count > 0)
		{
			// Restarting the coroutine keeps a single HideMoles timer running.
			StopAllCoroutines();
			StartCoroutine(HideMoles());

			// Wave size grows with progress and is capped at the count still needed. For example,
			// progress 12 gives Convert.ToInt32(2.4) + 1 = 3 moles, and with 18 of 20 done the
			// wave is capped at 2.
			var progress = Convert.ToInt32(CurrentStage.CurrentProgress / 5f) + 1;
			if (progress > CurrentStage.ProgressToDone - CurrentStage.CurrentProgress)
			{
				progress = CurrentStage.ProgressToDone - CurrentStage.CurrentProgress;
			}
			
			Singleton<GameManager>.Instance.PlayFarmSound("MoleJoin");

			for (var i = 0; i < progress; i++)
			{
				// Removing the chosen hole from the copy stops one wave from picking the same hole
				// twice.
				var hole = _currentHoles[Random.Range(0, _currentHoles.Count)];
				_currentHoles.Remove(hole);
				hole.Mole.SetActive(true); 
			}
		}
	}
}
