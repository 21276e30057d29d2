/*
 * Global registry of named events built on multicast delegates. Removing the last handler drops
 * the name, and calling a name that is not registered does nothing.
 */
using System.Collections.Generic;

public static class Messenger
{
	public delegate void Callback();

	static Dictionary<string, Callback> events = new Dictionary<string, Callback>();

	public static void AddEvent(string _name, Callback _callback)
	{
		Callback current;
		events.TryGetValue(_name, out current);
		// For a new name, current stays null, and combining null with a delegate yields just the
		// callback.
		events[_name] = current + _callback;
	}

	public static void RemoveCalls(string _name, Callback _callback)
	{
		Callback current;
		if (events.TryGetValue(_name, out current))
		{
			current -= _callback;
			if (current == null)
			{
				events.Remove(_name);
			}
			else
			{
				events[_name] = current;
			}
		}
	}

	public static void CallEvent(string _name)
	{
		Callback current;
		if (events.TryGetValue(_name, out current))
		{
			current();
		}
	}
}
