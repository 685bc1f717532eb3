/*
 * Drives a four-stage sunflower scene through overrides of the base scene manager. OnStageChange
 * brings in the tractor, the hand and hose, the crows and then the sun rays, and OnUpdateProgress
 * reacts to each step within a stage. Tractor stops call ActivateHoleDropzone, which picks a hole
 * by the current stage's progress, so holes are filled in list order. Awake registers the holes,
 * crows, tractor and hose in ResetList, and OnReset clears spawned trash and the hand before
 * calling the base reset.
 */
using System.Linq;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class SunfloweSceneManager : BaseSceneManager
{
    public HandController Hand;
    public Sprite HandSkin;
    public Transform TrashHolder;
    [Header("Stage 1")]
    public List<SunflowerHole> Holes;
    public Tractor Tractor;
    [Header("Stage 2")]
    public GameObject HandItem;
    public Reset Hose;
    [Header("Stage 3")]
    public ProgressBarBehaviour ProgressBar;
    public List<Reset> Crows;
    [Header("Stage 4")]
    public GameObject SunRays;
    protected override void Awake()
    {
        // OfType also drops null entries from the inspector lists, and the list is filled before
        // base.Awake is called.
        ResetList.AddRange(Holes.OfType<IResetable>());
        ResetList.AddRange(Crows.OfType<IResetable>());
        ResetList.Add(Tractor);
        ResetList.Add(Hose);
        base.Awake();
    }
    protected override void OnReset()
    {
        ProgressBar.ResetToDefault();
        SunRays.gameObject.SetActive(false);
        // Destroy is deferred to the end of the frame, so the holder's children can be destroyed
        // while it is being enumerated.
        foreach(Transform item in TrashHolder)
        {
            Destroy(item.gameObject);
        }
        Hand.ResetToDefault();
        base.OnReset();
    }
    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        switch (currentStage)
        {
            case StageType.Stage2:
                // When stage 2 is done, dragging the hose is switched off and its Move component
                // is started.
                if(CurrentStage.IsDone)
                {
                    Hose.GetComponent<DragBehaviour>().enabled = false;
                    Hose.GetComponent<Move>().StartMove();
                }
                break;
            case StageType.Stage3:
                // The cast to float avoids integer division; with 3 of 6 steps done, the bar gets
                // 0.5.
                ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);
                if (CurrentStage.IsDone)
                {
                    ProgressBar.Hide();
                }
                // Crows arrive in waves: index 0 at stage start, 1 and 2 at progress 1, and 3 to 5
                // at progress 3, so Crows needs at least six entries.
                if (progress == 1)
                {
                    Singleton<GameManager>.Instance.PlayFarmSound("MoveRavensSound", 2);
                    Crows[1].gameObject.SetActive(true);
                    Crows[2].gameObject.SetActive(true);
                }
                if (progress == 3)
                {
                    Singleton<GameManager>.Instance.PlayFarmSound("MoveRavensSound", 2);
                    Crows[3].gameObject.SetActive(true);
                    Crows[4].gameObject.SetActive(true);
                    Crows[5].gameObject.SetActive(true);
                }
                break;
        }
    }

    protected override void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage1:
                Tractor.gameObject.SetActive(true);
                break;
            case StageType.Stage2:
                Hand.gameObject.SetActive(true);
                Hand.SetItem(HandItem, new Vector3(0.1f,-0.4f), true);
                Singleton<GameManager>.Instance.PlayFarmSound("HandWithSeeds", 2);
                StartCoroutine(ActivateHose());
                break;
            case StageType.Stage3:
                Singleton<GameManager>.Instance.PlayRepeatSound("RavensCroak");
                ProgressBar.Show();
                Crows[0].gameObject.SetActive(true);
                Singleton<GameManager>.Instance.PlayFarmSound("MoveRavensSound", 2);
                break;
            case StageType.Stage4:
                Singleton<GameManager>.Instance.StopRepeatSound();
                StartCoroutine(ActivateSunRays());
                break;
        }
    }

    public void ActivateHoleDropzone()
    {
        // The hole is chosen by progress count. With three holes and progress 3, the check 3 - 1 <
        // 3 returns without activating anything.
        int index = CurrentStage.CurrentProgress;
        if (Holes.Count - 1 < index)
            return;
        Holes[index].ActivateDropzone();
    }
    private IEnumerator ActivateHose()
    {
        // One second after the hand appears with its item, the hand's children are cleared, the
        // hose is shown and the hand is hidden.
        yield return new WaitForSeconds(1);
        Hand.ClearChilds();
        Hose.gameObject.SetActive(true);
        Hand.Hide();
    }
    private IEnumerator ActivateSunRays()
    {
        SunRays.SetActive(true);
        Singleton<GameManager>.Instance.PlayFarmSound("MainMagic", 3);
        // Holes grow one second after the basket starts moving, six seconds after the rays appear.
        yield return new WaitForSeconds(5);
        Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin");
        Basket.gameObject.SetActive(true);
        Basket.GetComponent<Move>().StartMove(new Vector3(ScreenDifference * 1.35f, -0.58f, -5f));
        yield return new WaitForSeconds(1);
        foreach (var item in Holes)
        {
            item.Grow();
        }
    }
}
