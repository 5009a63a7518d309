/*
 * Global events keyed by string and held as multicast delegates. A handler added twice runs twice,
 * and each removal takes off one copy. Broadcast skips events with no handlers left.
 */
using System;
using System.Collections.Generic;

public static class Messenger
{
	static Dictionary<string, Action> s_Events = new Dictionary<string, Action>();

	public static void AddListener(string eventType, Action handler)
	{
		Action handlers;
		s_Events.TryGetValue(eventType, out handlers);
		s_Events[eventType] = handlers + handler;
	}

	public static void RemoveListener(string eventType, Action handler)
	{
		Action handlers;
		if (s_Events.TryGetValue(eventType, out handlers))
			s_Events[eventType] = handlers - handler;
	}

	public static void Broadcast(string eventType)
	{
		Action handlers;
		if (s_Events.TryGetValue(eventType, out handlers) && handlers != null)
			handlers();
	}
}
