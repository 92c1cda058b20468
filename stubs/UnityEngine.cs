// A stand-in for the Unity engine, which can't be had here: only the members that the scripts
// call, a scene of GameObjects and the frame loop (PlayerLoop). No physics, rendering or audio.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float) Math.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z); }
	}

	public struct Quaternion {
		/// <summary>
		/// With no fields, identity is an empty value here, unlike Unity's (0, 0, 0, 1) rotation.
		/// </summary>
		public static Quaternion identity => new Quaternion();
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public override string ToString() { return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height); }
	}

	public struct RaycastHit { }

	public static class Mathf {
		public static float Clamp01(float value) { return Math.Clamp(value, 0f, 1f); }
	}

	public static class Random {
		// A fixed seed, so that runs repeat.
		internal static System.Random generator = new System.Random(1);
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	public static class Time {
		public static float time, deltaTime;
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 1280 x 720, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class Physics {
		// There is no physics world: a ray hits nothing.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { hitInfo = default; return false; }
	}

	public static class GUI {
		// Nothing is rendered: what the last frame drew stays here.
		public static readonly List<(Rect rect, Texture texture)> drawn = new List<(Rect, Texture)>();
		public static void DrawTexture(Rect position, Texture image) { drawn.Add((position, image)); }
	}

	public static class PlayerPrefs {
		static readonly string file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
		/// <summary>
		/// Kept in memory and written only by Save, to a key=value text file; Unity also writes its
		/// PlayerPrefs when the application quits.
		/// </summary>
		static readonly Dictionary<string, int> values = File.Exists(file)
			? File.ReadAllLines(file).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1]))
			: new Dictionary<string, int>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out int v) ? v : defaultValue; }
		public static void Save() { File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value)); }
	}

	public static class Resources {
		// A texture for a PNG shipped under Resources/ in the build output, else null.
		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
			if (!File.Exists(file)) return null;
			byte[] png = File.ReadAllBytes(file);
			return new Texture2D(BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(16)), BinaryPrimitives.ReadInt32BigEndian(png.AsSpan(20))) { name = Path.GetFileName(path) };
		}
	}

	public class Object {
		public string name;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// Only a GameObject can be cloned (the cast throws otherwise), rotation is ignored,
			// children are not copied, and copied components keep the source's references. Unity
			// clones the hierarchy and remaps those references.
			GameObject source = (GameObject) original;
			GameObject clone = new GameObject(source.name + "(Clone)") { tag = source.tag };
			clone.transform.position = position;
			foreach (Component c in source.components) {
				Component copy = c.Copy();
				copy.gameObject = clone;
				if (copy is MonoBehaviour script) script.started = false;
				clone.components.Add(copy);
			}
			return clone;
		}

		// The object and its children leave the scene at the end of the frame; their started scripts get OnDestroy.
		public static void Destroy(Object obj, float t = 0)
		{
			// The delay t is ignored and OnDestroy runs at once; a component passed here is left
			// alone, where Unity would destroy it.
			if (obj is GameObject g) {
				g.destroyed = true;
				foreach (MonoBehaviour script in g.components.OfType<MonoBehaviour>().Where(s => s.started)) PlayerLoop.Call(script, "OnDestroy", null);
				foreach (Transform child in g.transform.children) Destroy(child.gameObject);
			}
		}
	}

	public class GameObject : Object {
		internal static readonly List<GameObject> all = new List<GameObject>();
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;
		/// <summary>
		/// Any string is accepted as a tag, unlike Unity, which throws for a tag not defined in the
		/// project.
		/// </summary>
		public string tag = "Untagged";
		public readonly Transform transform;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			all.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) { activeSelf = value; }
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Animation animation => GetComponent<Animation>();
		public AudioSource audio => GetComponent<AudioSource>();

		public T AddComponent<T>() where T : Component, new()
		{
			// Awake is never called, unlike Unity, which calls it inside AddComponent; Start waits
			// for the next PlayerLoop.Step.
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(string type) { return components.Find(c => c.GetType().Name == type); }
		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		// Calls the method on each script of this object that has it, private ones included.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToArray()) PlayerLoop.Call(script, methodName, value);
		}

		public static GameObject Find(string name) { return all.Find(g => g.activeInHierarchy && g.name == name); }
		public static GameObject FindGameObjectWithTag(string tag) { return all.Find(g => g.activeInHierarchy && g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return all.FindAll(g => g.activeInHierarchy && g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }
		public Rigidbody rigidbody => gameObject.rigidbody;
		public Animation animation => gameObject.animation;
		public Renderer renderer => GetComponent<Renderer>();
		public AudioSource audio => gameObject.audio;
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public T[] GetComponentsInChildren<T>() where T : Component { return gameObject.GetComponentsInChildren<T>(); }
		internal Component Copy() { return (Component) MemberwiseClone(); }
	}

	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parent_;
		private Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 forward = Vector3.forward;

		// Keeps the world position, as Unity does.
		public Transform parent {
			get => parent_;
			set { Vector3 world = position; parent_?.children.Remove(this); parent_ = value; value?.children.Add(this); position = world; }
		}
		public Vector3 position {
			// Parent rotation and scale are ignored: the world position is the parent's plus the
			// offset, where Unity maps it through them.
			get => parent_ == null ? localPosition : parent_.position + localPosition;
			set => localPosition = parent_ == null ? value : value - parent_.position;
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) { return children[index]; }
		public Transform Find(string name) { return children.Find(c => c.gameObject.name == name); }
		public Transform FindChild(string name) { return Find(name); }
		public void LookAt(Transform target) { LookAt(target.position); }
		public void LookAt(Vector3 worldPosition)
		{
			Vector3 direction = worldPosition - position;
			if (direction.magnitude > 0) forward = direction / direction.magnitude;
		}

		// Moves in the transform's own axes: forward, and right and up about it.
		public void Translate(Vector3 translation)
		{
			Vector3 right = new Vector3(forward.z, 0, -forward.x);
			right = right.magnitude > 0 ? right / right.magnitude : new Vector3(1, 0, 0);
			Vector3 up = new Vector3(forward.y * right.z - forward.z * right.y, forward.z * right.x - forward.x * right.z, forward.x * right.y - forward.y * right.x);
			position += right * translation.x + up * translation.y + forward * translation.z;
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) { PlayerLoop.Run(routine); }
		public static void print(object message) { Debug.Log(message); }
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Rigidbody : Component {
		public bool isKinematic;
	}

	public class SphereCollider : Component { }

	public class AnimationClip : Object { }

	public class AnimationState {
		public float speed = 1f;
	}

	public class Animation : Component, IEnumerable {
		private readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public AnimationClip clip;
		public bool isPlaying;

		public AnimationState this[string name] {
			get {
				if (!states.TryGetValue(name, out AnimationState state)) states[name] = state = new AnimationState();
				return state;
			}
		}
		/// <summary>
		/// Nothing plays: isPlaying stays true until Stop, where Unity clears it when a clip that
		/// does not loop ends.
		/// </summary>
		public void Play(string animation) { _ = this[animation]; clip = new AnimationClip { name = animation }; isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public IEnumerator GetEnumerator() { return states.Values.GetEnumerator(); }
	}

	public class AudioSource : Component {
		public bool isPlaying;
		public void Play() { isPlaying = true; }
	}

	public class Material {
		public Texture mainTexture;
	}

	public class Renderer : Component {
		public Material material = new Material();
	}

	public class Texture : Object {
		public int width, height;
	}

	public class Texture2D : Texture {
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	// The frame loop that Unity runs over the scene.
	public static class PlayerLoop {
		static readonly List<(IEnumerator routine, float until)> coroutines = new List<(IEnumerator, float)>();

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			foreach (MonoBehaviour script in Scripts().Where(s => !s.started)) {
				script.started = true;
				Call(script, "Start", null);
			}
			foreach (MonoBehaviour script in Scripts().Where(s => s.started)) Call(script, "Update", null);
			foreach (var coroutine in coroutines.ToArray()) {
				if (Time.time < coroutine.until) continue;
				coroutines.Remove(coroutine);
				Run(coroutine.routine);
			}
			GUI.drawn.Clear();
			foreach (MonoBehaviour script in Scripts().Where(s => s.started)) Call(script, "OnGUI", null);
			GameObject.all.RemoveAll(g => g.destroyed);
		}

		public static void Clear()
		{
			GameObject.all.Clear();
			coroutines.Clear();
			GUI.drawn.Clear();
			Time.time = Time.deltaTime = 0;
			Random.generator = new System.Random(1);
		}

		static MonoBehaviour[] Scripts()
		{
			return GameObject.all.Where(g => g.activeInHierarchy && !g.destroyed).SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		// Runs a coroutine to its next wait.
		internal static void Run(IEnumerator routine)
		{
			if (routine.MoveNext()) coroutines.Add((routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		// Scripts' messages are found by name, private ones included.
		internal static void Call(MonoBehaviour script, string methodName, object value)
		{
			MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			// Exceptions leave Step and skip the remaining scripts, where Unity logs a script's
			// exception and goes on.
			method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
