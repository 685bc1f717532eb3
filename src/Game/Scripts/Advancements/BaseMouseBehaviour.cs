/*
 * Turns a pointer click into a batch of actions: unless input is blocked, it raises MouseClick and
 * then runs each entry of the subclass's MouseEvents, waiting ones as coroutines on this object
 * and the rest directly.
 */
namespace Game.Scripts.Advancements
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.Events;

    public abstract class BaseMouseBehaviour : MonoBehaviour, IPointerClickHandler
    {
        public UnityEvent MouseClick;
        public abstract IMouseEvent[] MouseEvents { get; }

        public void OnPointerClick(PointerEventData eventData)
        {
            if (GeneralSettings.IsBlockInput)
            {
                return;
            }
            
            MouseClick.Invoke();
            foreach (var item in MouseEvents)
            {
                if (item.IsWait)
                {
                    StartCoroutine(item.WaitInvoke());
                }
                else
                {
                    item.Invoke();
                }
            }
        }
    }
}
