/*
 * Moves its object, after Delay, to a target through MoveUtils and raises OnMoveDone at the end.
 * The target is a stored vector, another transform's position, or a position passed in. A move can
 * start on enable, when UpdateProgress reaches a threshold, or by a direct call. SetPosition and
 * SetTransformPosition choose the source that the parameterless StartMove uses.
 */
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.Events;
 
public class Move : MonoBehaviour
{
    public float Speed = 1f;
    public bool IsBlockInput = true;
 
    [Header("Minimal dstance to finish move (1/Precision)")]
    public float Precision = 1000f;
 
    public float Delay;
 
    public bool IsUseSceenDifference;
    public bool IsMoveOnEnable;
    public bool IsMoveByTransform;
    public bool IsMoveOnProgress;
    public int DestroyOnProgress = 0;
    public UnityEvent OnMoveDone;
 
    int _progress = 0;
 
    public Vector3 MovePosition;
    public Transform MoveTransformPositiom;
    public Vector3[] MovePositions;
    public Transform Transform;
 
    public MoveUtils MoveUtils = new MoveUtils();
 
    void Awake()
    {
        // MoveToPositionDelay passes this cached transform to MoveUtils.
        Transform = GetComponent<Transform>();
    }
 
    void OnEnable()
    {
        if (IsMoveOnEnable)
        {
            StartMove();
        }
    }
 
    public void UpdateProgress()
    {
        _progress++;
 
        // Uses the same count-and-threshold rule as Destroy: the move starts on the
        // DestroyOnProgress-th call and again on every later call.
        if (_progress >= DestroyOnProgress)
        {
            StartMove();
        }
    }
 
    public void SetPosition(Vector3 position)
    {
        MovePosition = position;
        IsMoveByTransform = false;
    }
 
    public void SetTransformPosition(Transform transformPosition)
    {
        MoveTransformPositiom = transformPosition;
        IsMoveByTransform = true;
    }
 
    public void StartMove()
    {
        // This overload reads the target when called and does not stop a move already running.
        var position = IsMoveByTransform ? MoveTransformPositiom.position : MovePosition;
        StartCoroutine(MoveToPositionDelay(Delay, position));
    }
 
    public void StartMove(Vector3 position)
    {
        // Stopping comes before the activity check, so even a call that is refused cancels a
        // pending or running move.
        StopAllCoroutines();
 
        if (!gameObject.activeInHierarchy)
        {
            Debug.Log("Cannot move, object not active");
            return;
        }
 
            StartCoroutine(MoveToPositionDelay(Delay, position));
    }
 
    public void StopMove()
    {
        // Unblocks input before stopping the coroutines.
        GameManager.UnblockInput();
        StopAllCoroutines();
    }
 
    IEnumerator MoveToPositionDelay(float delay, Vector3 destination)
    {
        yield return new WaitForSeconds(delay);
        if (IsUseSceenDifference)
        {
            // Only x is scaled, after the delay; a ScreenDifference of 0.5 turns x 4 into 2.
            destination.x *= GeneralSettings.ScreenDifference;
        }
        // The move runs as its own coroutine, and completion reaches OnMoveDone through
        // OnMoveDoneAction.
        StartCoroutine(MoveUtils.MoveToPosition(Transform, destination, Precision, Speed, OnMoveDoneAction, IsBlockInput));
    }
 
    void OnMoveDoneAction()
    {
        OnMoveDone.Invoke();
    }
}
