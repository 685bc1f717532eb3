/*
 * Grows and shrinks its object's scale on all axes between MinSize and MaxSize at GrowFactor per
 * second. It can scale up once, down once, or repeat both while IsLoop holds. Public starters stop
 * any scaling already running, and OnEnable can start the loop automatically.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
 
public class Scale : MonoBehaviour
{
    public float MaxSize;
    public float MinSize;
    public float GrowFactor;
    public bool IsLoop;
    public bool StartAutomatic;
 
    Transform _transform;
 
    void OnEnable()
    {
        // Caches the transform for SetScale, so SetScale depends on OnEnable having run.
        _transform = transform;
        if (StartAutomatic)
        {
            StartCoroutine(_StartScale());
        }
    }
 
    public void SetScale(Vector3 vector)
    {
        _transform.localScale = vector;
    }
 
    public void SetScaleByTime(Vector3 vector)
    {
        StartCoroutine(_StartScale());
    }
 
    public void ScaleUp()
    {
        StopAllCoroutines();
 
        // Stopping happens even for an inactive object, but a new coroutine cannot start there, so
        // the method returns.
        if (!gameObject.activeSelf) return;
 
        StartCoroutine(StartScaleUp());
    }
 
    public void ScaleDown()
    {
        StopAllCoroutines();
        if (!gameObject.activeSelf) return;
        StartCoroutine(StartScaleDown());
    }
 
    public void StartScale()
    {
        StopAllCoroutines();
 
        if (!gameObject.activeSelf) return;
 
        StartCoroutine(_StartScale());
    }
 
    public void Stop()
    {
        StopAllCoroutines();
    }
 
    IEnumerator _StartScale()
    {
        // IsLoop is checked once per up-down cycle, so clearing it ends the loop after the current
        // cycle.
        while (IsLoop)
        {
            yield return StartScaleUp();
            yield return new WaitForSeconds(Time.deltaTime);
            yield return StartScaleDown();
            yield return new WaitForSeconds(Time.deltaTime);
        }
    }
 
    IEnumerator StartScaleUp()
    {
        // Only x is checked, and the step is applied before the next check, so scale can
        // overshoot: x 0.98 with MaxSize 1 and a 0.05 step ends at 1.03.
        while (MaxSize >= transform.localScale.x)
        {  
            // The same amount is added to every axis, so axes that start unequal keep their
            // difference.
            transform.localScale += Vector3.one * Time.deltaTime * GrowFactor;
            yield return null;
        }
    }
 
    IEnumerator StartScaleDown()
    {
        while (MinSize <= transform.localScale.x)
        {
            transform.localScale -= Vector3.one * Time.deltaTime * GrowFactor;
            yield return null;
        }
    }
}
