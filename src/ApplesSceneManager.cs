/*
 * Drives the apple-tree scene through its stages by reacting to stage changes and progress updates
 * from the base scene manager. Awake registers the ladybirds, apples, hose and tree in ResetList,
 * so the shared reset pass covers them along with everything the base class resets. OnStageChange
 * sets up the hand, hose, progress bar or basket for each stage. OnUpdateProgress sends the hose
 * away when stage 4 is done, and in stage 5 it releases ladybird waves, fills the progress bar and
 * finally grows the apples. Coroutines add fixed delays before the hose swap and the basket's
 * entrance.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class ApplesSceneManager : BaseSceneManager
{
	public Sprite HandSkin;
	public HandController Hand;
	public Transform ShovelHolder;

	[Header("Stage 1")] public GameObject HandItem;
	public Tree Tree;

	[Header("Stage 2")] public GameObject HandItem2;

	[Header("Stage 3")] public GameObject HandItem3;
	public Reset Hose;

	[Header("Stage 4")] public ProgressBarBehaviour ProgressBar;

	public Reset[] LadyBirds;
	public GameObject Particle;

	[Header("Stage 5")] public GameObject SunRays;
	public GameObject HandItem4;
	public Apple[] Apples;
	
	/// <summary>
	/// Shovels under ShovelHolder are destroyed, not reset, and the hand, bar and sun rays are
	/// restored before the base reset runs.
	/// </summary>
	protected override void OnReset()
	{
		foreach (Transform item in ShovelHolder)
		{
			Destroy(item.gameObject);
		}

		Hand.ResetToDefault();
		ProgressBar.ResetToDefault();

		SunRays.gameObject.SetActive(false);
		
		base.OnReset();
	}

	protected override void Awake()
	{
		// OfType keeps only elements that implement IResetable; all registration happens before
		// base.Awake is called.
		ResetList.AddRange(LadyBirds.OfType<IResetable>().ToList());
		ResetList.AddRange(Apples.OfType<IResetable>().ToList());

		ResetList.Add(Hose);
		ResetList.Add(Tree);

		base.Awake();
	}

	protected override void OnUpdateProgress(StageType currentStage, int progress)
	{
		switch (currentStage)
		{
			case StageType.Stage3:
				break;
			
			case StageType.Stage4:
				// When the stage completes, dragging is switched off and the hose leaves through
				// its Move component.
				if (CurrentStage.IsDone)
				{
					var drag = Hose.GetComponent<DragBehaviour>();
					drag.enabled = false;
					Hose.GetComponent<Move>().StartMove();
				}
				break;
			case StageType.Stage5:
				// The float cast avoids integer division; for example, progress 6 of 12 gives 0.5.
				ProgressBar.SetProgress((float) CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);
				
				Singleton<GameManager>.Instance.PlayRepeatSound("BugFlyMany");
				
				// More ladybirds appear at fixed progress counts: 2 adds indexes 2–4, 5 adds 5–7,
				// 8 adds 8–11 and 12 adds 12–15, so LadyBirds must hold at least 16 entries.
				if (progress == 2)
				{
					LadyBirds[2].gameObject.SetActive(true);
					LadyBirds[3].gameObject.SetActive(true);
					LadyBirds[4].gameObject.SetActive(true);
				}
				if (progress == 5)
				{
					LadyBirds[5].gameObject.SetActive(true);
					LadyBirds[6].gameObject.SetActive(true);
					LadyBirds[7].gameObject.SetActive(true);
				}
				if (progress == 8)
				{ 
					LadyBirds[8].gameObject.SetActive(true);
					LadyBirds[9].gameObject.SetActive(true);
					LadyBirds[10].gameObject.SetActive(true);
					LadyBirds[11].gameObject.SetActive(true);
				}

				if (progress == 12)
				{
					LadyBirds[12].gameObject.SetActive(true);
					LadyBirds[13].gameObject.SetActive(true);
					LadyBirds[14].gameObject.SetActive(true);
					LadyBirds[15].gameObject.SetActive(true);
				}

				// On completion the buzzing loop stops, the bar hides, the sun rays show and every
				// apple starts its growth sequence.
				if (CurrentStage.IsDone)
				{
					Singleton<GameManager>.Instance.StopRepeatSound();
					
					ProgressBar.Hide();
					SunRays.gameObject.SetActive(true);
					
					Singleton<GameManager>.Instance.PlayFarmSound("MainMagic", 3);
					
					foreach (var apple in Apples)
					{
						apple.Grow();
					}
				}
				break;
		}
	}

	protected override void OnStageChange(StageType stage)
	{
		// The tree is told about every stage before the per-stage setup below.
		Tree.OnStageChange(stage);

		switch (stage)
		{
			case StageType.Stage1:
				Hand.SetSkin(HandSkin);
				Hand.SetItem(HandItem, new Vector3(0f, -0.3f), true);
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithTree", 2);
				Hand.gameObject.SetActive(true);
				break;

			case StageType.Stage2:
				Hand.SetItem(HandItem2, new Vector3(0, -0.1f), true);
				Hand.Show();
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithTree", 2);
				break;
			
			case StageType.Stage3:
				// Stage 3 uses HandItem4 and stage 4 uses HandItem3, so the field numbers do not
				// match the stage numbers.
				Hand.SetItem(HandItem4, new Vector3(0, -0.1f), true);
				Hand.Show();
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithTree", 2);
				break;

			case StageType.Stage4:
				Hand.SetItem(HandItem3, new Vector3(0.1f, -0.4f, 0), true);
				Hand.Show();
				
				Singleton<GameManager>.Instance.PlayFarmSound("HandWithTree", 2);

				StartCoroutine(ActivateHose());
				break;

			case StageType.Stage5:
				ProgressBar.Show();
				// The first two ladybirds start the wave; OnUpdateProgress activates the rest as
				// progress rises.
				LadyBirds[0].gameObject.SetActive(true);
				LadyBirds[1].gameObject.SetActive(true);

				Singleton<GameManager>.Instance.PlayRepeatSound("BugFly");
				break;

			case StageType.Stage6:
				StartCoroutine(ActivateBasket());
				break;

			case StageType.LevelEnd:
				break;
			default:
				// Any stage value not listed above throws.
				throw new ArgumentOutOfRangeException(nameof(stage), stage, null);
		}
	}

	private IEnumerator ActivateHose()
	{
		// After one second the hand's held items are cleared, the hose appears and the hand hides.
		yield return new WaitForSeconds(1f);
		Hand.ClearChilds();
		Hose.gameObject.SetActive(true);
		Hand.Hide();
	}

	private IEnumerator ActivateBasket()
	{
		yield return new WaitForSeconds(3f);
		Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin");
		Basket.gameObject.SetActive(true);
		// The basket's target x scales with ScreenDifference, while y and z are fixed.
		Basket.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * 1.35f, -0.58f, -5f));
	}
}
