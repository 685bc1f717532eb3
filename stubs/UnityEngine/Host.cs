// The host's handle of the engine stand-in (not Unity's API): runs frames or game seconds, delivers
// the pointer's clicks, drags and drops, says which tagged state an Animator is in, and resets all
// engine state between tests (shared/ENGINE.md).
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine
{
    public static class Host
    {
        public static void Reset()
        {
            foreach (var o in Engine.objects.ToList())
            {
                foreach (var c in o.components) c.destroyed = true;
                o.destroyed = true;
            }
            Engine.Reset();
            GUI.labels.Clear();
            GUI.click = null;
        }

        public static void Frame() => Engine.Frame();

        public static void Run(float seconds)
        {
            var frames = (int)System.Math.Ceiling(seconds / Time.deltaTime - 1e-3);
            for (var i = 0; i < frames; i++) Engine.Frame();
        }

        private static IEnumerable<T> Handlers<T>(GameObject target) =>
            target != null && target.activeInHierarchy
                ? target.components.Where(c => !(c is Behaviour b) || b.enabled).OfType<T>().ToList()
                : Enumerable.Empty<T>();

        private static Vector2 ScreenPoint(Vector3 world) => Camera.main != null ? (Vector2)Camera.main.WorldToScreenPoint(world) : (Vector2)world;

        /// <summary>Clicks the object at a world point (its own position by default).</summary>
        public static void Click(GameObject target, Vector3? at = null)
        {
            var data = new PointerEventData { position = ScreenPoint(at ?? target.transform.position) };
            foreach (var handler in Handlers<IPointerClickHandler>(target)) handler.OnPointerClick(data);
        }

        private static PointerEventData _drag;

        /// <summary>Picks the item up: the pointer's drag starts on it.</summary>
        public static void BeginDrag(GameObject item)
        {
            _drag = new PointerEventData { position = ScreenPoint(item.transform.position), pointerDrag = item };
            foreach (var handler in Handlers<IBeginDragHandler>(item)) handler.OnBeginDrag(_drag);
        }

        /// <summary>Moves the pointer with the held item to a world point, one step a frame.</summary>
        public static void DragTo(Vector3 to, int steps = 5)
        {
            var item = _drag.pointerDrag;
            var from = _drag.position;
            var target = ScreenPoint(to);
            for (var i = 1; i <= steps; i++)
            {
                _drag.position = from + (target - from) * ((float)i / steps);
                foreach (var handler in Handlers<IDragHandler>(item)) handler.OnDrag(_drag);
                Engine.Frame();
            }
        }

        /// <summary>Lets the held item go: dropped on dropOn, if given, before the drag ends.</summary>
        public static void EndDrag(GameObject dropOn = null)
        {
            var item = _drag.pointerDrag;
            if (dropOn != null) Drop(item, dropOn);
            foreach (var handler in Handlers<IEndDragHandler>(item)) handler.OnEndDrag(_drag);
        }

        /// <summary>Drags the item to a world point and lets it go there, on dropOn if given.</summary>
        public static void Drag(GameObject item, Vector3 to, GameObject dropOn = null)
        {
            BeginDrag(item);
            DragTo(to);
            EndDrag(dropOn);
        }

        /// <summary>Drops the dragged item on a target.</summary>
        public static void Drop(GameObject item, GameObject target)
        {
            var data = new PointerEventData { position = ScreenPoint(target.transform.position), pointerDrag = item };
            foreach (var handler in Handlers<IDropHandler>(target)) handler.OnDrop(data);
        }

        /// <summary>Clicks the screen at a point in GUI coordinates, for GUI.Button in the next OnGUI.</summary>
        public static void ClickGui(Vector2 point) => GUI.click = point;

        public static IReadOnlyList<string> GuiLabels => GUI.labels;

        public static void SetAnimatorState(Animator animator, string tag) => animator.stateTag = tag;
    }
}
