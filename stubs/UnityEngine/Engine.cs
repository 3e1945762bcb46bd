// Stand-in for the Unity engine: the frame driver that the host and the tests call. It runs the
// scripts' messages (Awake, Start, FixedUpdate, Update, OnGUI, OnDestroy...), clones, destroys and
// loads levels. It is not part of Unity's API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		/// <summary>Exceptions thrown by scripts; the frame goes on, as in Unity.</summary>
		public static readonly List<Exception> Errors = new List<Exception>();
		/// <summary>Builds the named scene in code; Application.LoadLevel calls it.</summary>
		public static Action<string> SceneLoader;

		static List<GameObject> objects = new List<GameObject>();
		static List<MonoBehaviour> scripts = new List<MonoBehaviour>();
		static List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool deferAwake;
		static float fixedAccumulator;
		internal static string pendingLevel;

		/// <summary>Clears every object, error and clock, for a new run or test.</summary>
		public static void Reset()
		{
			objects.Clear();
			scripts.Clear();
			pendingDestroys.Clear();
			Errors.Clear();
			Debug.messages.Clear();
			pendingLevel = null;
			deferAwake = false;
			fixedAccumulator = 0f;
			Time.Reset();
			Input.Reset();
			Physics.Reset();
			AudioListener.volume = 1f;
			Application.loadedLevelName = "";
		}

		/// <summary>A template object: its scripts do not run and Find does not see it.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		/// <summary>Builds a scene; Awake runs for its scripts once all of it is built.</summary>
		public static void BuildScene(Action build)
		{
			deferAwake = true;
			try { build(); }
			finally { deferAwake = false; }
			foreach (GameObject go in SceneObjects()) WakeSounds(go);
			foreach (MonoBehaviour m in scripts.ToArray()) TryAwake(m);
		}

		/// <summary>Loads a scene at once through the SceneLoader.</summary>
		public static void LoadScene(string name)
		{
			Application.loadedLevelName = name;
			BuildScene(() => SceneLoader(name));
		}

		/// <summary>Plays one frame of dt seconds.</summary>
		public static void Tick(float dt)
		{
			Time.frameCount++;
			// Unity caps deltaTime at Time.maximumDeltaTime, but here the whole dt always passes
			// through. One long Tick therefore runs as many fixed steps as it holds: dt 0.1 with a
			// 0.02 fixed step runs five.
			Time.deltaTimeValue = dt * Time.timeScale;
			Time.time += Time.deltaTimeValue;
			Input.BeginFrame();
			RunStarts();
			fixedAccumulator += Time.deltaTimeValue;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Broadcast("FixedUpdate");
				Physics.Step(Time.fixedDeltaTime);
				Time.inFixedStep = false;
			}
			Camera.ProcessMouse();
			Broadcast("Update");
			RunStarts();
			Broadcast("LateUpdate");
			Camera.RenderAll();
			GUI.Frame();
			EndOfFrame();
		}

		public static void Tick(float dt, int frames)
		{
			for (int i = 0; i < frames; i++) Tick(dt);
		}

		/// <summary>Starts the scripts that awoke since the last pass, and those that their Starts make.</summary>
		static void RunStarts()
		{
			for (bool any = true; any; ) {
				any = false;
				foreach (MonoBehaviour m in scripts.ToArray()) {
					if (m.started || !Runs(m)) continue;
					m.started = any = true;
					Call(m, "Start");
				}
			}
		}

		static bool Runs(MonoBehaviour m)
		{
			return m.awoken && !m.destroyed && m.enabled && m.gameObject.activeInHierarchy;
		}

		/// <summary>Calls a message on every running script that has started.</summary>
		internal static void Broadcast(string message, params object[] args)
		{
			foreach (MonoBehaviour m in scripts.ToArray())
				if (m.started && Runs(m)) Call(m, message, args);
		}

		/// <summary>Calls a message on one object's running scripts.</summary>
		internal static void Send(GameObject go, string message, params object[] args)
		{
			foreach (Component c in go.components.ToArray()) {
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && Runs(m)) Call(m, message, args);
			}
		}

		static MethodInfo FindMethod(Type type, string name, int argCount)
		{
			string key = type.FullName + "." + name + "/" + argCount;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				MethodInfo[] candidates = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(mi => mi.Name == name && !mi.IsAbstract).ToArray();
				found = candidates.FirstOrDefault(mi => mi.GetParameters().Length == argCount)
					?? candidates.FirstOrDefault(mi => mi.GetParameters().Length == 0);
			}
			methods[key] = found;
			return found;
		}

		/// <summary>Calls a script's method by name, private ones too; false when it has none.</summary>
		internal static bool Call(MonoBehaviour m, string name, params object[] args)
		{
			if (args == null) args = new object[0];
			MethodInfo mi = FindMethod(m.GetType(), name, args.Length);
			if (mi == null) return false;
			try {
				mi.Invoke(m, mi.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				// Unity prints such an exception to its console; here Call only adds it to Errors.
				Errors.Add(e.InnerException);
			} catch (ArgumentException e) {
				Errors.Add(e);
			}
			return true;
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		/// <summary>The scene's objects, not the prefabs nor the destroyed ones.</summary>
		internal static IEnumerable<GameObject> SceneObjects()
		{
			return objects.Where(go => !go.isPrefab && !go.destroyed).ToArray();
		}

		/// <summary>The components of type T on active scene objects.</summary>
		internal static IEnumerable<T> Live<T>() where T : Component
		{
			return SceneObjects().Where(go => go.activeInHierarchy).SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed).ToArray();
		}

		internal static void Added(Component c)
		{
			if (c is AudioSource && !deferAwake) WakeSounds(c.gameObject);
			MonoBehaviour m = c as MonoBehaviour;
			if (m == null) return;
			scripts.Add(m);
			if (!deferAwake) TryAwake(m);
		}

		static void TryAwake(MonoBehaviour m)
		{
			if (m.awoken || m.destroyed || m.gameObject.isPrefab || !m.gameObject.activeInHierarchy) return;
			m.awoken = true;
			Call(m, "Awake");
			if (m.enabled && !m.destroyed) Call(m, "OnEnable");
		}

		/// <summary>The AudioSources of an active scene object awake once, each playing its clip when playOnAwake.</summary>
		static void WakeSounds(GameObject go)
		{
			if (go.isPrefab || !go.activeInHierarchy) return;
			foreach (AudioSource a in go.components.OfType<AudioSource>().ToArray())
				if (!a.awoken && !a.destroyed) a.Awake();
		}

		static IEnumerable<GameObject> Tree(GameObject go)
		{
			yield return go;
			foreach (Transform child in go.transform.children.ToArray())
				foreach (GameObject g in Tree(child.gameObject)) yield return g;
		}

		internal static void ActiveChanged(GameObject go, bool nowActive)
		{
			foreach (GameObject g in Tree(go).ToArray()) {
				if (nowActive && !deferAwake) WakeSounds(g);
				foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) {
					if (!nowActive) { if (m.awoken && m.enabled) Call(m, "OnDisable"); }
					else if (!m.awoken) { if (!deferAwake) TryAwake(m); }
					else if (m.enabled) Call(m, "OnEnable");
				}
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			MonoBehaviour m = b as MonoBehaviour;
			if (m == null || !m.awoken || !m.gameObject.activeInHierarchy) return;
			Call(m, m.enabled ? "OnEnable" : "OnDisable");
		}

		internal static void Reparented(Transform t)
		{
			if (t.parent != null && t.parent.gameObject.isPrefab)
				foreach (GameObject g in Tree(t.gameObject)) g.isPrefab = true;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null) {
				// The scripts hear OnDestroy while the object's other components are still there.
				GameObject[] tree = Tree(go).Reverse().ToArray();
				foreach (GameObject g in tree)
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) Farewell(m);
				foreach (GameObject g in tree) {
					foreach (Component c in g.components.ToArray()) DestroyComponent(c, false);
					g.destroyed = true;
				}
				Transform t = (Transform)go.components[0];
				if (t.parentTransform != null) t.parentTransform.children.Remove(t);
				objects.RemoveAll(o => o.destroyed);
				return;
			}
			Component comp = obj as Component;
			// Destroying a Transform is silently ignored here; Unity refuses it too but logs an
			// error.
			if (comp is Transform) return;
			if (comp != null) DestroyComponent(comp, true);
			else obj.destroyed = true;
		}

		static void Farewell(MonoBehaviour m)
		{
			if (!m.awoken || m.destroyed || m.farewelled) return;
			m.farewelled = true;
			if (m.enabled && m.gameObject.activeInHierarchy) Call(m, "OnDisable");
			Call(m, "OnDestroy");
		}

		static void DestroyComponent(Component c, bool detach)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if (m != null) Farewell(m);
			c.destroyed = true;
			if (m != null) scripts.Remove(m);
			if (detach) c.gameObject.components.Remove(c);
		}

		static void EndOfFrame()
		{
			DestroyDue();
			if (pendingLevel == null) return;
			string level = pendingLevel;
			pendingLevel = null;
			foreach (GameObject go in SceneObjects().Where(g => g.transform.parent == null && !g.keepOnLoad).ToArray()) DestroyNow(go);
			pendingDestroys.Clear();
			LoadScene(level);
			// What the new scene's Awake destroyed is gone before its first frame.
			DestroyDue();
		}

		static void DestroyDue()
		{
			KeyValuePair<Object, float>[] due = pendingDestroys.Where(p => p.Value <= Time.time).ToArray();
			pendingDestroys.RemoveAll(p => p.Value <= Time.time);
			foreach (KeyValuePair<Object, float> p in due) DestroyNow(p.Key);
		}

		/// <summary>Instantiate: copies the whole hierarchy, remaps references into the copy, then wakes it.</summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.localScale;
			if (!deferAwake)
				foreach (GameObject g in Tree(copy).ToArray()) {
					WakeSounds(g);
					foreach (MonoBehaviour m in g.components.OfType<MonoBehaviour>().ToArray()) TryAwake(m);
				}
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name, false);
			go.tag = source.tag;
			go.layer = source.layer;
			go.activeFlag = source.activeSelf;
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components.Skip(1)) {
				if (c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = go;
				Behaviour b = c as Behaviour;
				if (b != null) ((Behaviour)n).enabledFlag = b.enabled;
				go.components.Add(n);
				if (n is MonoBehaviour) scripts.Add((MonoBehaviour)n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children) {
				GameObject c = CopyTree(child.gameObject, map);
				c.transform.parentTransform = go.transform;
				go.transform.children.Add(c.transform);
			}
			return go;
		}

		static void CopyFields(Object source, Object target, Dictionary<Object, Object> map)
		{
			for (Type t = source.GetType(); t != typeof(Object); t = t.BaseType) {
				bool engineType = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || f.IsInitOnly) continue;
					if (!engineType && !((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serialized(f.FieldType))) continue;
					f.SetValue(target, Remap(f.GetValue(source), map));
				}
			}
		}

		static bool Serialized(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serialized(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract) return false;
			return t.Assembly == typeof(Object).Assembly || t.IsDefined(typeof(SerializableAttribute), false);
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			Object o = value as Object;
			Object mapped;
			if (!ReferenceEquals(o, null)) return map.TryGetValue(o, out mapped) ? mapped : o;
			Array array = value as Array;
			if (array != null) {
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
