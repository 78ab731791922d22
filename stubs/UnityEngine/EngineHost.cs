// Stand-in for the Unity player's main loop and scene loading. HOST SIDE: this class is not part of
// Unity's API; the console host and the tests drive the engine through it (register scene builders
// and prefabs, build and load scenes, step frames, set the pointer, list the scene's objects).
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class EngineHost
	{
		/// <summary>Real seconds one step() covers.</summary>
		public static float frameTime = 1f / 30f;
		/// <summary>The pointer (Input.GetMouseButton(0)).</summary>
		public static bool pointerDown;
		/// <summary>Application.persistentDataPath.</summary>
		public static string dataPath = "save";
		/// <summary>Screen.width and Screen.height.</summary>
		public static int screenWidth = 1136, screenHeight = 640;
		/// <summary>The name of the loaded scene.</summary>
		public static string currentScene;

		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		/// <summary>The scene's top objects, in creation order (prefabs are not among them).</summary>
		static readonly List<GameObject> roots = new List<GameObject>();
		static int buildDepth;

		/// <summary>True while a scene builder runs: Awake waits until it returns.</summary>
		internal static bool holdingAwake
		{
			get { return buildDepth > 0; }
		}

		public static void registerScene(string name, Action builder)
		{
			builders[name] = builder;
		}

		/// <summary>A prefab Resources.Load finds by path, e.g. "Prefab/Enemy/EnemyBat".</summary>
		public static void registerPrefab(string path, GameObject prefab)
		{
			prefabs[path] = prefab;
		}

		public static GameObject findPrefab(string path)
		{
			GameObject prefab;
			return prefabs.TryGetValue(path, out prefab) ? prefab : null;
		}

		/// <summary>
		/// A root kept out of the scene, for Instantiate to copy: it and the objects parented under
		/// it get no Awake, Start, Update or physics and are not listed. Add components only once
		/// an object is under it (or inside build), or they wake as scene objects.
		/// </summary>
		public static GameObject newPrefab(string name)
		{
			var prefab = new GameObject(name);
			prefab.prefabRoot = true;
			removeRoot(prefab);
			return prefab;
		}

		/// <summary>
		/// Runs the builder with Awake held back, then Awake for every component that is active in the
		/// scene and not yet awake, in creation order; then the Destroy calls those made.
		/// </summary>
		public static void build(Action builder)
		{
			buildDepth++;
			try {
				builder();
			} finally {
				buildDepth--;
			}
			if (buildDepth > 0) return;
			var waiting = new List<Component>();
			foreach (GameObject go in sceneObjects()) {
				foreach (Component c in go.componentList()) {
					if (!c.awoken) waiting.Add(c);
				}
			}
			waiting.Sort((a, b) => a.serial.CompareTo(b.serial));
			foreach (Component c in waiting) {
				// An earlier Awake may have deactivated, destroyed or woken it.
				if (!c.awoken && !c.destroyed && c.gameObject.inScene && c.gameObject.activeInHierarchy) c.awake();
			}
			Object.destroyPending();
		}

		/// <summary>
		/// Loads the scene now: destroys everything not kept by DontDestroyOnLoad, prints
		/// "== name ==" and builds the scene with its registered builder. Without a builder it
		/// prints "no builder for scene name" and the current scene stays.
		/// </summary>
		public static void loadScene(string name)
		{
			Action builder;
			if (!builders.TryGetValue(name, out builder)) {
				Console.Out.WriteLine("no builder for scene " + name);
				return;
			}
			foreach (GameObject root in roots.ToArray()) {
				if (!root.keepOnLoad) GameObject.destroyTree(root);
			}
			currentScene = name;
			Console.Out.WriteLine("== " + name + " ==");
			build(builder);
		}

		/// <summary>
		/// One frame: time advances; Start for behaviours that have not started; trigger physics;
		/// Update for active, enabled behaviours (Start first for any that has not started); the
		/// dirty UI graphics rebuilt; the frame's Destroy calls carried out; then a scene asked for
		/// with SceneManager.LoadScene is loaded.
		/// </summary>
		public static void step()
		{
			Time.advance(frameTime);
			foreach (MonoBehaviour script in scripts()) {
				if (!script.started && script.awoken && script.isActiveAndEnabled) start(script);
			}
			Physics2D.simulate();
			// Behaviours made during Update are not in the list: their Start and Update come next frame.
			foreach (MonoBehaviour script in scripts()) {
				if (script.destroyed || !script.awoken || !script.isActiveAndEnabled) continue;
				if (!script.started) {
					start(script);
					if (!script.isActiveAndEnabled) continue;
				}
				Messages.send(script, "Update");
			}
			UI.Graphic.rebuildDirtyGraphics();
			Object.destroyPending();
			string next = SceneManager.pendingScene;
			SceneManager.pendingScene = null;
			if (next != null) loadScene(next);
		}

		static void start(MonoBehaviour script)
		{
			script.started = true;
			Messages.send(script, "Start");
		}

		/// <summary>The scene's scripts in creation order.</summary>
		static List<MonoBehaviour> scripts()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in sceneObjects()) {
				foreach (Component c in go.componentList()) {
					MonoBehaviour script = c as MonoBehaviour;
					if (!ReferenceEquals(script, null)) list.Add(script);
				}
			}
			list.Sort((a, b) => a.serial.CompareTo(b.serial));
			return list;
		}

		/// <summary>
		/// The live objects of the scene (DontDestroyOnLoad ones included, prefabs not), depth first
		/// from the roots in creation order, children in their order.
		/// </summary>
		public static List<GameObject> sceneObjects()
		{
			var list = new List<GameObject>();
			foreach (GameObject root in roots) addTree(root, list);
			return list;
		}

		static void addTree(GameObject go, List<GameObject> list)
		{
			list.Add(go);
			foreach (Transform child in go.transform) addTree(child.gameObject, list);
		}

		/// <summary>
		/// For tests: destroys everything (DontDestroyOnLoad objects too), forgets pending Destroy
		/// calls, scene load and touching colliders, resets Time and PlayerPrefs and the pointer.
		/// Registered scenes and prefabs stay.
		/// </summary>
		public static void reset()
		{
			foreach (GameObject root in roots.ToArray()) GameObject.destroyTree(root);
			Object.forgetPending();
			SceneManager.pendingScene = null;
			Physics2D.reset();
			Time.reset();
			PlayerPrefs.reset();
			pointerDown = false;
			currentScene = null;
			buildDepth = 0;
		}

		// ---- the roots, kept by GameObject and Transform ----

		internal static void addRoot(GameObject go)
		{
			if (go.prefabRoot) return;
			int i = roots.Count;
			while (i > 0 && roots[i - 1].serial > go.serial) i--;
			roots.Insert(i, go);
		}

		internal static void removeRoot(GameObject go)
		{
			roots.RemoveAll(x => ReferenceEquals(x, go));
		}
	}
}
