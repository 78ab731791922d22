// Stand-in for Unity's Component, Behaviour and MonoBehaviour, and for the way Unity calls a
// script's message methods (Awake, Start, Update, OnTriggerStay2D, OnTriggerExit2D): found by name,
// private or not, and any exception they throw is logged while the frame goes on.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		/// <summary>Creation order (shared with GameObjects).</summary>
		internal long serial;
		/// <summary>Awake has run (or the component needs none).</summary>
		internal bool awoken;

		public Transform transform
		{
			get { return gameObject.transform; }
		}

		public string tag
		{
			get { return gameObject.tag; }
			set { gameObject.tag = value; }
		}

		public T GetComponent<T>()
		{
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>()
		{
			return gameObject.GetComponentInChildren<T>();
		}

		internal void awake()
		{
			awoken = true;
			MonoBehaviour script = this as MonoBehaviour;
			if (script != null) Messages.send(script, "Awake");
		}
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>A disabled behaviour gets no Start or Update.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		public bool isActiveAndEnabled
		{
			get { return isEnabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>Start has run.</summary>
		internal bool started;
	}

	/// <summary>
	/// Calls a script's message methods by name, as Unity does.
	/// </summary>
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> found = new Dictionary<(Type, string), MethodInfo>();
		static readonly Type[] colliderArgument = { typeof(Collider2D) };

		/// <summary>The instance method of that name, declared on the script's class or a base class below MonoBehaviour.</summary>
		static MethodInfo find(Type type, string name, Type[] parameters)
		{
			MethodInfo m;
			if (found.TryGetValue((type, name), out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				m = t.GetMethod(name, BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public
					| BindingFlags.NonPublic, null, parameters, null);
			}
			found[(type, name)] = m;
			return m;
		}

		internal static void send(MonoBehaviour script, string name)
		{
			call(script, find(script.GetType(), name, Type.EmptyTypes), null);
		}

		internal static void send(MonoBehaviour script, string name, Collider2D other)
		{
			call(script, find(script.GetType(), name, colliderArgument), new object[] { other });
		}

		static void call(MonoBehaviour script, MethodInfo m, object[] args)
		{
			if (m == null) return;
			try {
				m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
			} catch (Exception e) {
				log(e);
			}
		}

		/// <summary>As Unity's console shows it: the exception and message, then where it was thrown.</summary>
		static void log(Exception e)
		{
			string where = "";
			if (e.StackTrace != null) where = e.StackTrace.Split('\n')[0].Trim();
			Debug.LogError(e.GetType().Name + ": " + e.Message + (where.Length > 0 ? "\n" + where : ""));
		}
	}
}
