/*
 * Drives a five-stage tomato scene. OnStageChange gives the hand a different item in each of the
 * first three stages, brings in the jar and enables the caterpillar spawner in the fourth, and
 * plays sun rays that grow the tomatoes and bring in the basket in the fifth. OnUpdateProgress
 * reacts to each step within a stage. OnItemInHand, added to the hand's event on reset, resets the
 * jar in the fourth stage and delays progress. Awake puts the holes, tomatoes and jar into
 * ResetList.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TomatoesSceneManager : BaseSceneManager
{
    public HandController Hand;
    public Sprite HandSkin;
    public Transform TrashHolder;
    public TomatoesHole[] Holes;
    [Header("Stage1")]
    public GameObject HandItem;
    [Header("Stage2")]
    public Transform SeedPosition;
    public GameObject HandItem2;
    [Header("Stage3")]
    public GameObject HandItem3;
    [Header("Stage4")]
    public ProgressBarBehaviour ProgressBar;
    public Reset Jar;
    public List<GameObject> JarCaterpillars;
    public ItemSpawner CatterpillarSpawner;
    [Header("Stage5")]
    public GameObject SunRays;
    public Apple[] Tomatoes;
    public List<GameObject> BasketTomatoes;
    protected override void Awake()
    {
        ResetList.AddRange(Holes.OfType<IResetable>().ToList());
        ResetList.AddRange(Tomatoes.OfType<IResetable>().ToList());
        ResetList.Add(Jar);
        base.Awake();
    }
    protected override void OnReset()
    {
        ProgressBar.ResetToDefault();
        // The spawner restarts with a count of 3 and stays disabled until stage 4 enables it.
        CatterpillarSpawner.Count = 3;
        CatterpillarSpawner.Reset();
        SunRays.gameObject.SetActive(false);
        Hand.ResetToDefault();
        Hand.OnItemInHandEvent.AddListener(OnItemInHand);
        CatterpillarSpawner.enabled = false;
        foreach (Transform t in TrashHolder)
        {
            Destroy(t.gameObject);
        }
        base.OnReset();
    }

    protected override void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage1:
                Hand.SetSkin(HandSkin);
                Hand.SetItem(HandItem, new Vector3(0,-0.2f), true);
                Singleton<GameManager>.Instance.PlayFarmSound("HandWithShovel", 1);
                Hand.gameObject.SetActive(true);
                break;
            case StageType.Stage2:
                Hand.SetItem(HandItem2, new Vector3(0,-0.4f), true);
                Hand.Show();
                break;
            case StageType.Stage3:
                Hand.SetItem(HandItem3, new Vector3(0,-0.2f), true);
                Hand.Show();
                break;
            case StageType.Stage4:
                ProgressBar.Show();
                Jar.gameObject.SetActive(true);
                Jar.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * -1.27f, -0.626f, -3.35f));
                CatterpillarSpawner.enabled = true;
                break;
            case StageType.Stage5:
                StartCoroutine(ActivateSunRays());
                break;
        }
    }
    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        switch (currentStage)
        {
            case StageType.Stage1:
                // The hand item is destroyed one step before the stage completes; with
                // ProgressToDone 4, that happens at progress 3.
                if (CurrentStage.ProgressToDone-1 == progress)
                {
                    Hand.ReturnItem(ReturnHandItemType.Destroy, null);
                }
                break;
            case StageType.Stage2:
                // Until the stage is done, each step advances the hand with SetNext and shows it
                // again.
                if (!CurrentStage.IsDone)
                {
                    Hand.SetNext();
                    Hand.Show();
                }
                break;
            case StageType.Stage3:
                break;
            case StageType.Stage4:
                // The bar's full value is one less than ProgressToDone. With ProgressToDone 8, max
                // is 7, so at progress 7 the bar reads 1 and hides, and the jar is returned to the
                // hand.
                var max = CurrentStage.ProgressToDone - 1;
                if (CurrentStage.CurrentProgress == max)
                {
                    ProgressBar.Hide();
                 }
                ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / max);
                // At progress 3 the spawner is activated again with a count of 4.
                if (progress == 3)
                {
                    CatterpillarSpawner.Count = 4;
                    CatterpillarSpawner.Activate();
                }
                // One jar caterpillar appears per step: progress 2 shows JarCaterpillars[1], and
                // steps past the list length show nothing.
                if (JarCaterpillars.Count >= progress)
                {
                    JarCaterpillars[progress - 1].SetActive(true);
                }
                if (max == progress)
                {
                    Singleton<GameManager>.Instance.PlayFarmSound("JarMove", 1);
                    Hand.ReturnItem(ReturnHandItemType.Ignore, Jar.gameObject);
                }
                break;
        }
    }

    private IEnumerator ActivateSunRays()
    {
        SunRays.SetActive(true);
        Singleton<GameManager>.Instance.PlayFarmSound("MainMagic");
        // The tomatoes start growing at once, while the basket comes in five seconds later.
        foreach (var t in Tomatoes)
        {
            t.Grow();
        }
        yield return new WaitForSeconds(5);
        Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin", 1);
        Basket.gameObject.SetActive(true);
        Basket.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * 1.35f, -0.58f, -2.47f));
    }

    private void OnItemInHand()
    {
        // IndexOf is zero-based, so 3 means the fourth stage, the jar stage.
        if (Stages.IndexOf(CurrentStage) == 3)
        {
            Jar.ResetToDefault();
        }
        StartCoroutine(DelayProgress(1));
    }
}
