/*
 * Drives a cow through two stages. In Stage1, hay dropped on the hay dropzone makes it eat. In
 * Stage2, clicks milk into a can placed via the can dropzone, and two fills make a full can. The
 * full can is spawned with particles and slides to the next free slot in FullCanPositions. Each
 * finished action waits until the Animator's base layer reaches an Idle-tagged state before
 * unblocking input and advancing scene progress. ResetToDefault destroys spawned cans and restores
 * the Stage1 objects and counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Cow : Reset
{
    public BaseSceneManager SceneManager;
    public Animator Animator;
    
    [Header("Stage1")]
    public Dropzone HayDropzone;
    [Header("Stage2")]
    public Dropzone CanDropzone;
    public GameObject Can;
    public GameObject CanHint;
    public GameObject SpawnParticles;
    public GameObject FullCanPrefab;
    public GameObject Milk;
    public GameObject Tap;
    public Collider2D Collider2D;
    public bool IsMilk;

    public List<Transform> FullCanPositions;
    public Move Move;

    private readonly List<GameObject> _fullCans = new List<GameObject>();
    private List<Transform> _fullCanPositions;
    private bool _isFillCan;
    private int _milkingCount;
    private StageType _currentStage;
    

    private void OnEnable()
    {
        // A working copy of the slots. MoveCan consumes it front to back, so each full can gets
        // its own slot.
        _fullCanPositions = FullCanPositions.ToList();
    }

    public void OnClick()
    {
        // Only Stage2 reacts to clicks. A fill is ignored while one is in progress or before the
        // empty can is shown.
        switch (_currentStage)
        {
            case StageType.Stage2:
                if (!_isFillCan && Can.activeSelf)
                {
                    FillCan();
                }
                break;
        }
    }

    public void OnStageChange(StageType stage)
    {
        _currentStage = stage;
        switch (stage)
        {
            case StageType.Stage2:
                // Turns off the cow's collider and switches from the hay dropzone to the can
                // dropzone.
                Collider2D.enabled = false;
                IsMilk = true;
                CanDropzone.gameObject.SetActive(true);
                HayDropzone.gameObject.SetActive(false);
                break;
        }
    }

    public void UpdateProgress()
    {
        GameManager.UnblockInput();
        SceneManager.UpdateProgress();
    }

    public void Eat()
    {
        // Input stays blocked until the eat animation returns to Idle, when UpdateProgress
        // unblocks it.
        GameManager.BlockInput();
        Animator.SetTrigger("IsEat");
        GameManager.Instance.PlayAndRepeatSound(SoundType.Farm, "CowEat", 0, .9f, 4);
        GameManager.Instance.PlaySoundWithDelay(SoundType.Farm, "CowSound", 1, 5);
        // The hay is hidden half a second into the eating animation.
        StartCoroutine(DisableHay());
        StartCoroutine(CheckAnimationDone(UpdateProgress));
    }

    private IEnumerator DisableHay()
    {
        yield return new WaitForSeconds(.5f);
        Animator.SetBool("IsHay", false);
        if (HayDropzone.DragItem != null)
            HayDropzone.DragItem.gameObject.SetActive(false);
    }

    public void ShowEmptyCan()
    {
        Tap.SetActive(true);
        Can.SetActive(true);
        // The can dropzone stays hidden until OnMilkingEnd shows it again after the can is full.
        CanDropzone.gameObject.SetActive(false);
    }

    public void FillCan()
    {
        if (!Can.activeSelf)
            return;
        
        _isFillCan = true;
        GameManager.BlockInput();
        Animator.SetTrigger("IsFillCan");
        GameManager.Instance.PlayFarmSound("FillCanSound");
        Milk.SetActive(true);
        _milkingCount++;
        // On the first fill (count 1), only the fill flag, input and milk are restored, once Idle
        // is reached plus 2 s. The second fill (count 2) finishes the can through OnMilkingEnd,
        // which sets the count back to 0.
        if (_milkingCount == 1)
        {
            StartCoroutine(CheckAnimationDone(() =>
            {
                _isFillCan = false;
                GameManager.UnblockInput();
                Milk.SetActive(false);
            },2));
        }
        else
        {
            // Input is not unblocked here. MoveCanToPosition calls UpdateProgress, which unblocks
            // it, once the can reaches its slot.
            StartCoroutine(CheckAnimationDone(OnMilkingEnd, 2));    
        }
        
    }

    public void Remove()
    {
        Move.StartMove();
        Animator.SetTrigger("IsWalk");
        GameManager.Instance.PlayFarmSound("CowMove", 3);
    }

    private void OnMoveDone()
    {
        ResetToDefault();
    }

    public override void ResetToDefault()
    {
        base.ResetToDefault();

        foreach (var go in _fullCans)
        {
            Destroy(go);
        }
        
        CanDropzone.Reset();
        CanDropzone.gameObject.SetActive(false);
        Collider2D.enabled = true;
        HayDropzone.gameObject.SetActive(true);
        Can.SetActive(false);
        Tap.SetActive(false);
        Milk.SetActive(false);
        CanHint.SetActive(false);
        IsMilk = false;
        _isFillCan = false;
        _milkingCount = 0;
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // The IsHay bool follows whether a Hay-tagged collider is inside the cow's trigger.
        if (other.CompareTag("Hay"))
        {
            Animator.SetBool("IsHay", true);
        }
    }
    
    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.CompareTag("Hay"))
        {
            Animator.SetBool("IsHay", false);
        }
    }

    private void OnMilkingEnd()
    {
        CanDropzone.Reset();
        _milkingCount = 0;
        Tap.SetActive(false);
        Milk.SetActive(false);
        Can.SetActive(false);
        CanDropzone.gameObject.SetActive(true);
        // The new can appears at the prefab's own position. Spawn particles appear there too and
        // are destroyed after one second.
        var fullCanPosition = FullCanPrefab.transform.position;
        var fullCan = Instantiate(FullCanPrefab, fullCanPosition, Quaternion.identity);
        _fullCans.Add(fullCan);
        fullCan.SetActive(true);
        var spawnParticles = Instantiate(SpawnParticles, fullCanPosition, Quaternion.identity);
        GameManager.Instance.PlayFarmSound("MagicShort", 1);
        StartCoroutine(MoveCan(fullCan.transform));
        Destroy(spawnParticles, 1);
    }

    private IEnumerator MoveCan(Transform can)
    {
        // With no free slot left, the can stays where it spawned.
        if (_fullCanPositions.Count <= 0)
            yield break;
        
        var destination = _fullCanPositions.First();
        _fullCanPositions.Remove(destination);
        var destinationPosition = destination.position;

        yield return MoveCanToPosition(can, destinationPosition);
    }
    
    private IEnumerator MoveCanToPosition(Transform can, Vector3 destination)
    {
        var currentPosition = can.position;
        // Moves at most 5 units per second toward the slot; at 60 fps, each step covers about
        // 0.083 units.
        var newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime * 5);
        can.position = newPosition;

        // Arrival is checked against the position before this step, so the chain ends at the first
        // step that starts within 0.1 of the slot.
        if (Vector3.Distance(currentPosition, destination) < 0.1f)
        {
            _isFillCan = false;
            UpdateProgress();
            yield break;
        }
        
        yield return new WaitForSeconds(Time.deltaTime);
        // Yielding the nested enumerator makes this coroutine wait for the next step, which
        // repeats the move and check.
        yield return MoveCanToPosition(can, destination);
    }
    
    /// <summary>
    /// Polls the Animator's layer 0 each step until its current state has the Idle tag, then waits
    /// delayInvoke seconds and runs action. If the state never reaches Idle, polling continues.
    /// </summary>
    private IEnumerator CheckAnimationDone(Action action, float delayInvoke = 0f)
    {
        // Waiting a step first gives the Animator a chance to react to a just-set trigger before
        // Idle is checked.
        yield return new WaitForSeconds(Time.deltaTime);
        
        if (Animator.GetCurrentAnimatorStateInfo(0).IsTag("Idle"))
        {
            yield return new WaitForSeconds(delayInvoke);
            action?.Invoke();
        }
        else
        {
            StartCoroutine(CheckAnimationDone(action, delayInvoke));
        }
    }
}
