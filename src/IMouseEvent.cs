/*
 * Contract for an action run directly with Invoke or as an enumerator through WaitInvoke, with
 * IsWait exposed.
 */
using System.Collections;
public interface IMouseEvent
{
    bool IsWait { get; }
    void Invoke();
    IEnumerator WaitInvoke();
}
