/*
 * Runs the milk-bottling table. FillBottle blocks input, plays the fill animation and polls until
 * the animator's state is tagged "Idle". OnFillEnd then spawns a full bottle and walks it to the
 * next free slot before showing the empty bottle again. On enable the table joins the scene
 * manager's progress listeners. At stage 4 progress 3 it moves and shrinks the basket over half a
 * second, then advances progress.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Table : Reset, IUpdateProgress
{
    public BaseSceneManager SceneManager;
    public Dropzone EmptyBottle;
    public GameObject FullBottlePrefab;
    public List<Reset> TableCans;
    public List<Transform> FullBottlePositions;
    public float BouttleSpeed = 3f;
    public Animator BottleAnimator;
    public Transform Basket;

    private readonly List<GameObject> _fullBottles = new List<GameObject>();
    private List<Transform> _fullBottlePositions;

    private void OnEnable()
    {
        var list = SceneManager.UpdateProgressList;
        // The Contains check keeps repeated enables from registering the table twice.
        if (!list.Contains(this))
        {
            list.Add(this);
        }

        // Each enable takes a fresh copy of the slots, because MoveCan uses them up.
        _fullBottlePositions = FullBottlePositions.ToList();
        
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "SoundTopBottleOnTableMetal", 1, 4f);
    }

    public override void ResetToDefault()
    {
        base.ResetToDefault();
        foreach (var item in TableCans)
        {
            item.ResetToDefault();
        }
        ClearBottles();
    }

    public void UpdateProgress()
    {
        // Releases the input block before passing progress on to the scene manager.
        GameManager.UnblockInput();
        SceneManager.UpdateProgress();
    }

    public void FillBottle()
    {
        GameManager.BlockInput();
        BottleAnimator.SetTrigger("IsFill");
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "FlowingMilk", 0, 0.35f);
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "CloseTopBottleMetal", 2, 2f);
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "MagicShort", 1, 1.5f);
        StartCoroutine(CheckAnimationDone(OnFillEnd, 0f));
    }

    /// <summary>
    /// Checks every 0.5 s; the action runs only once layer 0's state is tagged "Idle", and
    /// otherwise a new check coroutine is started.
    /// </summary>
    private IEnumerator CheckAnimationDone(System.Action action, float delayInvoke = 0f)
    {
        yield return new WaitForSeconds(0.5f);
        if (this.BottleAnimator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
        {
            yield return new WaitForSeconds(delayInvoke);
            action?.Invoke();
        } else {
            StartCoroutine(CheckAnimationDone(action, delayInvoke));
        }
    }
    private void ClearBottles()
    {
        foreach (var item in _fullBottles)
        {
            Destroy(item);
        }
        _fullBottles.Clear();
    }

    private void OnFillEnd()
    {
        // The clone starts at the prefab's own position nudged down by 0.007, and _fullBottles
        // tracks it so ClearBottles can destroy it on reset.
        var position = FullBottlePrefab.transform.position;
        position.y -= 0.007f;
        var fullBottle = Instantiate(FullBottlePrefab, position, Quaternion.identity);
        _fullBottles.Add(fullBottle);
        fullBottle.SetActive(true);
        EmptyBottle.gameObject.SetActive(false);
        StartCoroutine(MoveCan(fullBottle.transform));
    }

    private IEnumerator MoveCan(Transform can)
    {
        // Once every slot is used, the new bottle stays where it spawned, the empty bottle stays
        // hidden and input is unblocked.
        if (_fullBottlePositions.Count <= 0)
        {
            ResetBottle(false);
            yield break;
        }
        var destination = _fullBottlePositions.First();
        _fullBottlePositions.Remove(destination);
        var destinationPosition = destination.position;

        yield return MoveCanToPosition(can, destinationPosition);
    }

    private void ResetBottle(bool isActive = true)
    {
        if (isActive) {
            Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "SoundTopBottleOnTableMetal", 1, 1.3f);
        }
        GameManager.UnblockInput();
        EmptyBottle.gameObject.SetActive(isActive);
        EmptyBottle.Reset();
    }

    /// <summary>
    /// Moves Time.deltaTime * BouttleSpeed per step, for example 0.02 * 3 = 0.06 at 50 frames per
    /// second. It stops once the position before the step was within 0.1 of the target, then
    /// restores the empty bottle.
    /// </summary>
    private IEnumerator MoveCanToPosition(Transform can, Vector3 destination)
    {
        Vector3 currentPosition = can.position;
        Vector3 newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime * BouttleSpeed);
        can.position = newPosition;
        
        if (Vector3.Distance(currentPosition, destination) < 0.1f)
        {
            ResetBottle();
            yield break;
        }    
        yield return new WaitForSeconds(Time.deltaTime);
        yield return MoveCanToPosition(can, destination);
    }

    public void OnUpdateProgress(StageType currentStage, int progress)
    {
        // This fires when the stage 4 progress count reaches 3.
        if (currentStage == StageType.Stage4 && progress == 3) {
            StartCoroutine(MoveBasket());
        }
    }

    private IEnumerator MoveBasket()
    {
        float duration = 0.5f;
        float journey = 0f;
        var curve = CurvesHolder.GetCurve(CurveType.Move);
        Vector3 originPosition = Basket.localPosition;
        Vector3 targetPosition = new Vector3(0.641f, -0.04f, 0.152f);
        var originScale = Basket.localScale;
        Vector3 targetScale = new Vector3(0.7f, 0.7f, 1f);
        GameManager.BlockInput();
        Singleton<GameManager>.Instance.PlayFarmSound("BasketLeft");
        // journey can pass duration on the last step; GetCurvePercent clamps it, so the final
        // values use the curve at 1.
        while (journey <= duration)
        {
            journey += Time.deltaTime;
            float curvePercent = GetCurvePercent(journey, duration, curve);
            Basket.localPosition = Vector3.LerpUnclamped(originPosition, targetPosition, curvePercent);
            Basket.localScale = Vector3.LerpUnclamped(originScale, targetScale, curvePercent);
            yield return null;
        }
        SceneManager.UpdateProgress();
    }

    private float GetCurvePercent(float journey, float duration, AnimationCurve curve)
    {
        // For example, journey 0.25 of duration 0.5 gives 0.5, which is then mapped through the
        // curve.
        float percent = Mathf.Clamp01(journey / duration);

        float curvePercent = curve.Evaluate(percent);
        
        return curvePercent;
    }
}
