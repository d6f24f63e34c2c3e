// Stand-in for the Unity engine (UnityEngine.dll): rendering, GUI, animation and audio types. They keep the state
// that the game's scripts set (colours, texture offsets, text, lines, animation states, volume) and draw or sound nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Shader : Object {
		/// <summary>
		/// Always returns a new shader carrying the given name, whereas Unity's Shader.Find returns
		/// null for a name it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Material : Object {
		internal Dictionary<string, object> properties = new Dictionary<string, object>();
		public Shader shader;
		public Vector2 mainTextureOffset, mainTextureScale = new Vector2(1, 1);

		// particle shaders tint with _TintColor, the others colour with _Color
		public Material(Shader shader) {
			this.shader = shader;
			properties[shader.name.StartsWith("Particles") ? "_TintColor" : "_Color"] = Color.white;
		}
		public Material(Material source) {
			properties = new Dictionary<string, object>(source.properties);
			shader = source.shader;
			mainTextureOffset = source.mainTextureOffset;
			mainTextureScale = source.mainTextureScale;
			name = source.name;
		}

		public Color color {
			get { object c; return properties.TryGetValue("_Color", out c) ? (Color)c : Color.white; }
			set { SetColor("_Color", value); }
		}
		public void SetColor(string propertyName, Color color) { properties[propertyName] = color; }
		public void SetTexture(string propertyName, Texture texture) { properties[propertyName] = texture; }
		public bool HasProperty(string propertyName) { return properties.ContainsKey(propertyName); }
	}

	public class Renderer : Component {
		public bool enabled = true;
		public Material sharedMaterial = new Material(Shader.Find("Diffuse"));
		[NonSerialized] bool ownMaterial;

		// as in Unity, the first use of material gives this renderer its own copy
		public Material material {
			get {
				if (!ownMaterial) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}
	}

	public class LineRenderer : Renderer {
		public bool useWorldSpace = true;
		internal Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	[RequireComponent(typeof(Renderer))]
	public class TextMesh : Component {
		public string text = "";
	}

	public class GUITexture : Behaviour {
		public Color color;
	}

	public class Mesh : Object {
		public Vector3[] vertices = new Vector3[0];
		internal Bounds bounds;
		public int vertexCount { get { return vertices.Length; } }
		public void RecalculateBounds() {
			bounds = new Bounds { min = vertices[0], max = vertices[0] };
			foreach (Vector3 v in vertices) {
				bounds.min = Vector3.Min(bounds.min, v);
				bounds.max = Vector3.Max(bounds.max, v);
			}
		}
	}

	public class MeshFilter : Component {
		public Mesh sharedMesh;
		[NonSerialized] bool ownMesh;

		// as in Unity, the first use of mesh gives this filter its own copy
		public Mesh mesh {
			get {
				if (!ownMesh) sharedMesh = new Mesh { vertices = (Vector3[])sharedMesh.vertices.Clone(), bounds = sharedMesh.bounds };
				ownMesh = true;
				return sharedMesh;
			}
		}
	}

	public class Light : Behaviour {}

	public class Camera : Behaviour {
		public Color backgroundColor;
		public Rect pixelRect;
		/// <summary>
		/// The field of view is fixed at 60 degrees here, while Unity's Camera.fieldOfView is a
		/// property that scripts can set.
		/// </summary>
		const float fieldOfView = 60;

		public static Camera main {
			get {
				foreach (GameObject go in Engine.SceneObjects()) {
					Camera cam = go.GetComponent<Camera>();
					if (go.active && go.tag == "MainCamera" && cam != null && cam.enabled) return cam;
				}
				return null;
			}
		}

		static float Tan { get { return (float)Math.Tan(fieldOfView * Math.PI / 360); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 view = new Vector3((position.x / Screen.width * 2 - 1) * Tan * Aspect, (position.y / Screen.height * 2 - 1) * Tan, 1);
			return new Ray(transform.position, transform.rotation * view);
		}
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((v.x / v.z / (Tan * Aspect) + 1) / 2 * Screen.width, (v.y / v.z / Tan + 1) / 2 * Screen.height, v.z);
		}
	}

	public static class Screen {
		/// <summary>
		/// The screen size is fixed at 1024 by 768 in this stub, whereas Unity reports the actual
		/// window or display size.
		/// </summary>
		public static int width { get { return 1024; } }
		public static int height { get { return 768; } }
	}

	public static class GUI {
		public static Color color = Color.white;
		public static void DrawTexture(Rect position, Texture image) {}
	}

	public static class Gizmos {
		public static void DrawIcon(Vector3 center, string name, bool allowScaling) {}
	}

	public static class RenderSettings {
		public static bool fog;
	}

	public class AnimationState {
		public float speed = 1;
		public float normalizedTime;
	}

	public class Animation : Behaviour {
		[NonSerialized] Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		[NonSerialized] internal string playing;

		public AnimationState this[string name] {
			get {
				AnimationState state;
				// An unknown name gets a new state here, whereas Unity's indexer returns null for
				// a clip the Animation does not hold.
				if (!states.TryGetValue(name, out state)) states[name] = state = new AnimationState();
				return state;
			}
		}
		public void Play() { playing = "default"; }
		public void Play(string animation) { playing = animation; }
		public void CrossFade(string animation) { playing = animation; }
		/// <summary>
		/// The fade length is ignored and the animation switches at once, whereas Unity blends into
		/// it over fadeLength seconds.
		/// </summary>
		public void CrossFade(string animation, float fadeLength) { playing = animation; }
	}

	public class AudioClip : Object {}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Once started, isPlaying stays true until Stop is called, whereas Unity sets it back to
		/// false when a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void PlayOneShot(AudioClip clip) {}
		public void PlayOneShot(AudioClip clip, float volumeScale) {}
	}
}
