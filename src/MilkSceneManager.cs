/*
 * Runs the milk scene over BaseSceneManager's stages. The cow is told of every stage change, and
 * stage 2 brings in the cans. Stage 3 removes the cow and shows the can basket with a spawn
 * effect. Stage 4 starts the basket's move and shows Basket and the table. IsTestTable finishes
 * stages 1 to 3 as soon as they begin, hiding the hands and cans at stage 3, so play goes straight
 * to the table stage.
 */
using System.Collections.Generic;
using UnityEngine;

public class MilkSceneManager : BaseSceneManager
{
    [Header("Stage1")]
    public Cow Cow;
    public List<Reset> Hans;

    [Header("Stage2")]
    public Transform SpawnPrefab;
    public Reset CansHolder;

    [Header("Stage3")]
    public Reset CanBasket;

    [Header("Stage4")]
    public Table Table;

    [Header("For test")]
    public bool IsTestTable;

    protected override void Awake()
    {
        ResetList.AddRange(Hans);
        ResetList.Add(CanBasket);
        ResetList.Add(CansHolder);
        ResetList.Add(this.Cow);
        ResetList.Add(this.Table);
        base.Awake();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // The cow is switched on at every enable, not only when stage 1 begins.
        this.Cow.gameObject.SetActive(true);
    }

    protected override void OnUpdateProgress(StageType currentStage, int progress)
    {
    }

    protected override void OnStageChange(StageType stage)
    {
        // Called before the switch, for every stage, including stages with no case here.
        this.Cow.OnStageChange(stage);
        switch (stage)
        {
            case StageType.Stage1:
                this.Cow.gameObject.SetActive(true);
                if (IsTestTable)
                {
                    FinishStage();
                }
                break;
            case StageType.Stage2:
                this.CansHolder.gameObject.SetActive(true);
                Singleton<GameManager>.Instance.PlayAndRepeatSound(SoundType.Farm, "3CansApper", 3, 0.6f, 2);
                if (IsTestTable)
                {
                    FinishStage();
                }
                break;
            case StageType.Stage3:
                this.Cow.Remove();
                this.ShowSpawnPrefab(this.CanBasket.Position);
                this.CanBasket.gameObject.SetActive(true);
                Singleton<GameManager>.Instance.PlaySecondSound(SoundType.Farm, "BasketJoin");
                if (IsTestTable)
                {
                    foreach (var han in Hans)
                    {
                        han.gameObject.SetActive(false);
                    }
                    this.CansHolder.gameObject.SetActive(false);
                    FinishStage();
                }
                break;
            case StageType.Stage4:
                this.CanBasket.GetComponent<Move>().StartMove();
                Singleton<GameManager>.Instance.PlaySecondSound(SoundType.Farm, "BasketLeft");
                this.Basket.gameObject.SetActive(true);
                this.Table.gameObject.SetActive(true);
                
                Singleton<GameManager>.Instance.PlayFarmSound("MilkTableMove", 2);
                break;
        }
    }

    /// <summary>
    /// Spawns the effect at the given position with its sound and schedules the clone's destruction
    /// after one second.
    /// </summary>
    private void ShowSpawnPrefab(Vector3 position)
    {
        var prefab = Instantiate(SpawnPrefab, position, Quaternion.identity);
        Singleton<GameManager>.Instance.PlayFarmSound("MainMagic", 3);
        Destroy(prefab.gameObject, 1f);
    }
}
