/*
 * Moves the tractor through MovePositions one by one. OnEnable starts the first leg, and
 * MoveToPosition steps it each frame and calls OnMoveDone on arrival. Every stop except the fourth
 * and the last then waits for OnSeedDrop to start the next leg. While the tractor moves, input is
 * blocked and the seed drag items are disabled. After the last position it resets and deactivates
 * itself.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tractor : Reset
{
    public SunfloweSceneManager SceneManager;
    public Vector3[] MovePositions;
    public DragBehaviour Seeds;
    public Transform SeedTransform;
    public Transform SeedPosition;
    public Reset Seed;
    public Transform SeedSmall;
    public List<DragBehaviour> SeedsList;

    private int _moveIndex;
    private Transform _transform;
    
    private void OnEnable()
    {
        _transform = transform;
        StartMove();
        Singleton<GameManager>.Instance.PlayFarmSound("MachineArrived", 4);
    }
    public void OnMoveDone()
    {
        _moveIndex++;
        if (_moveIndex >= MovePositions.Length)
        {
            ResetToDefault();
            gameObject.SetActive(false);
            Singleton<GameManager>.Instance.StopRepeatSound();
            return;
        }

        Singleton<GameManager>.Instance.StopSound(SoundType.Farm, 4);
        Singleton<GameManager>.Instance.PlayRepeatSound("IdleWorkingMachineSound");

        foreach (var item in SeedsList)
        {
            item.enabled = true;
        }
        // Stops 1 to 3 and 5 to 8 open the next hole's dropzone. Stop 4 opens none, flips the
        // tractor horizontally and drives on at once.
        if (_moveIndex >= 1 && _moveIndex <= 3 || _moveIndex >= 5 && _moveIndex <= 8)
        {
            SceneManager.ActivateHoleDropzone();
        }
        if (_moveIndex == 4)
        {
            Transform.localScale = new Vector3(-1, Transform.localScale.y, Transform.localScale.z);
            StartMove();
        }
    }
    private void StartMove()
    {
        if (_moveIndex != 0)
        {
            Singleton<GameManager>.Instance.StopRepeatSound();
            Singleton<GameManager>.Instance.PlayFarmSound("MachineMoveForward", 4);   
        }
        foreach (var item in SeedsList)
        {
            item.enabled = false;
        }
        // An index equal to the array length would be out of range here; OnMoveDone prevents this
        // by returning before it calls StartMove.
        Vector3 newPos = MovePositions[_moveIndex];
        Debug.Log($"pos {newPos} index {_moveIndex}");
        
        StartCoroutine(MoveToPosition(_transform, newPos));
    }
    public void OnSeedDrop(GameObject seed)
    {
        seed.gameObject.SetActive(false);
        StartMove();
    }
    public override void ResetToDefault()
    {
        _moveIndex = 0;
        UpdateTransform();
        Transform.localScale = Vector3.one;
        foreach (var item in SeedsList)
        {
            item.gameObject.SetActive(true);
            item.GetComponent<Reset>().ResetToDefault();
        }
        base.ResetToDefault();
    }
    private IEnumerator MoveToPosition(Transform objectTransform, Vector3 destination)
    {
        GameManager.BlockInput();

        Vector3 currentPosition = objectTransform.position;
        // MoveTowards advances at most Time.deltaTime per frame, a speed of one unit per second.
        Vector3 newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime);
        objectTransform.position = newPosition;

        // The distance is measured from the position before this step, so the tractor snaps to the
        // destination one frame after it comes within 0.01 units.
        if (Vector3.Distance(currentPosition, destination) < 0.01f)
        {
            objectTransform.position = destination;
            
            GameManager.UnblockInput();
            OnMoveDone();
            yield break;
        }

        yield return new WaitForSeconds(Time.deltaTime);
        // Each frame recurses into a nested MoveToPosition, so the chain ends only when the
        // destination is reached.
        yield return MoveToPosition(objectTransform, destination);
    }
}
