// Stand-in for the Unity 4 engine (UnityEngine): the members that Bottle Bash's scripts call, each doing
// its work plainly, plus the few that the host (example/) needs to build scenes, run frames and give input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Awake and OnEnable are never sent: a behaviour gets Start first, on the next frame it is
	/// seen in the scene. Unity instead calls Awake as soon as an object is created or
	/// instantiated.
	/// </summary>
	public static class Engine
	{
		public const float step = 0.02f;
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>(StringComparer.OrdinalIgnoreCase);
		public static readonly List<GameObject> scene = new List<GameObject>();
		public static TextWriter output = Console.Out;
		public static bool quit;
		internal static string pending;
		internal static double time, realtime;
		internal static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
		static readonly List<(MonoBehaviour owner, IEnumerator routine, double resume)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		static readonly HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();

		public static void Log(string line) => output.WriteLine(line);

		public static void Reset()
		{
			Clear();
			quit = false; time = realtime = 0; Time.timeScale = 1;
			AdmobActivity.current = new AdmobActivity();
		}

		// A prefab: an object the host keeps out of the scene until a script instantiates it.
		public static GameObject Prefab(string name)
		{
			var prefab = new GameObject(name);
			scene.Remove(prefab);
			return prefab;
		}

		public static void Frame()
		{
			if (pending != null) Load();
			realtime += step;
			time += step * Time.timeScale;
			Each(null);
			Move();
			Each("Update");
			foreach (var r in routines.ToList())
				if (time >= r.resume - 1e-6 && routines.Remove(r)) Advance(r.owner, r.routine);
			Each("LateUpdate");
			GUI.labels.Clear(); GUI.buttons.Clear();
			Each("OnGUI");
			GUI.click = null;
			foreach (var gameObject in doomed) { scene.Remove(gameObject); Log("destroyed " + gameObject.name); }
			routines.RemoveAll(r => doomed.Contains(r.owner.gameObject));
			doomed.Clear();
			Input.Clear();
		}

		static void Load()
		{
			var name = scenes.Keys.First(k => scenes.Comparer.Equals(k, pending));
			Clear();
			Application.loadedLevelName = name;
			Log("scene " + name);
			scenes[name]();
		}

		static void Clear()
		{
			scene.Clear(); doomed.Clear(); routines.Clear(); touching.Clear(); pending = null;
		}

		internal static List<T> Components<T>() where T : Component => scene.ToList().SelectMany(g => g.components.OfType<T>()).ToList();

		// Start comes before a behaviour's first message.
		static void Each(string message)
		{
			foreach (var behaviour in Components<MonoBehaviour>())
			{
				if (!behaviour.started) { behaviour.started = true; Call(behaviour, "Start", null); }
				if (message != null) Call(behaviour, message, null);
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		static bool Call(MonoBehaviour behaviour, string name, object value)
		{
			if (!methods.TryGetValue((behaviour.GetType(), name), out var method))
				methods[(behaviour.GetType(), name)] = method = behaviour.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null) return false;
			var result = method.Invoke(behaviour, method.GetParameters().Length == 0 ? null : new[] { value });
			if (result is IEnumerator routine) Advance(behaviour, routine);
			return true;
		}

		internal static bool Send(GameObject gameObject, string name, object value)
		{
			bool received = false;
			foreach (var behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
				received |= Call(behaviour, name, value);
			return received;
		}

		internal static void Advance(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
				routines.Add((owner, routine, time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		static void Move()
		{
			foreach (var body in Components<Rigidbody>())
				body.transform.position += body.velocity * (step * Time.timeScale);
			var boxes = Components<BoxCollider>();
			for (int i = 0; i < boxes.Count; i++)
				for (int j = i + 1; j < boxes.Count; j++)
				{
					var (a, b) = (boxes[i], boxes[j]);
					if (a.rigidbody == null && b.rigidbody == null) continue;
					Vector3 d = a.transform.position - b.transform.position, reach = (a.size + b.size) * 0.5f;
					// Any overlapping pair with a rigidbody sends OnTriggerEnter to both sides,
					// and separating sends nothing. Unity sends trigger messages only when a
					// collider is marked as a trigger, sends OnCollisionEnter otherwise, and sends
					// OnTriggerExit on separation.
					if (Math.Abs(d.x) >= reach.x || Math.Abs(d.y) >= reach.y || Math.Abs(d.z) >= reach.z) touching.Remove((a, b));
					else if (touching.Add((a, b)))
					{
						Send(a.gameObject, "OnTriggerEnter", b);
						Send(b.gameObject, "OnTriggerEnter", a);
					}
				}
		}
	}

	public class Object
	{
		public string name;

		internal object Copy() => MemberwiseClone();

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var clone = new GameObject(source.name + "(Clone)");
			clone.components.Clear();
			foreach (var component in source.components)
			{
				// MemberwiseClone copies every field, private ones included, and leaves the clone
				// sharing any referenced object except the material. Unity's Instantiate copies
				// serialized fields and gives the clone its own serialized lists and arrays.
				var copy = (Component)component.Copy();
				copy.gameObject = clone;
				if (copy is Renderer renderer) renderer.material = (Material)renderer.material.Copy();
				if (copy is MonoBehaviour behaviour) behaviour.started = false;
				clone.components.Add(copy);
			}
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			Engine.Log("instantiated " + clone.name + " at " + position);
			return original is GameObject ? clone : clone.components[source.components.IndexOf((Component)original)];
		}

		/// <summary>
		/// Only a GameObject can be passed: a component throws InvalidCastException here, unlike
		/// Unity, where Destroy on a component removes just that component.
		/// </summary>
		public static void Destroy(Object obj) => Engine.doomed.Add((GameObject)obj);
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public Transform transform => (Transform)GetComponent(typeof(Transform));
		public Renderer renderer => (Renderer)GetComponent(typeof(Renderer));
		public Rigidbody rigidbody => (Rigidbody)GetComponent(typeof(Rigidbody));

		public void SendMessage(string methodName, object value = null)
		{
			if (!Engine.Send(this, methodName, value)) Engine.Log("SendMessage " + methodName + " has no receiver!");
		}

		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Renderer renderer => gameObject.renderer;
		public Rigidbody rigidbody => gameObject.rigidbody;
		public AudioSource audio => (AudioSource)GetComponent(typeof(AudioSource));
		public Animation animation => (Animation)GetComponent(typeof(Animation));
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.Advance(this, routine);
		public static void print(object message) => Engine.Log(message.ToString());
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
	}

	// A pinhole at the transform's position looking along +z, with a field of view of 60 degrees.
	public class Camera : Component
	{
		public float nearClipPlane = 0.3f;
		/// <summary>
		/// This is the first Camera component in scene order, whatever its tag, whereas Unity
		/// returns the first enabled camera tagged MainCamera.
		/// </summary>
		public static Camera main => Engine.Components<Camera>().FirstOrDefault();
		public static Camera mainCamera => main;

		public Vector3 ScreenToWorldPoint(Vector3 point)
		{
			float half = point.z * (float)Math.Tan(Math.PI / 6);
			return transform.position + new Vector3((2 * point.x / Screen.width - 1) * half * Screen.width / Screen.height,
				(2 * point.y / Screen.height - 1) * half, point.z);
		}

		public Ray ScreenPointToRay(Vector3 point) => new Ray(transform.position, ScreenToWorldPoint(new Vector3(point.x, point.y, 1)) - transform.position);
	}

	public class Texture : Object { }
	public class Texture2D : Texture { }
	public class AudioClip : Object { }

	public class Material : Object
	{
		public Color color = new Color(1, 1, 1, 1);
		public Texture mainTexture;
	}

	public class Renderer : Component { public Material material = new Material(); }
	public class TextMesh : Component { public string text; }

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) => Engine.Log("sound " + clip.name);
	}

	public class Animation : Component
	{
		public void Play(string animation) => Engine.Log("animation " + gameObject.name + " " + animation);
	}

	public enum ForceMode { Impulse }

	// A unit mass: an impulse adds to the velocity, a torque to the spin.
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public void AddForce(Vector3 force, ForceMode mode) => velocity += force;
		public void AddTorque(float x, float y, float z) => angularVelocity += new Vector3(x, y, z);
	}

	public class Collider : Component { }
	public class BoxCollider : Collider { public Vector3 size = new Vector3(1, 1, 1); }

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit { public Collider collider; }

	public static class Physics
	{
		// The nearest box that the ray enters ahead of its origin.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = default;
			foreach (var box in Engine.Components<BoxCollider>())
			{
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				for (int k = 0; k < 3; k++)
				{
					float near = (box.transform.position[k] - box.size[k] / 2 - ray.origin[k]) / ray.direction[k];
					float far = (box.transform.position[k] + box.size[k] / 2 - ray.origin[k]) / ray.direction[k];
					enter = Math.Max(enter, Math.Min(near, far));
					exit = Math.Min(exit, Math.Max(near, far));
				}
				if (enter >= 0 && enter <= exit && enter < distance) { distance = enter; hitInfo.collider = box; }
			}
			return hitInfo.collider != null;
		}
	}

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static Vector2 zero => default;
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		internal float this[int i] => i == 0 ? x : i == 1 ? y : z;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public override string ToString() => FormattableString.Invariant($"({x:F1}, {y:F1}, {z:F1})");
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public static Quaternion identity => new Quaternion { w = 1 };

		// Degrees about z, then x, then y.
		public static Quaternion Euler(float x, float y, float z)
		{
			double r = Math.PI / 360, cx = Math.Cos(x * r), sx = Math.Sin(x * r), cy = Math.Cos(y * r), sy = Math.Sin(y * r), cz = Math.Cos(z * r), sz = Math.Sin(z * r);
			return new Quaternion { x = (float)(cy * sx * cz + sy * cx * sz), y = (float)(sy * cx * cz - cy * sx * sz),
				z = (float)(cy * cx * sz - sy * sx * cz), w = (float)(cy * cx * cz + sy * sx * sz) };
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size, unlike Unity, where these report the running display or window.
		/// </summary>
		public const int width = 480, height = 800;
	}

	public static class Time
	{
		public static float timeScale = 1;
		public static float time => (float)Engine.time;
		public static float realtimeSinceStartup => (float)Engine.realtime;
	}

	public static class Random
	{
		static System.Random generator = new System.Random();
		public static int seed { set => generator = new System.Random(value); }
		public static int Range(int min, int max) => generator.Next(min, max);
	}

	public static class Application
	{
		public static string loadedLevelName;
		public static void LoadLevel(string name) => Engine.pending = name;
		public static void LoadLevelAsync(string name) => LoadLevel(name);

		public static void Quit()
		{
			PlayerPrefs.Save();
			Engine.Log("quit");
			Engine.quit = true;
		}
	}

	// Ints in memory; the host names the file they are loaded from and saved to.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		static string file;
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var value) ? value : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void DeleteAll() => values.Clear();

		public static void Load(string path)
		{
			file = path;
			if (!File.Exists(path)) return;
			values.Clear();
			foreach (var pair in File.ReadAllLines(path).Select(line => line.Split('=')))
				values[pair[0]] = int.Parse(pair[1]);
		}

		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(pair => pair.Key + "=" + pair.Value));
		}
	}

	public enum KeyCode { Escape }

	// One-frame input: the host presses or lifts the mouse (Fire1) at a point, or holds the back key.
	public static class Input
	{
		public static Vector3 mousePosition;
		static bool down, up, back;
		public static bool GetKey(KeyCode key) => key == KeyCode.Escape && back;
		public static bool GetButtonDown(string buttonName) => buttonName == "Fire1" && down;
		public static bool GetButtonUp(string buttonName) => buttonName == "Fire1" && up;
		public static void Press(float x, float y) { mousePosition = new Vector3(x, y, 0); down = true; }
		public static void Lift(float x, float y) { mousePosition = new Vector3(x, y, 0); up = true; }
		public static void Back() => back = true;
		internal static void Clear() => down = up = back = false;
	}

	public class GUIStyle { public string name; }
	public class GUISkin { }

	// Each OnGUI pass records its labels and buttons; the host clicks a button of the last pass by its style name.
	public static class GUI
	{
		public static readonly List<string> labels = new List<string>();
		public static readonly List<(string style, Rect rect)> buttons = new List<(string, Rect)>();
		internal static Vector2? click;
		static Vector2 group;

		/// <summary>
		/// Draws nothing, and Label below keeps only the text, ignoring its position and style.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image) { }
		/// <summary>
		/// Groups neither nest nor clip: BeginGroup sets one offset and EndGroup zeroes it, while
		/// Unity stacks nested groups and clips their contents.
		/// </summary>
		public static void BeginGroup(Rect position) => group = new Vector2(position.x, position.y);
		public static void EndGroup() => group = Vector2.zero;
		public static void Label(Rect position, string text, GUIStyle style = null) => labels.Add(text);

		public static bool Button(Rect position, string text, GUIStyle style)
		{
			var rect = new Rect(position.x + group.x, position.y + group.y, position.width, position.height);
			buttons.Add((style.name, rect));
			if (!(click is Vector2 p) || p.x < rect.x || p.x >= rect.x + rect.width || p.y < rect.y || p.y >= rect.y + rect.height) return false;
			click = null;
			return true;
		}

		public static bool Click(string style)
		{
			var (name, rect) = buttons.FirstOrDefault(b => b.style == style);
			if (name == null) return false;
			click = new Vector2(rect.x + rect.width / 2, rect.y + rect.height / 2);
			return true;
		}
	}
}
