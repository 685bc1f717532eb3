/*
 * Contract for objects that restore their defaults and expose their Transform.
 */
using UnityEngine;

public interface IResetable
{
    void ResetToDefault();
    Transform Transform { get; }
}
