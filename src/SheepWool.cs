/*
 * A wool patch on a sheep that fades while an enabled clipper overlaps it. When its alpha reaches
 * MinValue it vanishes, turns off its collider and reports progress. Fading pauses when the
 * clipper leaves and resumes from the last alpha.
 */
using System;
using System.Collections;
using UnityEngine;

public class SheepWool : Reset
{
    public Sheep Sheep;
    public Collider2D Collider2D;
    public SpriteRenderer Sprite;

    public float Speed = 1;
    private float MinValue = .3f;

    private Coroutine _coroutine;
    private bool IsDisolveDone
    {
        get
        {
            // Reads the sprite's alpha, so a patch already at or below MinValue is not faded
            // again.
            return Math.Abs(Sprite.color.a) <= MinValue;
        }
    }
    private float _currentValue = 1;

    public override void ResetToDefault()
    {
        _coroutine = null;
        Collider2D.enabled = true;
        gameObject.SetActive(true);
        _currentValue = 1;
        SetAlfaColor(1);
        base.ResetToDefault();
    }

    private IEnumerator _Disolve()
    {
        // Alpha drops by Speed per second, so at Speed 1 it takes 0.7 s to go from 1 to 0.3.
        var value = Time.deltaTime * Speed;
        _currentValue -= value;
        SetAlfaColor(_currentValue);
        // The patch snaps to zero alpha rather than fading past MinValue.
        if (_currentValue <= MinValue)
        {
            SetAlfaColor(0);
            Collider2D.enabled = false;
            gameObject.SetActive(false);
            Sheep.UpdateProgress();
            yield break;
        }
        yield return new WaitForSeconds(Time.deltaTime);
        yield return _Disolve();
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Clipper"))
        {
            if (other.gameObject.GetComponent<Clipper>().IsDisabled)
            {
                return;
            }
            // A non-null _coroutine means fading is already running, so a second enter does not
            // start another chain.
            if (_coroutine == null && !IsDisolveDone)
            {
                _coroutine = StartCoroutine(_Disolve());
            }
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Clipper"))
        {
            if (_coroutine != null)
            {
                _coroutine = null;
                // StopAllCoroutines also stops the nested steps. Clearing _coroutine lets the next
                // enter restart from _currentValue.
                StopAllCoroutines();
            }
        }
    }

    private void SetAlfaColor(float value)
    {
        var color = Sprite.color;
        color.a = value;
        Sprite.color = color;
    }
}
