// Stand-in for the Unity engine (UnityEngine.dll): the scene, the frame loop with Unity 3's messages and coroutines,
// simulated time, input, resources, PlayerPrefs and the log. Engine is the host's side: what the Unity player
// does with a scene file, the keyboard and the mouse, the host (play/) does through it.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("play")]
[assembly: InternalsVisibleTo("tests")]

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Object> destroyQueue = new List<Object>();
		internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static int frame;
		static bool loaded;
		static GameObject hovered;
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();

		public static Action<string> log = Console.WriteLine;
		public static Action<int> levelLoaded = delegate {};
		public static string prefsFile = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");

		// input for the next frame: keys, buttons and the click last one frame, axes and the mouse stay
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<string> buttons = new HashSet<string>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static Vector3 mousePosition;
		public static bool click;

		// a new, empty world: what is left of the last scene is destroyed
		public static void Reset() {
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear();
			destroyQueue.Clear();
			prefabs.Clear();
			frame = 0;
			loaded = false;
			hovered = null;
			mousePosition = Vector3.zero;
			axes.Clear();
			Random.seed = 0;
			RenderSettings.fog = false;
			PlayerPrefs.Forget();
		}

		// a template kept out of the scene; with a path, what Resources.Load(path) gives
		public static void Prefab(GameObject go, string path) {
			go.prefab = true;
			foreach (Transform child in go.transform) Prefab(child.gameObject, null);
			if (path != null) prefabs[path] = go;
		}

		// the built scene starts, as a scene load does
		public static void LoadScene() {
			loaded = true;
			foreach (GameObject go in SceneObjects()) {
				if (go.transform.parent == null) WakeObject(go);
			}
		}

		public static void Run(float seconds) {
			for (int i = Mathf.RoundToInt(seconds / Time.deltaTime); i > 0; i--) Step();
		}

		public static void Step() {
			frame++;
			MouseEvents();
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live) {
				if (Runs(b) && !b.started) {
					b.started = true;
					Send(b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				if (Runs(b) && b.started) Send(b, "Update");
			}
			foreach (MonoBehaviour b in live) {
				foreach (KeyValuePair<float, string> call in b.invokes.ToArray()) {
					if (call.Key <= Time.time + 1e-4f && !b.destroyed) {
						b.invokes.Remove(call);
						Send(b, call.Value);
					}
				}
				foreach (Routine r in b.routines.ToArray()) {
					if (!r.atEndOfFrame && r.yieldFrame < frame && r.resumeTime <= Time.time + 1e-4f && b.routines.Contains(r)) r.Advance();
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (Runs(b)) Send(b, "OnGUI");
			}
			foreach (MonoBehaviour b in Behaviours()) {
				foreach (Routine r in b.routines.ToArray()) {
					if (r.atEndOfFrame && b.routines.Contains(r)) r.Advance();
				}
			}
			foreach (Object o in destroyQueue.ToArray()) DestroyNow(o);
			destroyQueue.Clear();
			keys.Clear();
			buttons.Clear();
			click = false;
		}

		// End of input: OnApplicationQuit to every behaviour
		public static void Quit() {
			foreach (MonoBehaviour b in Behaviours()) Send(b, "OnApplicationQuit");
		}

		// what the editor's scene view calls
		public static void DrawGizmos() {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.gameObject.active) Send(b, "OnDrawGizmos");
			}
		}

		internal static IEnumerable<GameObject> SceneObjects() {
			return objects.Where(go => !go.prefab && !go.destroyed).ToArray();
		}

		static List<MonoBehaviour> Behaviours() {
			return SceneObjects().SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
		}

		static bool Runs(MonoBehaviour b) {
			return !b.destroyed && b.enabled && b.gameObject.active && !destroyQueue.Contains(b) && !destroyQueue.Contains(b.gameObject);
		}

		internal static bool InScene(GameObject go) { return loaded && !go.prefab && !go.destroyed; }

		// Awake once, then OnEnable, for a behaviour on an active object in the scene
		internal static void Wake(MonoBehaviour b) {
			if (!b.awoken) {
				b.awoken = true;
				Send(b, "Awake");
			}
			if (b.enabled && !b.destroyed && b.gameObject.active) Send(b, "OnEnable");
		}

		static void WakeObject(GameObject go) {
			if (go.active) {
				foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) Wake(b);
			}
			foreach (Transform child in go.transform) WakeObject(child.gameObject);
		}

		internal static Type FindType(string name) {
			return typeof(Engine).Assembly.GetType(name);
		}

		// calls a message by name, public or not; an exception is logged and the frame goes on
		internal static void Send(Component target, string methodName, object argument = null) {
			Type type = target.GetType();
			MethodInfo method;
			if (!methods.TryGetValue(type.FullName + "." + methodName, out method)) {
				for (Type t = type; method == null && t != null; t = t.BaseType) {
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == methodName && m.GetParameters().Length <= 1);
				}
				methods[type.FullName + "." + methodName] = method;
			}
			if (method == null || target.destroyed) return;
			try {
				method.Invoke(target, method.GetParameters().Length == 1 ? new object[] { argument } : null);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException.ToString());
			}
		}

		internal static void SendAll(GameObject go, string methodName, object argument) {
			foreach (Component c in go.components.ToArray()) Send(c, methodName, argument);
		}

		static void MouseEvents() {
			Camera cam = Camera.main;
			RaycastHit hit;
			GameObject over = null;
			if (cam != null) {
				Ray ray = cam.ScreenPointToRay(Input.mousePosition);
				if (Physics.Raycast(ray.origin, ray.direction, out hit, 10000, ~(1 << 2))) over = hit.collider.gameObject;
			}
			if (over != hovered) {
				if (hovered != null) SendAll(hovered, "OnMouseExit", null);
				if (over != null) SendAll(over, "OnMouseEnter", null);
				hovered = over;
			}
			if (over != null && Input.GetMouseButtonDown(0)) SendAll(over, "OnMouseDown", null);
		}

		// copies the hierarchy with its components; references inside it point at the copies
		internal static Object Instantiate(Object original, Vector3? position, Quaternion rotation) {
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = Copy(source, map);
			copy.name = source.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> pair in map) {
				for (Type t = pair.Key.GetType(); pair.Key is Component && !(pair.Key is Transform) && t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						// Of game types, only public fields are copied, so unlike Unity a private
						// field marked SerializeField keeps its default in the copy. Every field
						// of the engine's own types is copied.
						if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || t.Namespace == "UnityEngine")) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
					}
				}
			}
			if (position.HasValue) {
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			// Unlike Unity, which wakes a copy as soon as it is made, a copy made before LoadScene
			// gets no Awake here until the scene loads.
			if (loaded) WakeObject(copy);
			return map[original];
		}

		static GameObject Copy(GameObject source, Dictionary<Object, Object> map) {
			GameObject go = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			go.active = source.active;
			Transform from = source.transform, to = go.transform;
			to.localPosition = from.localPosition;
			to.localRotation = from.localRotation;
			to.localScale = from.localScale;
			map[source] = go;
			map[from] = to;
			foreach (Component c in source.components.Skip(1)) {
				Component clone = (Component)Activator.CreateInstance(c.GetType(), true);
				clone.gameObject = go;
				go.components.Add(clone);
				map[c] = clone;
			}
			foreach (Transform child in from) Copy(child.gameObject, map).transform.SetParentLocal(to);
			return go;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			Object copy;
			if (value is Object && map.TryGetValue((Object)value, out copy)) return copy;
			Array array = value as Array;
			if (array == null) return value;
			array = (Array)array.Clone();
			for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
			return array;
		}

		internal static void DestroyNow(Object obj) {
			if (obj == null) return;
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (component != null) {
				component.gameObject.components.Remove(component);
			} else {
				foreach (Transform child in go.transform) DestroyNow(child.gameObject);
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (Component c in go.components.ToArray()) DestroyNow(c);
				objects.Remove(go);
			}
			MonoBehaviour b = obj as MonoBehaviour;
			if (b != null) b.StopAllCoroutines();
			obj.destroyed = true;
		}

		// Application.LoadLevel: this scene is unloaded and the host is told which one comes
		internal static void Unload(int level) {
			foreach (GameObject go in SceneObjects()) DestroyNow(go);
			levelLoaded(level);
		}
	}

	public static class Time {
		/// <summary>
		/// Every frame lasts exactly 0.02 s here, unlike Unity, where deltaTime is the measured
		/// length of the last frame. So Time.time is frame × 0.02, for example 3.00 after 150
		/// frames.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get { return Engine.frame * deltaTime; } }
	}

	/// <summary>
	/// Only three keys exist in this stub, unlike Unity's KeyCode, which names every key.
	/// </summary>
	public enum KeyCode { Space, R, X }

	public static class Input {
		public static Vector3 mousePosition { get { return Engine.mousePosition; } }
		public static bool GetKeyDown(KeyCode key) { return Engine.keys.Contains(key); }
		public static bool GetButtonDown(string buttonName) { return Engine.buttons.Contains(buttonName); }
		/// <summary>
		/// Only button 0 can ever be down here, while Unity also reports the right and middle
		/// buttons.
		/// </summary>
		public static bool GetMouseButtonDown(int button) { return button == 0 && Engine.click; }
		public static float GetAxis(string axisName) {
			float value;
			return Engine.axes.TryGetValue(axisName, out value) ? value : 0;
		}
	}

	public class TextAsset : Object {
		public string text;
	}

	public static class Resources {
		public static Object Load(string path) {
			GameObject prefab;
			return Engine.prefabs.TryGetValue(path, out prefab) ? prefab : null;
		}
		// text assets are files under Resources/ beside the program
		public static Object Load(string path, Type systemTypeInstance) {
			// The type argument is ignored and every path is read as a text asset, unlike Unity,
			// which returns an asset of the requested type.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".txt");
			return File.Exists(file) ? new TextAsset { text = File.ReadAllText(file), name = path } : null;
		}
	}

	// kept in a plain file, one key and value a line, written on each change
	public static class PlayerPrefs {
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = new Dictionary<string, string>();
					if (File.Exists(Engine.prefsFile)) {
						foreach (string line in File.ReadAllLines(Engine.prefsFile)) prefs[line.Split('\t')[0]] = line.Substring(line.IndexOf('\t') + 1);
					}
				}
				return prefs;
			}
		}
		internal static void Forget() { prefs = null; }

		public static bool HasKey(string key) { return Prefs.ContainsKey(key); }
		public static int GetInt(string key) { return HasKey(key) ? int.Parse(Prefs[key]) : 0; }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }
		public static void SetString(string key, string value) {
			Prefs[key] = value;
			// Unity keeps changes in memory until PlayerPrefs.Save or quit.
			File.WriteAllLines(Engine.prefsFile, Prefs.Select(p => p.Key + "\t" + p.Value));
		}
	}

	public static class Application {
		public static void LoadLevel(int index) { Engine.Unload(index); }
	}

	public static class Debug {
		public static void Log(object message) { Engine.log(message.ToString()); }
		public static void LogError(object message) { Engine.log("Error: " + message); }
	}
}
