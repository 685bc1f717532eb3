/*
 * Runs a three-stage wool scene: shearing sheep one after another, then bringing in the table,
 * then sliding in the basket. In Stage 1, progress 4, 8 and 12 each send the current sheep off,
 * start the matching ground wool dissolving and hide the clipper. At 4 and 8 the next sheep is
 * activated with a two-second delay. Reset destroys everything under TrashHolder before the base
 * reset.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WoolSceneManager : BaseSceneManager
{
    public GameObject TrashHolder;

    [Header("Stage 1")]
    public List<Sheep> Sheep;
    public Clipper Clipper;
    public List<Disolve> GroundWool;

    [Header("Stage 2")]
    public Reset Table;

    [Header("Stage 3")]
    public GameObject[] BasketWool;

    protected override void Awake()
    {
        ResetList.Add(Table);
        ResetList.Add(Clipper);
        // Sheep are matched by IResetable, so only those that implement it are reset.
        ResetList.AddRange(Sheep.OfType<IResetable>().ToList());
        base.Awake();
    }

    protected override void OnReset()
    {
        // Destroy takes effect at the end of the frame, so removing children does not disturb this
        // loop over the transform.
        foreach (Transform item in TrashHolder.transform)
        {
            Destroy(item.gameObject);
        }
        base.OnReset();
    }

    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
        if (currentStage == StageType.Stage1)
        {
            // Each sheep accounts for four points, so Sheep and GroundWool must each hold three
            // entries.
            if (progress == 4)
            {
                Sheep[0].Remove();
                Singleton<GameManager>.Instance.PlayRepeatSound("SheepMove");
                GroundWool[0].StartDisolve();
                var sheep = Sheep[1];
                sheep.MoveScript.Delay = 2;
                sheep.gameObject.SetActive(true);
                Clipper.Hide();
            }
            if (progress == 8)
            {
                Sheep[1].Remove();
                Singleton<GameManager>.Instance.PlayRepeatSound("SheepMove");
                GroundWool[1].StartDisolve();
                var sheep = Sheep[2];
                sheep.MoveScript.Delay = 2;
                sheep.gameObject.SetActive(true);
                Clipper.Hide();
            }
            if (progress == 12)
            {
                Sheep[2].Remove();
                GroundWool[2].StartDisolve();
                Clipper.Hide();
            }
        }
    }

    protected override void OnStageChange(StageType stage)
    {
        switch (stage)
        {
            case StageType.Stage1:
                Singleton<GameManager>.Instance.PlayRepeatSound("SheepMove");
                Sheep[0].gameObject.SetActive(true);
                break;
            case StageType.Stage2:
                Singleton<GameManager>.Instance.PlayFarmSound("SheepTableMove", 4);
                Table.gameObject.SetActive(true);
                break;
            case StageType.Stage3:
                Singleton<GameManager>.Instance.PlayFarmSound("BasketJoin", 1);
                Basket.gameObject.SetActive(true);
                // The x offset scales with ScreenDifference, so the basket keeps its place
                // relative to the screen width.
                Basket.GetComponent<Move>().StartMove(new Vector3(this.ScreenDifference * .171f, -.58f, -5));
                break;
        }
    }
}
