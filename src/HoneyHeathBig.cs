/*
 * Fills jars one at a time, up to MaxJarCount. A click is accepted only after OnJarMoveEnd has
 * flagged a jar in place and while no fill is running. StartFill plays the fill animation and
 * sounds, then swaps the jar for a spawned full jar under TrashHolder and starts its move. After
 * that it advances progress and shows the next empty jar.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class HoneyHeathBig : Reset
{
    public BaseSceneManager SceneManager;
    public Animator Animator;
    public GameObject FullJar;
    public Transform TrashHolder;
    public Vector3 CanPosition;
    public GameObject Jar;
    public Reset EmptyJar;
    public int MaxJarCount = 3;
    
    private bool _isFill;
    private int _currentJarIndex = 0;
    private bool _isJar;

    private void OnEnable()
    {
        EmptyJar.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "JarJoinLong", 0, 1.2f);
    }

    public override void ResetToDefault()
    {
        Jar.gameObject.SetActive(false);
        EmptyJar.ResetToDefault();
        _currentJarIndex = 0;
        _isFill = false;
        _isJar = false;
        base.ResetToDefault();
    }

    public void OnJarMoveEnd()
    {
        _isJar = true;
    }
    public void OnClick()
    {
        if (!_isJar || _isFill || _currentJarIndex >= MaxJarCount)
        {
            return;
        }
        _isFill = true;
        Jar.gameObject.SetActive(true);
        EmptyJar.ResetToDefault();
        StartCoroutine(StartFill());
    }

    private IEnumerator StartFill()
    {
        // The jar is counted at the start, so with MaxJarCount 3 the third fill ends after
        // progress without showing another empty jar.
        _currentJarIndex++;
        Animator.SetTrigger("IsFill");
        Singleton<GameManager>.Instance.PlayFarmSound("FlowingHoney");
        yield return new WaitForSeconds(1f);
        Singleton<GameManager>.Instance.PlayFarmSound("CloseJarTopGlass");
        yield return new WaitForSeconds(1.5f);
        Jar.gameObject.SetActive(false);
        var item = Instantiate(FullJar, CanPosition, Quaternion.identity, TrashHolder);
        item.gameObject.SetActive(true);
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "JarLeftLong", 1, 1.2f);
        item.GetComponent<Move>().StartMove();
        // These flags are cleared before the last wait; a further click still needs OnJarMoveEnd
        // to set _isJar again.
        _isFill = false;
        _isJar = false;
        yield return new WaitForSeconds(1f);
        SceneManager.UpdateProgress();
        if (_currentJarIndex >= MaxJarCount) yield break;
        Singleton<GameManager>.Instance.PlaySoundWithDelay(SoundType.Farm, "JarJoinLong", 0, 1.2f);
        EmptyJar.gameObject.SetActive(true);
    }
}
