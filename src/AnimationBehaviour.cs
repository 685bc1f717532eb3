/*
 * Plays clips from the Animations array on the required Animation component by index, after a
 * bounds check that logs an error for an empty array or an index past the end. It also offers a
 * coroutine that waits until that component stops playing and then runs a callback. Awake caches
 * the component, so it must run before any Play call.
 */
using System;
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(Animation))]
public class AnimationBehaviour : MonoBehaviour
{
    public AnimationClip[] Animations;

    private Animation _animation;

    private void Awake()
    {
        _animation = GetComponent<Animation>();
    }

    public void PlayFirst()
    {
        if (!CheckAnimations(0))
        {
            return;
        }
        _animation.Play(Animations[0].name);
    }

    public void PlayLast()
    {
        // With an empty array this is -1, and CheckAnimations rejects it through the Length test.
        int identifier = Animations.Length - 1;
        if (!CheckAnimations(identifier))
        {
            return;
        }
        _animation.Play(Animations[identifier].name);
    }

    public void Play(int identifier)
    {
        // CheckAnimations lets negative indexes through on a non-empty array, so the second test
        // is what stops them.
        if (!CheckAnimations(identifier) || identifier < 0)
        {
            return;
        }
        _animation.Play(Animations[identifier].name);
    }

    private bool CheckAnimations(int identifier)
    {
        if (Animations.Length <= 0 || Animations.Length <= identifier)
        {
            Debug.LogError($"Please set Animations in {gameObject.name}");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Must be run with StartCoroutine. It rechecks isPlaying after each short wait by nesting
    /// itself, and waits delayInvoke only once, after playback has stopped.
    /// </summary>
    public IEnumerator CheckAnimationDone(Action action, float delayInvoke = 0f)
    {
        yield return new WaitForSeconds(Time.deltaTime);
        if (!_animation.isPlaying)
        {
            yield return new WaitForSeconds(delayInvoke);
            action?.Invoke();
            yield break;
        }
        yield return CheckAnimationDone(action, delayInvoke);
    }
}
