// Stand-in for UnityMainThreadDispatcher: queues actions from any thread and runs them in Update on the main thread.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UnityMainThreadDispatcher : MonoBehaviour
{
    static readonly Queue<Action> executionQueue = new Queue<Action>();
    static UnityMainThreadDispatcher instance;

    static UnityMainThreadDispatcher()
    {
        Engine.Resetting += () => { lock (executionQueue) { executionQueue.Clear(); } instance = null; };
    }

    /// <summary>The dispatcher; one is created on a new GameObject when none exists.</summary>
    public static UnityMainThreadDispatcher Instance()
    {
        // The widely used UnityMainThreadDispatcher throws when no instance is in the scene; this
        // stub never fails here.
        if (instance == null)
        {
            var go = new GameObject("UnityMainThreadDispatcher");
            instance = go.AddComponent<UnityMainThreadDispatcher>();
            DontDestroyOnLoad(go);
        }
        return instance;
    }

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    void OnDestroy()
    {
        if (ReferenceEquals(instance, this))
        {
            instance = null;
        }
    }

    void Update()
    {
        Action[] now;
        lock (executionQueue)
        {
            now = executionQueue.ToArray();
            executionQueue.Clear();
        }
        foreach (var action in now)
        {
            action();
        }
    }

    public void Enqueue(IEnumerator action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(() => StartCoroutine(action));
        }
    }

    public void Enqueue(Action action)
    {
        lock (executionQueue)
        {
            executionQueue.Enqueue(action);
        }
    }
}
