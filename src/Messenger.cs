/*
 * Keeps one global table from message name to a combined delegate. Add chains a handler onto the
 * name's entry and Remove takes it off; Messenger<T> and Messenger<T, U> go through these internal
 * members, so all three forms share the table, and adding a handler of another signature under a
 * used name makes Delegate.Combine throw. Broadcast casts the stored delegate to the Action type
 * it expects, so an entry of another type is skipped like a missing one.
 */
using System;
using System.Collections.Generic;

namespace ixvenia.messengers
{
    // Named messages; one with no listener is dropped.
    public static class Messenger
    {
        static readonly Dictionary<string, Delegate> eventTable = new Dictionary<string, Delegate>();

        public static void AddListener(string eventType, Action handler) { Add(eventType, handler); }

        public static void Broadcast(string eventType) { (Listeners(eventType) as Action)?.Invoke(); }

        internal static void Add(string eventType, Delegate handler)
        {
            // Combine with a null entry returns the handler itself; the same handler added twice
            // runs twice.
            eventTable[eventType] = Delegate.Combine(eventTable.GetValueOrDefault(eventType), handler);
        }

        internal static void Remove(string eventType, Delegate handler)
        {
            // Removing the last handler stores null, which Broadcast treats as no listener.
            eventTable[eventType] = Delegate.Remove(eventTable.GetValueOrDefault(eventType), handler);
        }

        internal static Delegate Listeners(string eventType) { return eventTable.GetValueOrDefault(eventType); }
    }
}

public enum MessengerMode
{
    DONT_REQUIRE_LISTENER,
    REQUIRE_LISTENER,
}

public static class Messenger<T>
{
    public static void AddListener(string eventType, Action<T> handler) { ixvenia.messengers.Messenger.Add(eventType, handler); }

    public static void RemoveListener(string eventType, Action<T> handler) { ixvenia.messengers.Messenger.Remove(eventType, handler); }

    public static void Broadcast(string eventType, T arg1, MessengerMode mode = MessengerMode.DONT_REQUIRE_LISTENER)
    {
        (ixvenia.messengers.Messenger.Listeners(eventType) as Action<T>)?.Invoke(arg1);
    }
}

public static class Messenger<T, U>
{
    public static void AddListener(string eventType, Action<T, U> handler) { ixvenia.messengers.Messenger.Add(eventType, handler); }

    public static void Broadcast(string eventType, T arg1, U arg2, MessengerMode mode = MessengerMode.DONT_REQUIRE_LISTENER)
    {
        (ixvenia.messengers.Messenger.Listeners(eventType) as Action<T, U>)?.Invoke(arg1, arg2);
    }
}
