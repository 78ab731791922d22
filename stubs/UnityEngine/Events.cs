// Stand-in for Unity's events (UnityEngine.Events): UnityAction delegates and UnityEvent lists of
// listeners, as the buttons and purchase events use them. Instantiate gives a copied component a
// copy of each event with the same listeners (cloneEvent).
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>
	/// The common part of the events: their listeners, in the order they were added.
	/// </summary>
	public abstract class UnityEventBase
	{
		internal readonly List<Delegate> listeners = new List<Delegate>();

		/// <summary>
		/// A new event of the same type with the same listeners (for Instantiate).
		/// </summary>
		internal abstract UnityEventBase cloneEvent();

		internal UnityEventBase cloneWithListeners()
		{
			UnityEventBase copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
			copy.listeners.AddRange(listeners);
			return copy;
		}
	}

	/// <summary>
	/// An event without arguments.
	/// </summary>
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		/// <summary>
		/// Calls every listener in order; a listener added or removed meanwhile counts from the
		/// next call.
		/// </summary>
		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) call();
		}

		internal override UnityEventBase cloneEvent()
		{
			return cloneWithListeners();
		}
	}

	/// <summary>
	/// An event with one argument.
	/// </summary>
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray()) call(arg0);
		}

		internal override UnityEventBase cloneEvent()
		{
			return cloneWithListeners();
		}
	}

	/// <summary>
	/// An event with two arguments.
	/// </summary>
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0, T1 arg1)
		{
			foreach (UnityAction<T0, T1> call in listeners.ToArray()) call(arg0, arg1);
		}

		internal override UnityEventBase cloneEvent()
		{
			return cloneWithListeners();
		}
	}
}
