// Stand-in for the Unity engine (UnityEngine), which is not rebuilt here: only the members that the
// scripts in src/ and the start call, and a frame loop that runs components the way the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using N = System.Numerics;

namespace UnityEngine {
	public class SerializeField : Attribute {}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute(string header) {}
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }
		internal virtual bool Gone => destroyed;

		// As in the engine, a destroyed object compares equal to null and tests false.
		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o.Gone;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Only a GameObject passes the cast here, where Unity also accepts a component and removes
		/// just that component.
		/// </summary>
		public static void Destroy(Object obj, float t = 0) => Engine.Destroy((GameObject)obj, t);
		public static void DestroyObject(Object obj) => Destroy(obj);
		/// <summary>
		/// Unity also accepts a component and keeps its GameObject; here only a GameObject passes
		/// the cast, and LoadPending skips kept roots.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Copy((GameObject)original, position, rotation);
		public static T FindObjectOfType<T>() where T : Component => Engine.Live().OfType<T>().FirstOrDefault();
		public static Object FindObjectOfType(Type type) => Engine.Live().FirstOrDefault(type.IsInstanceOfType);
	}

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object") {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeInHierarchy => activeSelf && (ReferenceEquals(transform.parent, null) || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value) {
			activeSelf = value;
			Engine.Wake();
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.Wake();
			return component;
		}

		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();

		/// <summary>
		/// No error comes when no component has the method, unlike Unity's default, which logs one;
		/// a method is called only when it takes exactly the one value.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component component in components.ToArray())
				Engine.Call(component, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Gone => gameObject.destroyed;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();

		public T GetComponentInParent<T>() where T : Component {
			for (Transform t = transform; t; t = t.parent)
				if (t.GetComponent<T>() is T found)
					return found;
			return null;
		}
	}

	public class Behaviour : Component {}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) => Engine.Resume(this, routine);
		public void Invoke(string methodName, float time) => Engine.After(this, time, () => Engine.Call(this, methodName));
	}

	/// <summary>
	/// Position and rotation are kept in world space; children do not follow their parent here, so
	/// local and world angles agree.
	/// </summary>
	public class Transform : Component, IEnumerable {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 localEulerAngles => rotation.eulerAngles;
		public void Rotate(float xAngle, float yAngle, float zAngle) => rotation = rotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		public void LookAt(Transform target) => rotation = Quaternion.LookRotation(target.position - position);

		public void DetachChildren() {
			foreach (Transform child in this)
				child.parent = null;
		}

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public float magnitude => (float)Math.Sqrt(Dot(this, this));
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public static float Dot(Vector3 a, Vector3 b) => a.x * b.x + a.y * b.y + a.z * b.z;
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 operator *(float d, Vector3 a) => a * d;
		internal N.Vector3 Numerics => new N.Vector3(x, y, z);
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	/// <summary>
	/// The engine's conventions: y up, z forward, Euler angles in degrees applied z, then x, then y.
	/// </summary>
	public struct Quaternion {
		internal N.Quaternion q;
		const float Rad = (float)(Math.PI / 180);

		public static Quaternion identity => new Quaternion { q = N.Quaternion.Identity };
		public static Quaternion Euler(float x, float y, float z) => new Quaternion { q = N.Quaternion.CreateFromYawPitchRoll(y * Rad, x * Rad, z * Rad) };

		public Vector3 eulerAngles {
			get {
				float x = (float)Math.Asin(Math.Clamp(2 * (q.W * q.X - q.Y * q.Z), -1, 1));
				float y = (float)Math.Atan2(2 * (q.W * q.Y + q.X * q.Z), 1 - 2 * (q.X * q.X + q.Y * q.Y));
				float z = (float)Math.Atan2(2 * (q.W * q.Z + q.X * q.Y), 1 - 2 * (q.X * q.X + q.Z * q.Z));
				return new Vector3(Degrees(x), Degrees(y), Degrees(z));
			}
		}

		static float Degrees(float radians) => (radians / Rad % 360 + 360) % 360;

		public static Quaternion LookRotation(Vector3 forward) {
			N.Vector3 f = N.Vector3.Normalize(forward.Numerics);
			N.Vector3 right = N.Vector3.Normalize(N.Vector3.Cross(N.Vector3.UnitY, f));
			N.Vector3 up = N.Vector3.Cross(f, right);
			N.Matrix4x4 m = new N.Matrix4x4(right.X, right.Y, right.Z, 0, up.X, up.Y, up.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1);
			return new Quaternion { q = N.Quaternion.CreateFromRotationMatrix(m) };
		}

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q = a.q * b.q };

		public static Vector3 operator *(Quaternion rotation, Vector3 point) {
			N.Vector3 v = N.Vector3.Transform(point.Numerics, rotation.q);
			return new Vector3(v.X, v.Y, v.Z);
		}
	}

	public static class Mathf {
		public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);

		public static float LerpAngle(float a, float b, float t) {
			float delta = ((b - a) % 360 + 360) % 360;
			return Lerp(a, a + (delta > 180 ? delta - 360 : delta), t);
		}
	}

	public static class Random {
		static readonly System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Time {
		public static float timeScale = 1;
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	[Flags]
	public enum RigidbodyConstraints {
		None = 0,
		FreezePosition = 1,
		FreezeRotationX = 2,
		FreezeRotationY = 4,
		FreezeRotationZ = 8
	}

	public class Rigidbody : Component {
		public RigidbodyConstraints constraints;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public void MovePosition(Vector3 position) => transform.position = position;
		public void MoveRotation(Quaternion rot) => transform.rotation = rot;
	}

	public class Collision {
		public GameObject gameObject { get; internal set; }
	}

	public class Camera : Behaviour {
		public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.gameObject.tag == "MainCamera");
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public static class QualitySettings {
		static int level;
		public static void SetQualityLevel(int index) => level = index;
		public static int GetQualityLevel() => level;
	}

	public static class Application {
		public static event Action quitting;

		public static void OpenURL(string url) => Console.WriteLine("[open URL] " + url);
		public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);

		public static void Quit() {
			Console.WriteLine("[quit]");
			quitting?.Invoke();
		}
	}

	/// <summary>
	/// Only Escape exists, with the value 0 where Unity's is 27, so Act's "key" accepts only this
	/// name.
	/// </summary>
	public enum KeyCode {
		Escape
	}

	public static class Input {
		internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		/// <summary>Host side: the key goes down for the next frame.</summary>
		public static void Press(KeyCode key) => down.Add(key);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	/// <summary>
	/// Kept in one JSON file so that they last from one launch to the next; its path is the
	/// PLAYERPREFS_FILE environment variable, else playerprefs.json in the working folder.
	/// </summary>
	public static class PlayerPrefs {
		static string file;
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values {
			get {
				string path = Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.json";
				if (path != file) {
					file = path;
					values = new Dictionary<string, object>();
					if (File.Exists(path))
						foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(path)))
							values[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
				}
				return values;
			}
		}

		/// <summary>
		/// Writes the file on every set, where Unity by default writes preferences when the
		/// application quits or when PlayerPrefs.Save is called, which this stub lacks.
		/// </summary>
		static void Save() => File.WriteAllText(file, JsonSerializer.Serialize(values));

		static void Set(string key, object value) {
			Values[key] = value;
			Save();
		}

		public static int GetInt(string key, int defaultValue = 0) => Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue;
		public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
		public static void SetInt(string key, int value) => Set(key, value);
		public static void SetString(string key, string value) => Set(key, value);

		public static void DeleteAll() {
			Values.Clear();
			Save();
		}
	}

	/// <summary>
	/// The host's part of the engine: the live objects and a frame loop of fixed 1/60 s steps.
	/// </summary>
	public static class Engine {
		const float FrameTime = 1 / 60f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Timer> timers = new List<Timer>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static bool building;

		class Timer {
			public Object owner;
			public float at;
			public Action action;
		}

		internal static List<Component> Live() => objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).ToList();
		static IEnumerable<MonoBehaviour> Awoken() => Live().OfType<MonoBehaviour>().Where(b => b.awoken);

		internal static void Call(Component component, string name, params object[] args) {
			if (!methods.TryGetValue((component.GetType(), name), out MethodInfo method))
				methods[(component.GetType(), name)] = method = component.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method != null && method.GetParameters().Length == args.Length)
				method.Invoke(component, args);
		}

		/// <summary>Awakes each component whose object is active, once.</summary>
		internal static void Wake() {
			// Only Awake is called here; OnEnable, which Unity calls right after it, is never
			// called, nor are OnDisable or OnDestroy.
			if (building)
				return;
			foreach (MonoBehaviour b in Live().OfType<MonoBehaviour>())
				if (b && !b.awoken) {
					b.awoken = true;
					Call(b, "Awake");
				}
		}

		/// <summary>Makes objects as a scene's are loaded: their fields are set before any Awake.</summary>
		internal static void Build(Action build) {
			bool outer = building;
			building = true;
			build();
			building = outer;
			Wake();
		}

		internal static void After(Object owner, float delay, Action action) => timers.Add(new Timer { owner = owner, at = Time.time + delay, action = action });

		internal static void Resume(MonoBehaviour owner, IEnumerator routine) {
			if (owner.gameObject.activeInHierarchy && routine.MoveNext())
				After(owner, (routine.Current as WaitForSeconds)?.seconds ?? 0, () => Resume(owner, routine));
		}

		/// <summary>
		/// With no delay the object and its children go at once, where Unity destroys them at the
		/// end of the current frame's update.
		/// </summary>
		internal static void Destroy(GameObject gameObject, float delay) {
			if (delay > 0) {
				After(gameObject, delay, () => Destroy(gameObject, 0));
				return;
			}
			foreach (Transform child in gameObject.transform)
				Destroy(child.gameObject, 0);
			gameObject.transform.parent = null;
			gameObject.destroyed = true;
			objects.Remove(gameObject);
		}

		/// <summary>
		/// Only the object's own components are copied, not its children; field values are copied
		/// as they are, so a field pointing at the original's objects still points there, where
		/// Unity redirects it to the copy.
		/// </summary>
		internal static GameObject Copy(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = null;
			Build(() => {
				copy = new GameObject(original.name + "(Clone)") { tag = original.tag };
				foreach (Component part in original.components.Where(c => !(c is Transform))) {
					Component clone = (Component)Activator.CreateInstance(part.GetType());
					for (Type t = part.GetType(); !t.IsAssignableFrom(typeof(MonoBehaviour)); t = t.BaseType)
						foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
							field.SetValue(clone, field.GetValue(part));
					clone.gameObject = copy;
					copy.components.Add(clone);
				}
				copy.transform.position = position;
				copy.transform.rotation = rotation;
			});
			return copy;
		}

		/// <summary>Delivers a contact to both bodies, as the physics engine does.</summary>
		public static void Collide(GameObject a, GameObject b) {
			a.SendMessage("OnCollisionEnter", new Collision { gameObject = b });
			b.SendMessage("OnCollisionEnter", new Collision { gameObject = a });
		}

		/// <summary>
		/// One frame: a pending scene load, Start for new components, Update, due Invokes, coroutines
		/// and delayed destroys (in scaled time), then LateUpdate.
		/// </summary>
		public static void Frame() {
			// There is no FixedUpdate or physics step: bodies move only through what components do
			// in Update, and contacts come only from Collide.
			SceneManagement.SceneManager.LoadPending();
			Time.deltaTime = FrameTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (MonoBehaviour b in Awoken())
				if (b && !b.started) {
					b.started = true;
					Call(b, "Start");
				}
			foreach (MonoBehaviour b in Awoken())
				if (b && b.started)
					Call(b, "Update");
			foreach (Timer timer in timers.Where(t => t.at <= Time.time).ToList()) {
				timers.Remove(timer);
				if (timer.owner)
					timer.action();
			}
			foreach (MonoBehaviour b in Awoken())
				if (b && b.started)
					Call(b, "LateUpdate");
			Input.down.Clear();
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds / FrameTime); i++)
				Frame();
		}

		/// <summary>Ends every object and timer, as quitting the program would.</summary>
		public static void Reset() {
			foreach (GameObject gameObject in objects.ToList())
				Destroy(gameObject, 0);
			timers.Clear();
		}
	}
}
