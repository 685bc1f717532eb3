/*
 * Runs the fishing game loop. On enable it registers the rod button, copies the fish into a spawn
 * pool and starts a loop that shows a random pooled fish every 0.5–1 s. A fish touching the rod
 * calls CatchFish, which hooks the fish onto the rod and has the rod return. When the return ends,
 * FishRodBehaviour calls OnFishCatch, which flies the fish to the FishList board, counts it,
 * updates progress and puts the fish back in the pool. IsFishCatch and _catchedFish are the state
 * shared between these steps; OnBasketActivate ends spawning and clicking.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Boat : Reset
{
    public BaseSceneManager SceneManager;
    public List<Fish> FishList;
    public Board Board;
    public FishList FishBoard;
    public FishRodBehaviour FishRod;
    public Move FishRodMove;
    public MouseDownBehaviour RodButton;
    
    private List<Fish> _fishList;
    private AnimationCurve _rotationCurve;
    private Fish _catchedFish;
    
    public bool IsFishCatch;
    
    private bool _isBasketStage;
    /// <summary>
    /// Clicks are ignored while the rod travels out or back, while a caught fish is being
    /// delivered, and once the basket stage begins.
    /// </summary>
    private bool IsClickEnabled => !FishRod.IsMove && !FishRod.IsReturn && !IsFishCatch && !_isBasketStage;

    private void OnEnable()
    {
        // Clearing first keeps repeated enables from registering OnClick more than once.
        RodButton.MouseDownWithData.RemoveAllListeners();
        RodButton.MouseDownWithData.AddListener(OnClick);
        _rotationCurve = CurvesHolder.GetCurve(CurveType.Move);
        // _fishList holds the fish that can still be spawned; ToList copies FishList so removals
        // leave the inspector list intact.
        _fishList = FishList.ToList();
        
        foreach (var fish in FishList)
        {
            fish.Boat = this;
        }
        
        StartCoroutine(EnableFish());
    }

    public override void ResetToDefault()
    {
        FishBoard.Clear();
        RodButton.gameObject.SetActive(true);
        _fishList = FishList.ToList();
        _isBasketStage = false;
        _catchedFish = null;
        IsFishCatch = false;
        FishRod.ResetToDefault();

        foreach (var fish in FishList)
        {
            fish.ResetToDefault();
        }
        
        base.ResetToDefault();
    }

#region Mouse

    public void OnClick(UnityEngine.EventSystems.PointerEventData data)
    {
        if (IsClickEnabled)
        {
            FishRod.OnClick(data);
        }
    }
    
#endregion

    public void OnBasketActivate()
    {
        RodButton.gameObject.SetActive(false);
        _isBasketStage = true;
        // Besides the spawn loop, this also stops any rotation or delivery coroutine this
        // component started.
        StopAllCoroutines();
    }

    public void OnFishCatch()
    {
        StartCoroutine(MoveToBoard(_catchedFish));
    }

    public void CatchFish(Fish fish)
    {
        // Only one fish is held at a time. Fish disables its collider before calling here, so a
        // second fish gets its collider back and can be caught later.
        if (IsFishCatch)
        {
            fish.BoxCollider2D.enabled = true;
            return;
        }

        fish.Stop();
        FishRod.StopFishRod();
        IsFishCatch = true;
        _catchedFish = fish;

        // Parenting to the rod makes the fish follow the rod's return movement.
        fish.Transform.SetParent(FishRod.Transform);
        var fishPosition = FishRod.FishPoint.position;
        fishPosition.z += -1;
        // Turns the fish over half a second: +90 degrees on z for flipped fish, -90 otherwise. The
        // position below is set immediately while the rotation plays.
        StartCoroutine(Rotate(fish.Transform, Quaternion.Euler(new Vector3(0f, 0f, fish.IsFlip ? 90f : -90f)), 0.5f));
        fish.Transform.position = fishPosition;
    }

    private IEnumerator MoveToBoard(Fish fish)
    {
        // With no caught fish, only the flag is cleared so clicks are enabled again.
        if (fish == null)
        {
            IsFishCatch = false;
            yield break;
        }
        
        // The fly-over and the board's downward scroll start together. The one-second wait below
        // matches the one-second animation before the fish is counted.
        StartCoroutine(AnimateMoveAndRotation(fish.Transform, fish.IsFlip ? FishBoard.FishFlipPoint : FishBoard.FishPoint, 1f));
        FishBoard.MoveDown();

        yield return new WaitForSeconds(1f);
        
        FishBoard.Add(fish.Type);
        fish.ResetToDefault();
        SceneManager.UpdateProgress();
        // The reset fish goes back into the spawn pool, so it can appear again.
        AddFish(fish);
        
        _catchedFish = null;
        // Clearing IsFishCatch last keeps clicks blocked until the delivery is complete.
        IsFishCatch = false;
    }
    
    /// <summary>
    /// Shows one random pooled fish and removes it from the pool so it isn't picked twice, then
    /// restarts itself after 0.5–1 s. With an empty pool it just waits and tries again.
    /// </summary>
    private IEnumerator EnableFish()
    {
        if (_fishList.Any())
        {
            var fish = _fishList[Random.Range(0, _fishList.Count)];
            fish.gameObject.SetActive(true);
            RemoveFish(fish);
        }
        
        yield return new WaitForSeconds(Random.Range(0.5f, 1f));
        StartCoroutine(EnableFish());
    }
    
    private IEnumerator Rotate(Transform objectTransform, Quaternion target, float duration)
    {
        var journey = 0f;
        var originRotation = Quaternion.Euler(objectTransform.rotation.eulerAngles);
        // The clamp makes the last frame evaluate the curve at 1; for example, duration 0.5 and
        // journey 0.51 give percent 1.
        while (journey <= duration) {
            journey = journey + Time.deltaTime;
            var percent = Mathf.Clamp01(journey / duration);
            var curvePercent = _rotationCurve.Evaluate(percent);
            // SlerpUnclamped lets curve values outside 0–1 overshoot past the target.
            objectTransform.rotation = Quaternion.SlerpUnclamped(originRotation, target, curvePercent);
            
            yield return null;
        }
    }
    
    /// <summary>
    /// Blends position, rotation and scale from the object's current transform to the target's
    /// using the Move curve, then plays the splash sound once finished.
    /// </summary>
    private IEnumerator AnimateMoveAndRotation(Transform objectTransform, Transform target, float duration)
    {
        var journey = 0f;
        var originPosition = objectTransform.position; 
        // Target values are read once at the start, so any later movement of the target is not
        // followed.
        var targetPosition = target.position;  
        var originRotation = Quaternion.Euler(objectTransform.rotation.eulerAngles);
        var targetRotation = Quaternion.Euler(target.rotation.eulerAngles);
        var originScale = objectTransform.localScale;
        var targetScale = target.localScale;
        
        while (journey <= duration) {
            journey = journey + Time.deltaTime;
            var percent = Mathf.Clamp01(journey / duration);
            var curvePercent = _rotationCurve.Evaluate(percent);
            objectTransform.rotation = Quaternion.SlerpUnclamped(originRotation, targetRotation, curvePercent);
            objectTransform.position = Vector3.LerpUnclamped(originPosition, targetPosition, curvePercent);
            objectTransform.localScale = Vector3.LerpUnclamped(originScale, targetScale, curvePercent);
            
            yield return null;
        }
        
        GameManager.Instance.PlayFarmSound("FishSplashes", 3);
    }

    public void RemoveFish(Fish fish)
    {
        _fishList.Remove(fish);
    }
    
    public void AddFish(Fish fish)
    {
        _fishList.Add(fish);
    }
}
