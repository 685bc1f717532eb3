// Stand-in for the third-party main-thread dispatcher: actions queued from any thread run in its
// Update, on the game's loop.
using System;
using System.Collections.Concurrent;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    private static UnityMainThreadDispatcher _instance;
    private readonly ConcurrentQueue<Action> _queue = new ConcurrentQueue<Action>();

    public static UnityMainThreadDispatcher Instance()
    {
        if (!_instance) _instance = new GameObject("UnityMainThreadDispatcher").AddComponent<UnityMainThreadDispatcher>();
        return _instance;
    }

    public void Enqueue(Action action) => _queue.Enqueue(action);

    private void Update()
    {
        while (_queue.TryDequeue(out var action)) action();
    }
}
