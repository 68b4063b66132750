/*
 * Lets code subscribe to, unsubscribe from and fire named events without holding references to
 * each other. One lazily created singleton owns a map from each event name to the combined
 * delegate of its listeners. StartListening and TriggerEvent create the singleton on first use.
 * StopListening returns early if it was never created. Every listener of an event receives the
 * same optional string payload.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventManager
{
    /// <summary>
    /// Delegates are immutable, so each += or -= builds a new combined delegate that has to be
    /// written back under its key.
    /// </summary>
    private Dictionary<string, Action<string>> eventDictionary;
    private static EventManager eventManager;

    public static EventManager instance
    {
        get
        {
            if (eventManager == null)
            {
                eventManager = new EventManager();
                eventManager.Init();
            }

            return eventManager;
        }
    }

    private void Init()
    {
        if (eventDictionary == null)
            eventDictionary = new Dictionary<string, Action<string>>();
    }

    public static void StartListening(string eventName, Action<string> listener)
    {
        Action<string> thisEvent;

        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent += listener;
            instance.eventDictionary[eventName] = thisEvent;
        }
        else
        {
            thisEvent += listener;
            instance.eventDictionary.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, Action<string> listener)
    {
        // Skips creating the singleton just to remove a listener from a map that would be empty.
        if (eventManager == null) return;

        Action<string> thisEvent;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
        {
            thisEvent -= listener;
            // Removing the last listener yields null. Dropping the key then means TriggerEvent
            // never finds a null delegate to invoke.
            if (thisEvent == null)
                instance.eventDictionary.Remove(eventName);
            else
                instance.eventDictionary[eventName] = thisEvent;
        }
    }

    public static void TriggerEvent(string eventName, string data = null)
    {
        Action<string> thisEvent = null;
        if (instance.eventDictionary.TryGetValue(eventName, out thisEvent))
            thisEvent.Invoke(data);
    }
}
