/*
 * A serializable UnityEvent with an optional delay. IsWait is true only for a positive
 * WaitForSeconds, and WaitInvoke has to run as a coroutine.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class MouseDownEventHandler : IMouseEvent
{
    public float WaitForSeconds;
    public UnityEvent Event;

    public bool IsWait => WaitForSeconds > 0;

    public void Invoke()
    {
        Event.Invoke();
    }

    public IEnumerator WaitInvoke()
    {
        yield return new WaitForSeconds(WaitForSeconds);
        Invoke();
    }
}
