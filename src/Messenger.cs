/*
 * Dispatches named events to handler methods by reflection, using a static table that maps each
 * event name to its registered target and method pairs. Handlers come from Action delegates or
 * from methods marked with the Handler attribute through RegisterAll; the enum overloads convert
 * the enum to its name. During dispatch each target is treated as a MonoBehaviour: destroyed ones
 * are dropped, and inactive ones are skipped unless registered with playThenDisabled.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class Messenger
{
	class GameEvent
	{
		class EventHandlerData
		{
			public bool playThenDisabled;
			public System.Object handle;
			public MethodInfo method;
		}

		public string eventName;
		readonly List<EventHandlerData> eventHandlers = new List<EventHandlerData>();

		public void Invoke(object[] args)
		{
			for (var i = 0; i < eventHandlers.Count; i++)
			{
				var evdata = eventHandlers[i];
				var behaviour = (MonoBehaviour)evdata.handle;

				// Unity makes a destroyed object compare equal to null, so this check catches
				// destroyed targets as well as null ones, such as the missing target of a static
				// delegate; such entries are removed.
				if (behaviour != null && !behaviour.Equals(null))
				{
					if (behaviour.gameObject.activeSelf || evdata.playThenDisabled)
					{
						var method = evdata.method;
						var parameters = method.GetParameters();

						// Only the argument count is checked; on a mismatch the error is logged
						// and the remaining handlers of this event are not called.
						if (args.Length != parameters.Length)
						{
							Debug.LogError("Type mismatch! Event: " + eventName + " Handler: " + evdata.handle + " GameObject Listener: " + behaviour.name );
							break;
						}

						method.Invoke(evdata.handle, args);
					}
				}
				else
				{
					eventHandlers.Remove(eventHandlers[i]);
					// Steps back so the element that shifted into slot i is not skipped.
					i--;
				}
			}
		}

		public void RegisterHandler(System.Object handler, MethodInfo method, bool playThenDisabled = false)
		{
			// A target and method pair is stored once, so registering it again does not lead to
			// repeated calls.
			foreach (var eh in eventHandlers)
			{
				if (eh.handle == handler && eh.method == method)
					return;
			}

			var evdata = new EventHandlerData { handle = handler, method = method, playThenDisabled = playThenDisabled };
			eventHandlers.Add(evdata);
		}

		public void UnregiserHandler(System.Object handler, MethodInfo method)
		{
			foreach (var eh in eventHandlers)
			{
				if (eh.handle != handler || eh.method != method)
					continue;
				// Returning right after Remove stops the foreach from continuing over the changed
				// list.
				eventHandlers.Remove(eh);
				return;
			}
		}
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public class Handler : System.Attribute
	{
		public string EventName { get; set; }
		public bool PlayThenDisabled { get; set; }
		public Handler(string eventName, bool playThenDisabled = false)
		{
			EventName = eventName;
			PlayThenDisabled = playThenDisabled;
		}
		public Handler(Events eventName, bool playThenDisabled = false)
		{
			EventName = eventName.ToString();
			PlayThenDisabled = playThenDisabled;
		}
	}

	static readonly Dictionary<string, GameEvent> eventsDictionary = new Dictionary<string, GameEvent>();
	static BindingFlags bingingFlags = BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy;

	public static bool debug = false;
	public static void Register(string eventName, Action action, bool playThenDisabled = false)
	{
		if (!eventsDictionary.ContainsKey(eventName))
		{
			var gameEvent = new GameEvent { eventName = eventName };
			eventsDictionary.Add(eventName, gameEvent);
		}

		var ge = eventsDictionary[eventName];
		ge.RegisterHandler(action.Target, action.Method, playThenDisabled);
	}
	
	public static void Register(Events eventName, Action action, bool playThenDisabled = false)
	{
		Register(eventName.ToString(), action, playThenDisabled);
	}

	public static void Unregister(string eventName, Action action)
	{
		if (!eventsDictionary.ContainsKey(eventName))
			return;

		var ge = eventsDictionary[eventName];
		ge.UnregiserHandler(action.Target, action.Method);
	}
	
	public static void Unregister(Events eventName, Action action)
	{
		Unregister(eventName.ToString(), action);
	}

	public static void Invoke(string eventName, params object[] args)
	{
		if (debug)
			Debug.Log("Messenger: " + eventName);

		if (!eventsDictionary.ContainsKey(eventName))
			return;

		var gameEvent = eventsDictionary[eventName];
		gameEvent.Invoke(args);
	}

	public static void Invoke(Events eventName, params object[] args)
	{
		Invoke(eventName.ToString(), args);
	}

	public static void RegisterAll(object handler)
	{
		// The flags include non-public, static and inherited static methods, so private attributed
		// methods are registered too. A method can carry several Handler attributes and is added
		// to each named event.
		var methods = handler.GetType().GetMethods(bingingFlags);

		foreach (var method in methods)
		{
			var hs = (Handler[]) method.GetCustomAttributes(typeof (Handler), true);
			if (hs.Length == 0)
				continue;

			foreach (var h in hs)
			{
				var eventName = h.EventName;

				if (!eventsDictionary.ContainsKey(eventName))
				{
					var gameEvent = new GameEvent { eventName = eventName };
					eventsDictionary.Add(eventName, gameEvent);
				}

				var ev = eventsDictionary[eventName];
				ev.RegisterHandler(handler, method , h.PlayThenDisabled);
			}
		}
	}
}
