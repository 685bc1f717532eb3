/*
 * Drives a clipper tool that cuts only while it is being dragged over objects tagged "Wool".
 * OnDrag sets the drag flag and the object's tag. The trigger callbacks turn the cutting flag on
 * and off, and SetState keeps the Animator bools and the work sound in step with that flag. Hide
 * blocks input, starts a move toward a fixed point and disables dragging, and the tool returns to
 * its defaults six seconds later.
 */
using System.Collections;
using UnityEngine;

public class Clipper : Reset
{
    public Animator Animator;
    private bool _isDrag;
    private bool _isCutting;
    public Collider2D Collider2D;
    public DragBehaviour Drag;
    public Move MoveScript;
    public bool IsDisabled;

    private void OnEnable()
    {
        Singleton<GameManager>.Instance.StopRepeatSound();
        Singleton<GameManager>.Instance.PlayFarmSound("ClipperJoin", 3);
    }

    public override void ResetToDefault()
    {
        _isDrag = false;
        ResetCutting();
        gameObject.tag = "Ignore";
        OnDrag(false);
        base.ResetToDefault();
    }
    
    /// <summary>
    /// Releasing the tool also ends any cut in progress, so the cutting animation and sound never
    /// outlast the drag.
    /// </summary>
    public void OnDrag(bool isDrag)
    {
        _isDrag = isDrag;
        gameObject.tag = isDrag ? "Clipper" : "Ignore";
        if (!_isDrag) {
            ResetCutting();
        }
    }

    public void ResetCutting()
    {
        SetState(false);
        _isCutting = false;
    }

    /// <summary>
    /// Started by Hide, this waits a fixed six seconds and then restores the tool through
    /// ResetToDefault.
    /// </summary>
    private IEnumerator Reset()
    {
        yield return new WaitForSeconds(6f);
        ResetToDefault();
    }

    public void Hide()
    {
        GameManager.BlockInput();
        MoveScript.StartMove(new Vector3(3,0,-3));
        Drag.enabled = false;
        StartCoroutine(Reset());
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (IsDisabled)
        {
            return;
        }
        if (other.gameObject.CompareTag("Wool") && _isDrag && !_isCutting) {
            _isCutting = true;
            SetState(true);
        }
    }

    /// <summary>
    /// Enter fires only once per contact, so this catches a drag that begins while the tool already
    /// sits on wool.
    /// </summary>
    private void OnTriggerStay2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Wool") && _isDrag && !_isCutting) {
            _isCutting = true;
            SetState(true);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (IsDisabled)
        {
            return;
        }
        if (other.gameObject.CompareTag("Wool") && _isCutting) {
            _isCutting = false;
            SetState(false);
        }
    }

    /// <summary>
    /// IsCutting and IsIdle are always set as opposites.
    /// </summary>
    private void SetState(bool isCutting)
    {
        Animator.SetBool("IsCutting", isCutting);
        Animator.SetBool("IsIdle", !isCutting);
        if (isCutting) {
            Singleton<GameManager>.Instance.PlayFarmSound("ClipperWorkSound");
        } else {
            Singleton<GameManager>.Instance.StopSound(SoundType.Farm, 0);
        }
    }
}
