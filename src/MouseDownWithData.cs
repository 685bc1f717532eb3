/*
 * A concrete, serializable UnityEvent that takes PointerEventData, so it can be wired in the
 * Inspector.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[Serializable]
public class MouseDownWithData : UnityEvent<PointerEventData>
{

}
