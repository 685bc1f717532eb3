/*
 * Saves a transform's position, rotation and scale, captured in the editor through OnValidate, and
 * restores them in ResetToDefault. The restore can reparent the object first, then raises OnReset
 * and can deactivate the object. Subclasses such as Character use the Transform property.
 */
using UnityEngine;
using UnityEngine.Events;
 
public class Reset : MonoBehaviour, IResetable
{
    public bool IsDisableOnReset;
    public bool IsUseLocalSpace;
 
    public UnityEvent OnReset;
    public Vector3 Position;
    public Vector3 LocalPosition;
    public Quaternion Rotation;
    public Vector3 Scale;
 
    public Transform Parent;
 
    public Transform Transform { get; private set; }
 
    public virtual void Awake()
    {
        if (Transform == null) UpdateTransform();
    }
 
    public void OnValidate()
    {
        // Both local and world positions are saved, so either restore mode has a value; the saved
        // state is the transform as it was at the last validation.
        LocalPosition = transform.localPosition;
        Position = transform.position;
        Rotation = transform.rotation;
        Scale = transform.localScale;
    }
 
    public virtual void ResetToDefault()
    {
        // Covers a reset that runs before Awake has filled Transform.
        if (Transform == null) UpdateTransform();
 
        UpdateValues();
 
        OnReset.Invoke();
 
        // Deactivation comes last, after the OnReset listeners have run.
        if (IsDisableOnReset) gameObject.SetActive(false);
    }
 
    public void UpdateTransform()
    {
        if (Transform == null) Transform = transform;
    }
 
    private void UpdateValues()
    {
        // Reparenting first makes a restored local position relative to the new parent.
        if (Parent != null) Transform.SetParent(Parent);
        if (IsUseLocalSpace)
        {
            Transform.localPosition = LocalPosition;
        }
        else
        {
            Transform.position = Position;
        }
        Transform.localScale = Scale;
        // Rotation is restored in world space even when IsUseLocalSpace is set.
        Transform.rotation = Rotation;
    }
}
