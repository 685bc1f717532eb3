/*
 * Runs the five-stage honey scene on top of BaseSceneManager's stage and progress flow. Stage 1
 * smokes bees away while a progress bar fills and more bees arrive. Stage 2 activates the hives,
 * and stage 3 makes their combs draggable and brings in the extractor. Stages 4 and 5 fade to the
 * jar-filling view, then to the basket with the full jars. Awake adds the resettable parts to
 * ResetList before the base Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class HoneySceneManager : BaseSceneManager
{
    public HandController Hand;
    public Sprite HandSkin;
    public Transform TrashHolder;

    [Header("Stage 1")] 
    public ProgressBarBehaviour ProgressBar;
    public List<Reset> Bees;
    public GameObject HandItem;
    public Smoker Smoker;
    
    [Header("Stage 2")] 
    public List<Hive> Hives;
    
    [Header("Stage 3")] 
    public HoneyHeath HoneyHeath;
    
    [Header("Stage 4")]
    public GameObject Background2;
    public HoneyHeathBig HoneyHeathBig;
    
    [Header("Stage 5")] 
    public List<Reset> FullJars;

    protected override void Awake()
    {
        ResetList.Add(this.Smoker);
        ResetList.Add(this.HoneyHeath);
        ResetList.Add(this.HoneyHeathBig);
        ResetList.AddRange(this.Hives);
        ResetList.AddRange(this.FullJars);
        ResetList.AddRange(this.Bees);
        base.Awake();
    }
    
    protected override void OnReset()
    {
        ProgressBar.ResetToDefault();
        Background2.gameObject.SetActive(false);
        Hand.ResetToDefault();
        // Destroys everything spawned under TrashHolder, so no clones survive a reset.
        foreach (Transform child in TrashHolder) {
            Destroy(child.gameObject);
        }
        base.OnReset();
    }
    
    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        switch (currentStage) {
            case StageType.Stage1:
                // The bar shows the fraction of the stage done; for example, 3 of 10 gives 0.3.
                this.ProgressBar.SetProgress(this.CurrentStage.CurrentProgress / (float) this.CurrentStage.ProgressToDone);
                // Bees arrive in waves by progress count: bees 1–2 after 1, bees 3–5 after 3, and
                // bees 6–9 after 6. Together with bee 0 from the stage start, that gives 3, 6 and
                // then 10 active bees, so Bees needs at least ten entries.
                if (progress == 1) {
                    Singleton<GameManager>.Instance.PlayRepeatSound("FlyBeeSoundMany");
                    this.Bees[1].gameObject.SetActive(true);
                    this.Bees[2].gameObject.SetActive(true);
                }
                if (progress == 3) {
                    this.Bees[3].gameObject.SetActive(true);
                    this.Bees[4].gameObject.SetActive(true);
                    this.Bees[5].gameObject.SetActive(true);
                }
                if (progress == 6) {
                    this.Bees[6].gameObject.SetActive(true);
                    this.Bees[7].gameObject.SetActive(true);
                    this.Bees[8].gameObject.SetActive(true);
                    this.Bees[9].gameObject.SetActive(true);
                }
                // The looping bee sound stops once the stage reports done.
                if (this.CurrentStage.IsDone) { 
                    Singleton<GameManager>.Instance.StopRepeatSound();
                } 
                break;
        }
    }

    protected override void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage1:
                // Stage 1 starts with only the first bee and puts the smoker item in the hand.
                this.Bees[0].gameObject.SetActive(true);
                this.ProgressBar.Show();
                this.Hand.SetSkin(this.HandSkin);
                this.Hand.SetItem(this.HandItem, Vector3.zero, true);
                Singleton<GameManager>.Instance.PlayFarmSound("HandWithSmoker");
                Singleton<GameManager>.Instance.PlayRepeatSound("FlyBeeSound");
                this.Hand.gameObject.SetActive(true);
                break;
            case StageType.Stage2:
                this.ProgressBar.Hide();
                foreach (var item in this.Hives)
                {
                    item.ActivateHive();
                }
                break;
            case StageType.Stage3:
                foreach (var item in this.Hives)
                {
                    item.ActivateHoneyComb();
                }
                Singleton<GameManager>.Instance.PlayFarmSound("HoneyHeathJoin");
                this.HoneyHeath.gameObject.SetActive(true);
                this.HoneyHeath.GetComponent<Move>().StartMove();
                break;
            case StageType.Stage4:
                // The objects are swapped inside the callback passed to the fade rather than right
                // away.
                StartCoroutine(this.SceneHolder.Fade.BeginFade(() =>
                {
                    this.HoneyHeath.gameObject.SetActive(false);
                    this.Background2.gameObject.SetActive(true);
                    this.HoneyHeathBig.gameObject.SetActive(true);
                }, null));
                break;
            case StageType.Stage5:
                StartCoroutine(this.SceneHolder.Fade.BeginFade(() =>
                {
                    this.Background2.gameObject.SetActive(false);
                    this.HoneyHeathBig.gameObject.SetActive(false);
                    this.Basket.gameObject.SetActive(true);
                    // The x of the basket's target scales with ScreenDifference.
                    this.Basket.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * 0.442f, -0.437f, -7f));
                }, null));
                // Unlike the swap above, the full jars are enabled immediately, not in the fade
                // callback.
                foreach (var item in this.FullJars)
                {
                    item.gameObject.SetActive(true);
                }
                break;
        }
    }
}
