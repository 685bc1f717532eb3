/*
 * Holds one fish's sprites, collider and reset helper. Activate marks it active and makes every
 * sprite fully opaque; Reset turns the collider off, restores defaults and sets every sprite to
 * half transparency.
 */
using System;
using UnityEngine;

[Serializable]
public class FishItem
{
    public SpriteRenderer[] Sprites;
    public Reset ResetScript;
    public FishType Type;
    public Transform Transform;
    public BoxCollider2D BoxCollider2D;
    public bool IsActive;

    public void Activate()
    {
        IsActive = true;
        SetAlfa(1);
    }

    public void Reset()
    {
        BoxCollider2D.enabled = false;
        IsActive = false;
        ResetScript.ResetToDefault();
        SetAlfa(0.5f);
    }

    private void SetAlfa(float value)
    {
        foreach (var s in Sprites)
        {
            var c = s.color;
            c.a = value;
            s.color = c;
        }
    }
}
