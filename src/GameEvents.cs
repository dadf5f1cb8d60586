/*
 * Keeps a static map from each GameEvent to its registered actions, which FireEvent calls in
 * registration order. An action registered twice runs twice. An event with no registrations fires
 * as a no-op. UnregisterAllEvents drops every list at once.
 */
using System.Collections.Generic;

public static class GameEvents
{
    private static Dictionary<GameEvent, List<GameAction>> events = new Dictionary<GameEvent, List<GameAction>>();

    public static void RegisterEvent(GameEvent gameEvent, GameAction action)
    {
        if (!events.ContainsKey(gameEvent))
            events[gameEvent] = new List<GameAction>();
        events[gameEvent].Add(action);
    }

    public static void UnregisterAllEvents()
    {
        events.Clear();
    }

    public static void FireEvent(GameEvent gameEvent)
    {
        if (!events.ContainsKey(gameEvent)) return;
        // A copy, so actions may register new ones while the event fires.
        foreach (GameAction action in events[gameEvent].ToArray())
            action();
    }
}
