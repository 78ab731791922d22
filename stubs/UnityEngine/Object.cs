// Stand-in for Unity's Object: the base of everything the engine keeps (GameObjects, components,
// sprites, clips). A destroyed object compares equal to null, as in Unity.
// Instantiate copies a GameObject tree; Destroy takes effect at the end of the frame;
// DontDestroyOnLoad keeps a root object, with its children, through scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
	public class Object
	{
		string objectName = "";

		/// <summary>Set when the object has been destroyed; from then on it counts as null.</summary>
		internal bool destroyed;

		/// <summary>The name; a component's name is its GameObject's.</summary>
		public string name
		{
			get
			{
				Component c = this as Component;
				if (!ReferenceEquals(c, null) && !ReferenceEquals(c.gameObject, null)) return c.gameObject.name;
				return objectName;
			}
			set
			{
				Component c = this as Component;
				if (!ReferenceEquals(c, null) && !ReferenceEquals(c.gameObject, null)) c.gameObject.name = value;
				else objectName = value;
			}
		}

		static bool isNull(Object o)
		{
			return ReferenceEquals(o, null) || o.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = isNull(a);
			bool bNull = isNull(b);
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		// Equality outside the operators stays by reference, so collections keep destroyed objects apart.
		public override bool Equals(object other)
		{
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		// ---- Destroy ----

		static readonly List<Object> pendingDestroy = new List<Object>();

		/// <summary>Destroys a GameObject (with its children) or a component at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (isNull(obj) || obj is Transform) return;
			foreach (Object o in pendingDestroy) {
				if (ReferenceEquals(o, obj)) return;
			}
			pendingDestroy.Add(obj);
		}

		/// <summary>Carries out the Destroy calls made so far (the end of the frame).</summary>
		internal static void destroyPending()
		{
			while (pendingDestroy.Count > 0) {
				Object obj = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				if (obj.destroyed) continue;
				GameObject go = obj as GameObject;
				Component c = obj as Component;
				if (!ReferenceEquals(go, null)) {
					GameObject.destroyTree(go);
				} else {
					obj.destroyed = true;
					if (!ReferenceEquals(c, null)) c.gameObject.removeComponent(c);
				}
			}
		}

		internal static void forgetPending()
		{
			pendingDestroy.Clear();
		}

		/// <summary>Keeps a root GameObject (or the root a component is on), with its children, through scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			if (isNull(target)) return;
			GameObject go = target as GameObject;
			if (ReferenceEquals(go, null)) go = ((Component)target).gameObject;
			if (!ReferenceEquals(go.transform.parent, null)) {
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.keepOnLoad = true;
		}

		// ---- Instantiate ----

		/// <summary>A copy of the original's GameObject tree, placed at position with rotation.</summary>
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)copy(original, position, rotation);
		}

		static GameObject treeOf(Object original)
		{
			if (isNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject go = original as GameObject;
			if (go != null) return go;
			Component c = original as Component;
			if (c == null) throw new ArgumentException("Only GameObjects and components can be instantiated.");
			return c.gameObject;
		}

		/// <summary>
		/// Copies the tree: new GameObjects and new component instances (their field initialisers
		/// run), then the saved fields (public or [SerializeField]) copied, with references into the
		/// original tree pointed at the copies. The copy is a root of the scene, named "name(Clone)",
		/// and wakes like any new scene object.
		/// </summary>
		static Object copy(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject source = treeOf(original);
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = copyObjects(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			foreach (KeyValuePair<Component, Component> p in pairs) {
				copyFields(p.Key, p.Value, map);
				Behaviour b = p.Key as Behaviour;
				if (b != null) ((Behaviour)p.Value).enabled = b.enabled;
			}
			root.transform.position = position;
			root.transform.rotation = rotation;
			GameObject.wake(root);
			return map[original];
		}

		static GameObject copyObjects(GameObject src, Transform parent, Dictionary<Object, Object> map,
			List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.setActiveQuietly(src.activeSelf);
			if (parent != null) go.transform.setParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			map[src] = go;
			map[src.transform] = go.transform;
			foreach (Component c in src.componentList()) {
				if (c is Transform) continue;
				Component n = go.addComponentQuietly(c.GetType());
				map[c] = n;
				pairs.Add(new KeyValuePair<Component, Component>(c, n));
			}
			foreach (Transform child in src.transform) {
				copyObjects(child.gameObject, go.transform, map, pairs);
			}
			return go;
		}

		static readonly Dictionary<Type, List<FieldInfo>> savedFieldCache = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>The fields Unity would save: public, or marked [SerializeField]; not static, readonly or [NonSerialized].</summary>
		static List<FieldInfo> savedFields(Type type)
		{
			List<FieldInfo> list;
			if (savedFieldCache.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour)
				&& t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance
					| BindingFlags.Public | BindingFlags.NonPublic)) {
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) list.Add(f);
				}
			}
			savedFieldCache[type] = list;
			return list;
		}

		static readonly object notCopied = new object();

		static void copyFields(object from, object to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in savedFields(from.GetType())) {
				object v = copyValue(f.GetValue(from), map);
				if (!ReferenceEquals(v, notCopied)) f.SetValue(to, v);
			}
		}

		static object copyValue(object v, Dictionary<Object, Object> map)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) {
				Object c;
				return map.TryGetValue(o, out c) ? c : o;
			}
			UnityEventBase e = v as UnityEventBase;
			if (e != null) return e.cloneEvent();
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (t.IsArray) {
				Array a = (Array)v;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) {
					object item = copyValue(a.GetValue(i), map);
					if (!ReferenceEquals(item, notCopied)) n.SetValue(item, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)v) {
					object c = copyValue(item, map);
					n.Add(ReferenceEquals(c, notCopied) ? null : c);
				}
				return n;
			}
			// The game's own [System.Serializable] classes: a copy with its saved fields copied in turn.
			if (t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && t.Assembly == typeof(Object).Assembly
				&& !typeof(Delegate).IsAssignableFrom(t)) {
				object n = memberwiseClone.Invoke(v, null);
				copyFields(v, n, map);
				return n;
			}
			// Anything else is not saved by Unity: the copy keeps its own initial value.
			return notCopied;
		}

		static readonly MethodInfo memberwiseClone =
			typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}
}
