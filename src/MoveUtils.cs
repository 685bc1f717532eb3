/*
 * A coroutine that moves a transform toward a destination by at most Time.deltaTime times speed
 * per step. After each step it waits and runs itself again until the transform is close enough,
 * then snaps it to the destination.
 */
using System;
using System.Collections;
using UnityEngine;

public class MoveUtils
{
    public IEnumerator MoveToPosition(Transform objectTransform, Vector3 destination, float precision = 100, float speed = 1, Action onDoneAction = null, bool isBlockInput = true)
    {
        if (isBlockInput)
        {
            GameManager.BlockInput();
        }

        Vector3 currentPosition = objectTransform.position;

        Vector3 newPosition = Vector3.MoveTowards(currentPosition, destination, Time.deltaTime * speed);

        objectTransform.position = newPosition;

        // The test uses the position from before this step's move; a precision of 100 stops within
        // 0.01 units. onDoneAction runs before the snap. UnblockInput runs only here, while
        // BlockInput runs at the start of every step.
        if (Vector3.Distance(currentPosition, destination) < 1f / precision)
        {
            if (onDoneAction != null) onDoneAction();
            objectTransform.position = destination;

            if (isBlockInput)
            {
                GameManager.UnblockInput();
            }

            yield break;
        }

        yield return new WaitForSeconds(Time.deltaTime);
        yield return MoveToPosition(objectTransform, destination, precision, speed, onDoneAction, isBlockInput);
    }
}
