// Stand-in for the Messenger script that games copy in (not served): named events with zero to
// four arguments. A broadcast that nobody listens to does nothing.
using System;
using System.Collections.Generic;

public static class Messenger
{
    public static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

    public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }
    public static void AddListener<T>(string eventType, Action<T> handler) { Add(eventType, handler); }
    public static void AddListener<T, U>(string eventType, Action<T, U> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V>(string eventType, Action<T, U, V> handler) { Add(eventType, handler); }
    public static void AddListener<T, U, V, X>(string eventType, Action<T, U, V, X> handler) { Add(eventType, handler); }

    public static void RemoveListener(string eventType, Action handler) { Remove(eventType, handler); }
    public static void RemoveListener<T>(string eventType, Action<T> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U>(string eventType, Action<T, U> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V>(string eventType, Action<T, U, V> handler) { Remove(eventType, handler); }
    public static void RemoveListener<T, U, V, X>(string eventType, Action<T, U, V, X> handler) { Remove(eventType, handler); }

    public static void Broadcast(string eventType) { Get<Action>(eventType)?.Invoke(); }
    public static void Broadcast<T>(string eventType, T arg1) { Get<Action<T>>(eventType)?.Invoke(arg1); }
    public static void Broadcast<T, U>(string eventType, T arg1, U arg2) { Get<Action<T, U>>(eventType)?.Invoke(arg1, arg2); }
    public static void Broadcast<T, U, V>(string eventType, T arg1, U arg2, V arg3) { Get<Action<T, U, V>>(eventType)?.Invoke(arg1, arg2, arg3); }
    public static void Broadcast<T, U, V, X>(string eventType, T arg1, U arg2, V arg3, X arg4) { Get<Action<T, U, V, X>>(eventType)?.Invoke(arg1, arg2, arg3, arg4); }

    private static void Add(string eventType, Delegate handler)
    {
        Delegate current;
        eventTable.TryGetValue(eventType, out current);
        eventTable[eventType] = Delegate.Combine(current, handler);
    }

    private static void Remove(string eventType, Delegate handler)
    {
        Delegate current;
        if (!eventTable.TryGetValue(eventType, out current))
        {
            // Removing from an event type that has no listeners returns quietly here, whereas the
            // Messenger script this imitates throws a ListenerException.
            return;
        }
        current = Delegate.Remove(current, handler);
        if (current == null)
        {
            eventTable.Remove(eventType);
        }
        else
        {
            eventTable[eventType] = current;
        }
    }

    // A listener of other argument types is a programming error, as in the original script.
    private static TDelegate Get<TDelegate>(string eventType) where TDelegate : Delegate
    {
        Delegate current;
        return eventTable.TryGetValue(eventType, out current) ? (TDelegate)current : null;
    }
}
