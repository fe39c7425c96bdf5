// Stand-in for the game engine's runtime (UnityEngine): the frame loop, scene loading, copies of
// prefabs, coroutines and input, as the host program (Player) drives them. Engine is the host's side:
// it registers scene builders, loads scenes, steps frames and presses keys.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static List<GameObject> world = new List<GameObject>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool loading;
		static string pendingScene;

		/// <summary>Exceptions thrown by the game's scripts; each is printed and the frame goes on.</summary>
		public static List<Exception> Exceptions = new List<Exception>();

		public static string LoadedScene { get; private set; }

		public static event Action<string> SceneLoaded;

		public static IEnumerable<GameObject> Objects { get { return world.ToArray(); } }

		public static void RegisterScene(string name, Action builder) { scenes[name] = builder; }

		public static IEnumerable<string> SceneNames { get { return scenes.Keys; } }

		public static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) {
				throw new ArgumentException("No scene named " + name);
			}
			pendingScene = name;
			PerformLoad();
		}

		internal static void RequestLoad(string name) { pendingScene = name; }

		/// <summary>Takes a built object out of the scene, so it serves only as a prefab to copy.</summary>
		public static void MakePrefab(GameObject go)
		{
			go.inWorld = false;
			world.Remove(go);
			foreach (Transform child in go.transform.children) {
				MakePrefab(child.gameObject);
			}
		}

		public static void Step(float seconds)
		{
			Time.frameCount++;
			Time.unscaledDeltaTime = seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			// Only Start and Update are called each frame here; unlike Unity, this stub never
			// calls LateUpdate, FixedUpdate, OnEnable or OnDisable.
			foreach (MonoBehaviour mb in Behaviours()) {
				if (!mb.started && mb.awoken && Live(mb)) {
					mb.started = true;
					Call(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in Behaviours()) {
				if (mb.started && Live(mb)) {
					Call(mb, "Update");
				}
			}
			foreach (Coroutine c in coroutines.ToArray()) {
				if (c.done) {
					continue;
				}
				// A coroutine here ends once its behaviour is disabled, its object is inactive or
				// it is destroyed; in Unity, setting enabled to false does not stop a behaviour's
				// coroutines, and only deactivating or destroying does.
				if (!Live(c.owner)) {
					c.done = true;
				}
				else if (c.waitingFor is WaitForSeconds ? Time.time >= c.until
					: c.waitingFor is Coroutine ? ((Coroutine)c.waitingFor).done
					: Time.frameCount > c.frame) {
					Advance(c);
				}
			}
			coroutines.RemoveAll(c => c.done);

			foreach (Object obj in toDestroy.ToArray()) {
				DestroyNow(obj);
			}
			toDestroy.Clear();
			if (pendingScene != null) {
				PerformLoad();
			}
		}

		public static void KeyDown(KeyCode key) { Input.pendingDown.Add(key); }
		public static void KeyUp(KeyCode key) { Input.pendingUp.Add(key); }

		/// <summary>Down for one frame, up the next.</summary>
		public static void PressKey(KeyCode key)
		{
			Input.pendingDown.Add(key);
			Input.pressed.Add(key);
		}

		/// <summary>The host going to the background (true) or back (false).</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach (MonoBehaviour mb in Behaviours()) {
				MethodInfo m = FindMethod(mb.GetType(), "OnApplicationPause");
				if (m != null && Live(mb)) {
					Call(mb, m, new object[] { paused });
				}
			}
		}

		/// <summary>Destroys every object, kept ones too, and starts time and input again.</summary>
		public static void Reset()
		{
			foreach (GameObject go in world.ToArray()) {
				DestroyNow(go);
			}
			toDestroy.Clear();
			coroutines.Clear();
			pendingScene = null;
			LoadedScene = null;
			Exceptions.Clear();
			Time.time = 0;
			Time.frameCount = 0;
			Time.timeScale = 1;
			Input.Clear();
		}

		static void PerformLoad()
		{
			string name = pendingScene;
			pendingScene = null;
			if (!scenes.ContainsKey(name)) {
				Report(new ArgumentException("No scene named " + name));
				return;
			}
			foreach (GameObject go in world.ToArray()) {
				if (go.transform.parent == null && !go.kept) {
					DestroyNow(go);
				}
			}
			LoadedScene = name;
			if (SceneLoaded != null) {
				SceneLoaded(name);
			}
			loading = true;
			try {
				scenes[name]();
			}
			finally {
				loading = false;
			}
			foreach (GameObject go in world.ToArray()) {
				if (go.activeInHierarchy) {
					AwakeOwn(go);
				}
			}
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			return world.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy;
		}

		internal static void Register(GameObject go)
		{
			go.inWorld = true;
			world.Add(go);
		}

		internal static void Added(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && !loading && c.gameObject.inWorld && c.gameObject.activeInHierarchy) {
				mb.awoken = true;
				Call(mb, "Awake");
			}
		}

		internal static void Awaken(GameObject go)
		{
			if (loading || !go.inWorld || !go.activeInHierarchy) {
				return;
			}
			AwakeOwn(go);
			foreach (Transform child in go.transform.children.ToArray()) {
				if (child.gameObject.activeSelf) {
					Awaken(child.gameObject);
				}
			}
		}

		static void AwakeOwn(GameObject go)
		{
			foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!mb.awoken) {
					mb.awoken = true;
					Call(mb, "Awake");
				}
			}
		}

		static void DestroyNow(Object obj)
		{
			GameObject go = obj as GameObject;
			// Destroying a single component only marks it and removes it here; Unity would also
			// call OnDestroy on a MonoBehaviour that is destroyed on its own.
			if (go == null) {
				Component c = obj as Component;
				if (c != null) {
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				return;
			}
			foreach (Transform child in go.transform.children.ToArray()) {
				DestroyNow(child.gameObject);
			}
			if (go.transform.parent != null) {
				go.transform.parent.children.Remove(go.transform);
			}
			foreach (Component c in go.components) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) {
					Call((MonoBehaviour)c, "OnDestroy");
				}
				c.destroyed = true;
			}
			go.destroyed = true;
			world.Remove(go);
		}

		/// <summary>Copies an object and its children; references inside it point at the copies.</summary>
		internal static GameObject Copy(GameObject source, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = loading;
			loading = true;
			GameObject copy = CopyTree(source, null, map);
			foreach (KeyValuePair<Object, Object> pair in map.ToArray()) {
				if (pair.Key is Component && !(pair.Key is Transform)) {
					CopyFields(pair.Key, pair.Value, map);
				}
			}
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position;
			copy.transform.localRotation = rotation;
			loading = wasLoading;
			Awaken(copy);
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(source.name);
			go.active = source.active;
			go.layer = source.layer;
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) {
				go.transform.parent = parent;
			}
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components) {
				if (!(c is Transform)) {
					map[c] = go.AddComponent(c.GetType());
				}
			}
			foreach (Transform child in source.transform.children) {
				CopyTree(child.gameObject, go.transform, map);
			}
			return go;
		}

		/// <summary>Copies what the engine serializes: public fields and [SerializeField] ones.</summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsInitOnly || f.IsNotSerialized || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))) {
						continue;
					}
					f.SetValue(to, MapValue(f.GetValue(from), map));
				}
			}
		}

		static object MapValue(object value, Dictionary<Object, Object> map)
		{
			Object obj = value as Object;
			if (!ReferenceEquals(obj, null)) {
				Object mapped;
				return map.TryGetValue(obj, out mapped) ? mapped : obj;
			}
			Array array = value as Array;
			if (array != null) {
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) {
					copy.SetValue(MapValue(copy.GetValue(i), map), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType) {
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) {
					copy.Add(MapValue(item, map));
				}
				return copy;
			}
			// Any other reference, such as an instance of a plain serializable class, whether
			// alone or inside a list, is shared between the source and the copy here, while
			// Unity's Instantiate gives such an instance its own deep copy.
			return value;
		}

		internal static MethodInfo FindMethod(Type type, string name)
		{
			MethodInfo m;
			if (!methods.TryGetValue((type, name), out m)) {
				for (Type t = type; t != null && m == null; t = t.BaseType) {
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				}
				methods[(type, name)] = m;
			}
			return m;
		}

		static void Call(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMethod(mb.GetType(), name);
			if (m != null) {
				Call(mb, m, null);
			}
		}

		internal static void Call(object target, MethodInfo m, object[] args)
		{
			try {
				object result = m.Invoke(target, args);
				IEnumerator routine = result as IEnumerator;
				if (routine != null && target is MonoBehaviour) {
					((MonoBehaviour)target).StartCoroutine(routine);
				}
			}
			catch (TargetInvocationException e) {
				Report(e.InnerException);
			}
		}

		static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
		}

		internal static void Advance(Coroutine c)
		{
			while (c.stack.Count > 0) {
				IEnumerator top = c.stack.Peek();
				bool moved;
				try {
					moved = top.MoveNext();
				}
				catch (Exception e) {
					Report(e);
					c.done = true;
					return;
				}
				if (!moved) {
					c.stack.Pop();
					continue;
				}
				object yielded = top.Current;
				if (yielded is IEnumerator) {
					c.stack.Push((IEnumerator)yielded);
					continue;
				}
				c.waitingFor = yielded;
				c.frame = Time.frameCount;
				if (yielded is WaitForSeconds) {
					c.until = Time.time + ((WaitForSeconds)yielded).seconds;
				}
				return;
			}
			c.done = true;
		}
	}
}
