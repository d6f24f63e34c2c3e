// Stand-in for the Unity engine (UnityEngine.dll): objects, components, transforms and behaviours, only the
// members that the game's scripts call. Engine.cs holds the scene, the frame loop and the host's side.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Objects, components, transforms and behaviours sit over lists kept by Engine: each
	/// GameObject holds its components with the Transform first, lifecycle messages and coroutines
	/// go through Engine, and transforms build world values from the parent chain.
	/// </summary>
	public class Object {
		[NonSerialized] internal bool destroyed;
		string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		// a destroyed object is == null and false, as in Unity
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static Object Instantiate(Object original) {
			return Engine.Instantiate(original, null, Quaternion.identity);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.Instantiate(original, position, rotation);
		}
		public static void Destroy(Object obj) {
			if (obj != null) Engine.destroyQueue.Add(obj);
		}
		public static void DestroyImmediate(Object obj) {
			Engine.DestroyNow(obj);
		}
		public static Object FindObjectOfType(Type type) {
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}
		/// <summary>
		/// Searches only components, so asking for GameObject gives an empty array, while Unity
		/// returns the active game objects.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Component> found = new List<Component>();
			foreach (GameObject go in Engine.SceneObjects()) {
				if (go.active) found.AddRange(go.components.FindAll(c => type.IsInstanceOfType(c)));
			}
			Array result = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) result.SetValue(found[i], i);
			return (Object[])result;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool prefab;
		bool activeSelf = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			AddComponent<Transform>();
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public bool active {
			get { return activeSelf; }
			set {
				if (activeSelf == value) return;
				activeSelf = value;
				if (!Engine.InScene(this)) return;
				foreach (MonoBehaviour b in components.FindAll(c => c is MonoBehaviour)) {
					if (value) {
						Engine.Wake(b);
					} else {
						if (b.enabled) Engine.Send(b, "OnDisable");
						b.StopAllCoroutines();
					}
				}
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform) child.gameObject.SetActiveRecursively(state);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className) { return AddComponent(Engine.FindType(className)); }
		public Component AddComponent(Type type) {
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (GetComponent(require.type) == null) AddComponent(require.type);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			// Unity serializes public strings and arrays: they are never null in a new component
			foreach (FieldInfo f in type.GetFields()) {
				if (f.FieldType == typeof(string) && f.GetValue(c) == null) f.SetValue(c, "");
				if (f.FieldType.IsArray && f.GetValue(c) == null) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
			}
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && active && Engine.InScene(this)) Engine.Wake(b);
			return c;
		}

		public Component GetComponent(Type type) { return components.Find(c => type.IsInstanceOfType(c) && !c.destroyed); }
		public Component GetComponent(string className) { return GetComponent(Engine.FindType(className)); }
		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public void SendMessage(string methodName) {
			foreach (Component c in components.ToArray()) Engine.Send(c, methodName);
		}

		/// <summary>
		/// A tag that no active object carries, whether defined or not, gives null here; Unity
		/// throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject go in Engine.SceneObjects()) {
				if (go.active && go.tag == tag) return go;
			}
			return null;
		}
	}

	public class Component : Object {
		[NonSerialized] public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component {
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}
		/// <summary>
		/// Includes components on inactive children, unlike Unity's default, which skips inactive
		/// objects; GetComponentInChildren inherits this.
		/// </summary>
		public T[] GetComponentsInChildren<T>() where T : Component {
			List<T> found = new List<T>();
			foreach (Component c in gameObject.components) {
				if (c is T && !c.destroyed) found.Add((T)c);
			}
			foreach (Transform child in transform) found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class Behaviour : Component {
		bool isEnabled = true;
		public bool enabled {
			get { return isEnabled; }
			set {
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null && b.awoken && gameObject.active) Engine.Send(b, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		[NonSerialized] internal bool awoken, started;
		[NonSerialized] internal List<Routine> routines = new List<Routine>();
		[NonSerialized] internal List<KeyValuePair<float, string>> invokes = new List<KeyValuePair<float, string>>();

		public void StartCoroutine(IEnumerator routine) {
			Routine r = new Routine { owner = this, body = routine };
			routines.Add(r);
			r.Advance();
		}
		public void StopAllCoroutines() { routines.Clear(); }
		public void Invoke(string methodName, float time) {
			invokes.Add(new KeyValuePair<float, string>(Time.time + time, methodName));
		}
	}

	public class Transform : Component, IEnumerable {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
			}
		}
		internal void SetParentLocal(Transform value) {
			parentTransform = value;
			value.children.Add(this);
		}

		internal Vector3 lossyScale {
			get { return parent == null ? localScale : Vector3.Scale(parent.lossyScale, localScale); }
		}
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + parent.rotation * Vector3.Scale(parent.lossyScale, localPosition); }
			set {
				if (parent == null) { localPosition = value; return; }
				Vector3 p = Quaternion.Inverse(parent.rotation) * (value - parent.position), s = parent.lossyScale;
				localPosition = new Vector3(p.x / s.x, p.y / s.y, p.z / s.z);
			}
		}
		public Quaternion rotation {
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}
		public Vector3 localEulerAngles {
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }
		public void Translate(Vector3 translation) { position += rotation * translation; }
		public void LookAt(Transform target) { rotation = Quaternion.LookRotation(target.position - position); }

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		public Type type;
		public RequireComponent(Type type) { this.type = type; }
	}

	public class HideInInspector : Attribute {}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame {}

	// a running coroutine: what it waits for, and when it goes on
	internal class Routine {
		internal MonoBehaviour owner;
		internal IEnumerator body;
		internal float resumeTime;
		internal bool atEndOfFrame;
		internal int yieldFrame;

		internal void Advance() {
			bool more;
			try {
				more = body.MoveNext();
			} catch (Exception e) {
				Debug.LogError(e.ToString());
				more = false;
			}
			if (!more) { owner.routines.Remove(this); return; }
			WaitForSeconds wait = body.Current as WaitForSeconds;
			resumeTime = wait != null ? Time.time + wait.seconds : 0;
			atEndOfFrame = body.Current is WaitForEndOfFrame;
			yieldFrame = Engine.frame;
		}
	}
}
