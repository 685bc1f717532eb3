/*
 * Exposes Events as IMouseEvent entries. The array is built on first access and cached, so later
 * changes to Events are not seen.
 */
using System.Linq;

public class Vector3MouseBehaviour : BaseMouseBehaviour
{
    public Vector3EventHandler[] Events;
    private IMouseEvent[] _mouseEvents;

    public override IMouseEvent[] MouseEvents => _mouseEvents ?? (_mouseEvents = Events.Select(x => (IMouseEvent) x).ToArray());
}
