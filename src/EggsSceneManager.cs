/*
 * Runs a two-stage egg scene. In Stage 1 a worm is spawned for the hens to eat and is respawned
 * after each scored feed. In Stage 2 the basket slides in and randomly chosen hens lay eggs until
 * the stage is done. Each scored point fills the progress bar and, in Stage 2, reveals one more
 * egg in the basket. IsFirstTime marks the first feed and lets one hen show a guide arrow; it is
 * cleared after the first Stage 1 point and set again on reset and at Stage 1 start.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EggsSceneManager : BaseSceneManager
{
    [Header("Stage 1")]
    public ItemSpawner WormSpawner;

    [Header("Stage 2")]
    public ProgressBarBehaviour ProgressBar;
    public List<Hen> Chickens;
    public GameObject EggPrefab;
    public GameObject EggCollider;
    public List<GameObject> BasketEggs;
    public bool IsFirstTime;

    private readonly List<GameObject> _eggs = new List<GameObject>();

    public void OpenMouth(bool isOpen)
    {
        // Only the last hen gets the flag, so at most that hen shows the arrow when the mouths
        // open.
        if (IsFirstTime)
        {
            Chickens.Last().IsFirstTime = true;
        }
        foreach (var item in Chickens)
        {
            item.OpenMouse(isOpen);
        }
    }

    protected override void OnReset()
    {
        ProgressBar.ResetToDefault();
        WormSpawner.Reset();
        ClearEggs();
        base.OnReset();
        IsFirstTime = true;
    }

    protected override void Awake()
    {
        // Entries must be in ResetList before base.Awake runs. Only hens that implement IResetable
        // are added.
        this.ResetList.Add(Basket);
        this.ResetList.AddRange(Chickens.OfType<IResetable>());
        base.Awake();
    }

    protected override void OnStageChange(StageType stage)
    {
        Singleton<GameManager>.Instance.PlayFarmSound("HenCackle", 1);
        switch (stage)
        {
            case StageType.Stage1:
                IsFirstTime = true;
                ProgressBar.Show();
                WormSpawner.gameObject.SetActive(true);
                WormSpawner.SpawnNext();
                break;
            case StageType.Stage2:
                ProgressBar.ResetToDefault();
                WormSpawner.Reset();
                ProgressBar.Show();
                Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin");
                Basket.gameObject.SetActive(true);
                Basket.GetComponent<Move>().StartMove(new Vector3(0, -.58f, -5));
                EggCollider.SetActive(true);
                // The current stage is passed in so the spawn loop can tell when the scene has
                // moved on.
                StartCoroutine(SpawnEgg(CurrentStage, 2f));
                break;
        }
    }

    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        switch (currentStage)
        {
            case StageType.Stage1:
                IsFirstTime = false;
                ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);
                // While Stage 1 is not done, the mouths close and the old worm is replaced with a
                // new one.
                if (!CurrentStage.IsDone)
                {
                    foreach (var chicken in Chickens)
                    {
                        chicken.OpenMouse(false);
                    }
                    WormSpawner.Reset();
                    WormSpawner.SpawnNext();
                }
                else
                {
                    ProgressBar.Hide();
                }
                break;
            case StageType.Stage2:
                ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);
                if (CurrentStage.IsDone)
                {
                    ProgressBar.Hide();
                }
                // For example, progress 3 reveals BasketEggs[2], and progress beyond the list's
                // size reveals nothing.
                if (BasketEggs.Count < progress)
                {
                    return;
                }
                BasketEggs[progress - 1].SetActive(true);
                break;
        }
    }

    private IEnumerator SpawnEgg(SceneStage stage, float delay)
    {
        yield return new WaitForSeconds(delay);
        // Random.Range with ints excludes the upper bound, so every hen can be picked.
        var index = Random.Range(0, Chickens.Count);
        var chicken = Chickens[index];
        // Fall speed grows by 0.05 per point: at progress 4 it is 0.5 + 2 * 0.1 = 0.7.
        var speed = .5f + CurrentStage.CurrentProgress / 2f * .1f;
        var egg = chicken.LayEgg(speed);
        _eggs.Add(egg);
        yield return new WaitForSeconds(1.5f);
        // The loop lays about one egg every 1.5 s. Once the stage has changed or finished, the
        // chain ends and leftover eggs are destroyed.
        if (CurrentStage == stage && !stage.IsDone)
        {
            StartCoroutine(SpawnEgg(stage, 0f));
        }
        else
        {
            ClearEggs();
        }
    }

    private void ClearEggs()
    {
        // The filter skips eggs Unity has already destroyed, such as ones that reached the basket.
        foreach (var item in _eggs.Where(item => item))
        {
            Destroy(item.gameObject);
        }
    }
}
