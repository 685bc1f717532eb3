/*
 * Turns a pointer click into event calls, and a global input block cancels the click unless
 * IsIgnoreInputBlock is set. MouseDown fires first, then MouseDownWithData with the event data,
 * then each handler in Events in list order. Delayed handlers run on coroutines owned by this
 * behaviour.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

[Serializable]
public class MouseDownBehaviour : MonoBehaviour, IPointerClickHandler
{
    public bool IsIgnoreInputBlock;
    public bool IsBlockOnClick;

    public UnityEvent MouseDown;
    public MouseDownWithData MouseDownWithData;
    public List<MouseDownEventHandler> Events;

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!IsIgnoreInputBlock)
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }
        }
        MouseDown.Invoke();
        MouseDownWithData.Invoke(eventData);

        foreach (MouseDownEventHandler mouseEvent in Events)
        {
            if (mouseEvent.IsWait)
            {
                StartCoroutine(mouseEvent.WaitInvoke());
            }
            else
            {
                mouseEvent.Invoke();
            }
        }
    }
}
