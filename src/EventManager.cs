/*
 * Keeps one listener list per event name in a static dictionary, filled by StartListening and
 * emptied by StopListening; TriggerEvent calls that name's listeners in registration order.
 */
using System.Collections.Generic;
using UnityEngine.Events;

/// <summary>
/// Named event bus. Listeners stay registered until StopListening, across scene loads too; a
/// listener whose object has been destroyed is skipped.
/// </summary>
public static class EventManager
{
    private static readonly Dictionary<string, List<UnityAction>> events = new Dictionary<string, List<UnityAction>>();

    public static void StartListening(string eventName, UnityAction listener)
    {
        if (!events.TryGetValue(eventName, out List<UnityAction> listeners))
        {
            listeners = new List<UnityAction>();
            events[eventName] = listeners;
        }
        // A listener added twice runs twice per trigger, and each StopListening call removes only
        // one copy.
        listeners.Add(listener);
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        if (events.TryGetValue(eventName, out List<UnityAction> listeners))
        {
            listeners.Remove(listener);
        }
    }

    public static void TriggerEvent(string eventName)
    {
        if (!events.TryGetValue(eventName, out List<UnityAction> listeners))
        {
            return;
        }
        // Iterates over a copy, so a listener that starts or stops listening during the call
        // changes only later triggers.
        foreach (UnityAction listener in listeners.ToArray())
        {
            // A listener on a static method has no target and always runs.
            if (listener.Target is UnityEngine.Object target && target == null)
            {
                continue;
            }
            listener();
        }
    }
}
