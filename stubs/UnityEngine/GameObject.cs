// Stand-in for Unity's GameObject: a named, tagged node of the scene tree that carries components.
// It wakes its components (Awake) the first time it is active in the scene, and is taken apart by
// Destroy at the end of the frame, children included.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		static long nextSerial;

		/// <summary>Creation order of GameObjects and components alike.</summary>
		internal static long newSerial()
		{
			return ++nextSerial;
		}

		internal readonly long serial;
		/// <summary>Set by DontDestroyOnLoad on the root of a tree kept through scene loads.</summary>
		internal bool keepOnLoad;
		/// <summary>Set on the root of a prefab (EngineHost.newPrefab): its tree is not in the scene.</summary>
		internal bool prefabRoot;

		bool active = true;
		readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;

		public string tag { get; set; } = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			serial = newSerial();
			ownTransform = new Transform();
			ownTransform.gameObject = this;
			ownTransform.serial = newSerial();
			ownTransform.awoken = true;
			components.Add(ownTransform);
			EngineHost.addRoot(this);
		}

		public Transform transform
		{
			get { return ownTransform; }
		}

		/// <summary>The object itself, as on a component.</summary>
		public GameObject gameObject
		{
			get { return this; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		/// <summary>Active itself and every parent active.</summary>
		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; !ReferenceEquals(t, null); t = t.parent) {
					if (!t.gameObject.active) return false;
				}
				return true;
			}
		}

		public void SetActive(bool value)
		{
			active = value;
			if (value) wake(this);
		}

		internal void setActiveQuietly(bool value)
		{
			active = value;
		}

		/// <summary>True for a live object of the scene: not destroyed and not part of a prefab.</summary>
		internal bool inScene
		{
			get
			{
				if (destroyed) return false;
				Transform t = ownTransform;
				while (!ReferenceEquals(t.parent, null)) t = t.parent;
				return !t.gameObject.prefabRoot;
			}
		}

		// ---- components ----

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		/// <summary>A new component made with its parameterless constructor; it wakes at once when the object is active in the scene.</summary>
		public Component AddComponent(Type componentType)
		{
			Component c = addComponentQuietly(componentType);
			wake(this);
			return c;
		}

		internal Component addComponentQuietly(Type componentType)
		{
			var c = (Component)Activator.CreateInstance(componentType, true);
			c.gameObject = this;
			c.serial = newSerial();
			components.Add(c);
			return c;
		}

		internal void removeComponent(Component c)
		{
			components.RemoveAll(x => ReferenceEquals(x, c));
		}

		internal List<Component> componentList()
		{
			return components;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return default(T);
		}

		/// <summary>Every T on this object.</summary>
		public T[] GetComponents<T>()
		{
			var found = new List<T>();
			foreach (Component c in components) {
				if (c is T t) found.Add(t);
			}
			return found.ToArray();
		}

		/// <summary>The first T on this object or below it, depth first, among active objects.</summary>
		public T GetComponentInChildren<T>()
		{
			var found = new List<T>();
			collect(this, found, true);
			return found.Count > 0 ? found[0] : default(T);
		}

		/// <summary>Every T on this object and below it, depth first, among active objects.</summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			collect(this, found, false);
			return found.ToArray();
		}

		static void collect<T>(GameObject go, List<T> found, bool firstOnly)
		{
			if (!go.activeInHierarchy) return;
			foreach (Component c in go.components) {
				if (c is T t) {
					found.Add(t);
					if (firstOnly) return;
				}
			}
			foreach (Transform child in go.ownTransform) {
				collect(child.gameObject, found, firstOnly);
				if (firstOnly && found.Count > 0) return;
			}
		}

		// ---- lifecycle ----

		/// <summary>
		/// Awake for every component in the object's tree that has not woken yet and is active in
		/// the scene; nothing while a scene builder runs (EngineHost.build wakes them afterwards).
		/// </summary>
		internal static void wake(GameObject go)
		{
			if (EngineHost.holdingAwake || !go.inScene || !go.activeInHierarchy) return;
			var list = new List<Component>();
			treeComponents(go, list);
			foreach (Component c in list) {
				// An earlier Awake may have deactivated or woken it.
				if (!c.awoken && !c.destroyed && c.gameObject.activeInHierarchy) c.awake();
			}
		}

		internal static void treeComponents(GameObject go, List<Component> list)
		{
			list.AddRange(go.components);
			foreach (Transform child in go.ownTransform) treeComponents(child.gameObject, list);
		}

		/// <summary>Takes the object out of the tree and marks it and everything below it destroyed.</summary>
		internal static void destroyTree(GameObject go)
		{
			go.ownTransform.detach();
			markDestroyed(go);
		}

		static void markDestroyed(GameObject go)
		{
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.ownTransform) markDestroyed(child.gameObject);
		}
	}
}
