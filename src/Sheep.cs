/*
 * A resettable sheep that starts walking whenever it is enabled, passes progress from its wool to
 * SceneManager, and can walk itself off to a fixed point.
 */
using UnityEngine;

public class Sheep : Reset
{
    public BaseSceneManager SceneManager;
    public SheepWool[] SheepWools;
    public Move MoveScript;
    public Animator Animator;
    public Disolve[] GroundWools;

    private void OnEnable()
    {
        Animator.SetTrigger("IsWalk");
    }

    public void UpdateProgress()
    {
        SceneManager.UpdateProgress();
    }

    public override void ResetToDefault()
    {
        // Reset restores each wool patch on the body, and sets Invert on each ground patch before
        // resetting it.
        foreach (var sheepWool in SheepWools)
        {
            sheepWool.ResetToDefault();
        }
        foreach (var groundWool in GroundWools)
        {
            groundWool.Invert = true;
            groundWool.ResetToDefault();
        }
        base.ResetToDefault();
    }

    public void Remove()
    {
        Singleton<GameManager>.Instance.PlayFarmSound("SheepMove", 4);
        Animator.SetTrigger("IsWalk");
        // Zero delay starts the exit at once, whereas the scene manager gives arriving sheep a
        // delay of 2.
        MoveScript.Delay = 0;
        MoveScript.StartMove(new Vector3(-3, -.5f, -1));
    }
}
