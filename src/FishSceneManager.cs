/*
 * Manages the fishing scene. It registers the crab, board and boat for resets and shows Stage1
 * progress on a bar, hiding the bar when the stage is done. In Stage2 it brings in the basket and
 * second background, starts the board's Move, ends fish spawning and makes the board icons active.
 * Once Stage2 is done, it moves the board to a fixed position. Every stage change plays a water
 * splash sound.
 */
using UnityEngine;

public class FishSceneManager : BaseSceneManager
{
    [Header("Stage 1")] 
    public Board Board;
    public Boat Boat;
    public Reset Crab;
    public FishList FishList;
    public ProgressBarBehaviour ProgressBar;
    public GameObject Background2;

    protected override void Awake()
    {
        ResetList.Add(Crab);
        ResetList.Add(Board);
        ResetList.Add(Boat);
        base.Awake();
    }

    protected override void OnReset()
    {
        ProgressBar.ResetToDefault();
        Background2.gameObject.SetActive(false);
        base.OnReset();
    }

    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        switch (currentStage)
        {
            case StageType.Stage1:
                // The cast to float avoids integer division; for example, 3 of 10 gives 0.3, not
                // 0.
                ProgressBar.SetProgress((float)CurrentStage.CurrentProgress / CurrentStage.ProgressToDone);

                if (CurrentStage.IsDone)
                {
                    ProgressBar.Hide();
                }
                break;
            case StageType.Stage2:
                // Stage2 progress only matters once the stage is done.
                if (!CurrentStage.IsDone)
                    return;
              
                Board.GetComponent<Move>().StartMove(new Vector3(2.5f, 0.107f, -3.418f));
                break;
        }
    }

    protected override void OnStageChange(StageType stage)
    {
        GameManager.Instance.PlayFarmSound("WaterSplashes", 4);
        
        switch (stage)
        {
            case StageType.Stage1:
                ProgressBar.Show();
                Crab.gameObject.SetActive(true);
                break;
            case StageType.Stage2:
                GameManager.Instance.PlayFarmSound("BasketMove");
                Basket.gameObject.SetActive(true);
                Background2.gameObject.SetActive(true);
                Board.GetComponent<Move>().StartMove();
                Basket.GetComponent<Move>().StartMove(new Vector3(-0.4240001f, -0.63f, -4.000f));
                // Boat stops spawning and hides the rod button. ActivateFishes then enables each
                // caught icon's collider at full opacity.
                Boat.OnBasketActivate();
                FishList.ActivateFishes();
                break;
        }
    }
}
