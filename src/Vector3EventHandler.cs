/*
 * Works like MouseDownEventHandler, but invokes a Vector3Event with the stored Value, either at
 * once or after a positive WaitForSeconds delay. Vector3Event is the concrete, serializable
 * UnityEvent for it.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

[Serializable]
public class Vector3EventHandler : IMouseEvent
{
    public Vector3 Value;
    public float WaitForSeconds;
    public Vector3Event Event;

    public bool IsWait => WaitForSeconds > 0;

    public void Invoke()
    {
        Event.Invoke(Value);
    }

    public IEnumerator WaitInvoke()
    {
        yield return new WaitForSeconds(WaitForSeconds);
        Invoke();
    }
}

[Serializable]
public class Vector3Event: UnityEvent<Vector3>
{
    
}
