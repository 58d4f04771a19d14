// Stand-in for UnityEngine.Events: UnityEvent with runtime listeners (AddListener/Invoke), UnityAction.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Runtime listeners are not serialized, so an instantiated copy starts without them (as in Unity).</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> calls;
		private List<Delegate> Calls => calls ??= new List<Delegate>();
		protected void Add(Delegate d) { if (d != null) Calls.Add(d); }
		/// <summary>A copy, so listeners may add or remove listeners while the event runs.</summary>
		protected Delegate[] Snapshot() => Calls.ToArray();
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => Add(call);
		public void Invoke() { foreach (UnityAction c in Snapshot()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => Add(call);
		public void Invoke(T0 arg0) { foreach (UnityAction<T0> c in Snapshot()) c(arg0); }
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => Add(call);
		public void Invoke(T0 arg0, T1 arg1) { foreach (UnityAction<T0, T1> c in Snapshot()) c(arg0, arg1); }
	}
}
