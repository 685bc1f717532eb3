/*
 * Fades the alpha of a set of sprites in one direction: without Invert it fades out, with Invert
 * it fades in. StartDisolve sets the starting alpha and runs a recursive coroutine that changes
 * alpha by Speed * deltaTime each step. ResetToDefault jumps straight to a fixed alpha.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class Disolve : MonoBehaviour
{
    public SpriteRenderer[] Sprites;
    public bool Invert;
    public float Speed = 10.0f;
 
    const float MaxValue = 1.0f;
    const float MinValue = 0.0f;
 
    float _currentValue = 0.0f;
 
    public bool IsInvertReset = true;
 
    public void StartDisolve()
    {
        _currentValue = Invert ? MinValue : MaxValue;
        StartCoroutine(_Disolve());
    }
 
    public void ResetToDefault()
    {
        // With IsInvertReset true, the sprites reset to fully opaque.
        _currentValue = IsInvertReset ? MaxValue : MinValue;
        SetAlfaColor(_currentValue);
    }
 
    IEnumerator _Disolve()
    {
        // With Speed 10 at 0.02 s per step, each step is 0.2, so a full fade takes about five
        // steps.
        var value = Time.deltaTime * Speed;
 
        if (!Invert) _currentValue -= value;
 
        else _currentValue += value;
 
        SetAlfaColor(_currentValue);
 
        // The check comes after the write, so the last alpha applied can pass the bound; for
        // example, 0.1 - 0.2 sets -0.1.
        if (!Invert && _currentValue <= MinValue || Invert && _currentValue >= MaxValue) yield break;
 
        yield return new WaitForSeconds(Time.deltaTime);
 
        yield return _Disolve();
    }
 
    void SetAlfaColor(float value)
    {
        foreach (var sprite in Sprites)
        {
            var color = sprite.color;
            color.a = value;
            sprite.color = color;
        }
    }
}
