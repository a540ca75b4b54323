/*
 * Stand-in for the engine's assets and built-in components. Nothing is rendered or heard: the
 * renderers, text meshes, animators, animations, particle systems and audio sources keep their
 * state (sprite, colour, text, animator state, clip playing) so the player's `screen` command and
 * the tests can read it. Music and effect changes are printed. Assets are blank placeholders (a
 * sprite made with Sprite.Create has the size asked for); an animator sends the animation events
 * its controller names for a state, as the state's clip would.
 */
using System.Collections.Generic;

namespace UnityEngine
{
	public class Texture : Object
	{
		public int width { get; protected set; } = 128;
		public int height { get; protected set; } = 128;
	}

	public class Texture2D : Texture
	{
		private Texture2D() { }

		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
			name = "Texture2D(" + width + "x" + height + ")";
		}

		public void SetPixel(int x, int y, Color color) { }
		public void Apply() { }
	}

	/// <summary>Blank sprites are one world unit square, centred, unless made to a size with Create.</summary>
	public class Sprite : Object
	{
		private Bounds size = new Bounds(Vector3.zero, new Vector3(1, 1, 0));

		public Bounds bounds { get { return size; } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100)
		{
			Sprite s = new Sprite();
			Vector3 extent = new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0);
			s.size = new Bounds(Vector3.Scale(new Vector3(0.5f - pivot.x, 0.5f - pivot.y, 0), extent), extent);
			return s;
		}
	}

	public class AudioClip : Object
	{
		/// <summary>Blank clips last a second, so a one-shot source frees up again.</summary>
		public float length { get { return 1; } }
	}

	/// <summary>Its clips are blank; an animation event a clip would carry is named with AddEvent.</summary>
	public class RuntimeAnimatorController : Object
	{
		internal readonly Dictionary<int, KeyValuePair<float, string>> events = new Dictionary<int, KeyValuePair<float, string>>();

		/// <summary>That long into the state, the function is sent to the scripts on the animator's object.</summary>
		public void AddEvent(string state, float time, string function)
		{
			events[Animator.StringToHash(state)] = new KeyValuePair<float, string>(time, function);
		}
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class MeshRenderer : Renderer
	{
	}

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class Camera : Behaviour
	{
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5;
		public float aspect { get; set; } = 800f / 480f;
		public float nearClipPlane { get; set; } = 0.3f;

		/// <summary>The enabled camera tagged MainCamera on an active object.</summary>
		public static Camera main {
			get {
				foreach (Camera c in Object.FindObjectsOfType<Camera>()) {
					if (c.enabled && c.CompareTag("MainCamera")) {
						return c;
					}
				}
				return null;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2, w = h * aspect;
			return new Vector3(c.x + (p.x / Screen.width - 0.5f) * w, c.y + (p.y / Screen.height - 0.5f) * h, c.z + p.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			float h = orthographicSize * 2, w = h * aspect;
			return new Vector3((p.x - c.x) / w + 0.5f, (p.y - c.y) / h + 0.5f, p.z - c.z);
		}
	}

	/// <summary>Keeps the state it was told to play; a state "ends" a second after it starts. Its controller's events are sent as their time comes.</summary>
	public class Animator : Behaviour
	{
		private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
		private string pendingEvent;
		private float eventTime;

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public float speed { get; set; } = 1;
		public int currentState { get; private set; }

		public static int StringToHash(string name) { return name.GetHashCode(); }

		public void Play(int stateNameHash)
		{
			currentState = stateNameHash;
			KeyValuePair<float, string> e = new KeyValuePair<float, string>();
			pendingEvent = runtimeAnimatorController != null && runtimeAnimatorController.events.TryGetValue(stateNameHash, out e) ? e.Value : null;
			eventTime = Time.time + e.Key;
		}

		private void Update()
		{
			if (pendingEvent != null && Time.time >= eventTime) {
				string function = pendingEvent;
				pendingEvent = null;
				foreach (MonoBehaviour b in GetComponents<MonoBehaviour>()) {
					Engine.Send(b, function);
				}
			}
		}

		public void Play(string stateName) { Play(StringToHash(stateName)); }
		public void SetTrigger(int id) { parameters[id] = true; }
		public void SetTrigger(string name) { SetTrigger(StringToHash(name)); }
		public void SetBool(int id, bool value) { parameters[id] = value; }
		public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo(); }

		public bool GetBool(int id) { object v; return parameters.TryGetValue(id, out v) && (bool)v; }
	}

	/// <summary>Blank clips last a second.</summary>
	public struct AnimatorStateInfo
	{
		public float length { get { return 1; } }
	}

	/// <summary>Keeps which clip it was told to play.</summary>
	public class Animation : Behaviour
	{
		public string playing { get; private set; }

		public bool Play() { playing = "default"; return true; }
		public bool Play(string clip) { playing = clip; return true; }
		public void Stop() { playing = null; }
		public bool isPlaying { get { return playing != null; } }
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	/// <summary>Prints each clip it starts and each change of volume; a one-shot clip stops after its length.</summary>
	public class AudioSource : Behaviour
	{
		private static readonly List<AudioSource> playingSources = new List<AudioSource>();
		private float volumeValue = 1;
		private float endTime;

		public AudioClip clip { get; set; }
		public bool loop { get; set; }
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public float volume {
			get { return volumeValue; }
			set {
				if (value != volumeValue) {
					Player.Print(string.Format("[sound] {0} volume {1}", name, value));
				}
				volumeValue = value;
			}
		}

		public void Play()
		{
			isPlaying = true;
			endTime = Time.realtimeSinceStartup + (clip == null ? 0 : clip.length);
			playingSources.Add(this);
			Player.Print(string.Format("[sound] {0} plays '{1}'{2}{3}", name, clip == null ? "nothing" : clip.name, loop ? " (loop)" : "", volumeValue == 0 ? " muted" : ""));
		}

		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }

		internal static void EndFrame()
		{
			foreach (AudioSource s in playingSources.ToArray()) {
				if (s.destroyed || !s.isPlaying) {
					playingSources.Remove(s);
				} else if (!s.loop && Time.realtimeSinceStartup >= s.endTime) {
					s.isPlaying = false;
					playingSources.Remove(s);
				}
			}
		}
	}
}
