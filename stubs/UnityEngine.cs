// A plain stand-in for the Unity engine: the members the scripts call, run by Engine.Frame, which
// the host (Program.cs) calls for each frame. Nothing is drawn.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
#pragma warning disable 660, 661

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		internal static int frameCount;

		public static void Frame(float deltaTime) {
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Input.NextFrame();
			var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach(var behaviour in behaviours) {
				if(!behaviour.started) {
					behaviour.started = true;
					behaviour.Send("Start");
				}
				if(behaviour.gameObject.activeInHierarchy) behaviour.Send("Update");
			}
			foreach(var invoke in invokes.ToArray()) {
				if(invoke.Item3 > Time.time) continue;
				invokes.Remove(invoke);
				if(invoke.Item1 != null) invoke.Item1.Send(invoke.Item2);
			}
			foreach(var coroutine in coroutines.ToArray()) {
				if(coroutine.Ready()) coroutine.Step();
			}
			coroutines.RemoveAll(c => c.done);
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;

		/// <summary>
		/// Only a GameObject can be copied, and none of its children; Unity also clones a
		/// component's GameObject and the whole hierarchy below it.
		/// </summary>
		public static Object Instantiate(Object original) {
			var source = (GameObject)original;
			var copy = new GameObject(source.name + "(Clone)");
			copy.activeSelf = false;
			copy.components.Clear();
			// As Unity's serialization does, a copy gets the public fields and new private ones.
			foreach(var component in source.components) {
				var clone = (Component)Activator.CreateInstance(component.GetType());
				// Transform.parent is a public field too, so a clone keeps its source's parent,
				// while Unity puts a clone made without a parent at the root.
				foreach(var field in component.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public)) field.SetValue(clone, field.GetValue(component));
				clone.gameObject = copy;
				copy.components.Add(clone);
			}
			copy.transform = copy.GetComponent<Transform>();
			copy.SetActive(source.activeSelf);
			return copy;
		}

		/// <summary>
		/// Destruction is immediate, so == null holds at once; Unity's Destroy waits until the
		/// current frame's updates are over.
		/// </summary>
		public static void Destroy(Object obj) {
			var gameObject = obj as GameObject;
			if(gameObject != null) {
				gameObject.SetActive(false);
				Engine.objects.Remove(gameObject);
				foreach(var child in Engine.objects.Where(o => o.transform.parent == gameObject.transform).ToList()) Destroy(child);
				foreach(var component in gameObject.components) component.destroyed = true;
			}
			obj.destroyed = true;
		}

		public static T FindObjectOfType<T>() where T : Component {
			return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
	}

	public class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public Transform transform;
		public bool activeSelf { get; internal set; }
		public bool activeInHierarchy {
			get {
				return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
			}
		}
		public Collider collider {
			get {
				return GetComponent<Collider>();
			}
		}

		public GameObject(string name) {
			this.name = name;
			activeSelf = true;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public void SetActive(bool value) {
			if(activeSelf == value) return;
			activeSelf = value;
			foreach(var behaviour in components.OfType<MonoBehaviour>().ToList()) {
				// Only this object's own behaviours get Awake, OnEnable and OnDisable, whatever
				// their enabled flag or their parents' state; Unity goes by activeInHierarchy,
				// reaches children too and skips disabled behaviours.
				if(value) {
					behaviour.Activate();
				}else {
					behaviour.Send("OnDisable");
					Engine.coroutines.ForEach(c => c.done |= c.owner == behaviour);
				}
			}
		}

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}

		Component AddComponent(Type type) {
			foreach(RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if(!components.Any(c => required.type.IsInstanceOfType(c))) AddComponent(required.type);
			}
			var component = (Component)Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			if(activeSelf && component is MonoBehaviour) ((MonoBehaviour)component).Activate();
			return component;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform {
			get {
				return gameObject.transform;
			}
		}

		public T GetComponent<T>() where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		public Vector3 localPosition, localScale = Vector3.one;
		public Transform parent;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Collider : Behaviour {
	}

	public class Camera : Behaviour {
		public float orthographicSize;
		public static Camera main {
			get {
				return FindObjectOfType<Camera>();
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		internal void Activate() {
			if(!awoken) {
				awoken = true;
				Send("Awake");
			}
			Send("OnEnable");
		}

		internal void Send(string message) {
			var method = GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try {
				if(method != null) method.Invoke(this, null);
			}catch(TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		/// <summary>
		/// Starts even on an inactive object, while Unity refuses there and logs an error.
		/// </summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine { routine = routine, owner = this };
			Engine.coroutines.Add(coroutine);
			coroutine.Step();
			return coroutine;
		}

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(Tuple.Create(this, methodName, Time.time + time));
		}

		public void CancelInvoke(string methodName) {
			Engine.invokes.RemoveAll(i => i.Item1 == this && i.Item2 == methodName);
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done;
		int frame;
		float until;

		internal bool Ready() {
			var waiting = routine.Current as Coroutine;
			return !done && frame < Engine.frameCount && Time.time >= until && (waiting == null || waiting.done);
		}

		internal void Step() {
			frame = Engine.frameCount;
			try {
				done = !routine.MoveNext();
			}catch(Exception e) {
				Debug.LogError(e);
				done = true;
			}
			var wait = routine.Current as WaitForSeconds;
			until = wait != null && !done ? Time.time + wait.seconds : 0;
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class RequireComponent : Attribute {
		public Type type;

		public RequireComponent(Type type) {
			this.type = type;
		}
	}

	public struct Vector3 {
		public float x, y, z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0), one = new Vector3(1, 1, 1), right = new Vector3(1, 0, 0);

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString() {
			return string.Format("({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Rect {
		public float width;
	}

	public enum KeyCode { Tab, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5 }

	public static class Input {
		static HashSet<KeyCode> pressed = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) {
			return down.Contains(key);
		}

		// The host's part: the key is down in the next frame.
		public static void Press(KeyCode key) {
			pressed.Add(key);
		}

		internal static void NextFrame() {
			down = pressed;
			pressed = new HashSet<KeyCode>();
		}
	}

	public static class Time {
		public static float deltaTime, time;
	}

	public static class Random {
		static System.Random random = new System.Random();

		/// <summary>
		/// Never returns max, while Unity's float Range can.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}

		public static int Range(int min, int max) {
			return random.Next(min, max);
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed values; Unity reads them from the device.
		/// </summary>
		public static int height = 960;
		public static float dpi = 320;
	}

	public static class PlayerPrefs {
		static Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue) {
			return values.ContainsKey(key) ? (int)values[key] : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue) {
			return values.ContainsKey(key) ? (float)values[key] : defaultValue;
		}

		public static void SetInt(string key, int value) {
			values[key] = value;
		}

		public static void SetFloat(string key, float value) {
			values[key] = value;
		}

		/// <summary>
		/// Values live only in memory for this run; Unity writes them to disk.
		/// </summary>
		public static void Save() {
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}

		public static void LogError(object message) {
			Console.WriteLine("Error: " + message);
		}
	}

	public class Texture2D : Object {
		int width, height;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public byte[] EncodeToPNG() {
			var stream = new System.IO.MemoryStream();
			// The PNG has the texture's size but all-zero pixels, since this texture keeps none.
			new StbImageWriteSharp.ImageWriter().WritePng(new byte[width * height * 4], width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, stream);
			return stream.ToArray();
		}
	}

	public class WWWForm {
		List<string> fields = new List<string>();

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) {
			fields.Add(fieldName + "=" + fileName + " (" + contents.Length + " bytes)");
		}

		public void AddField(string fieldName, string value) {
			fields.Add(fieldName + "=" + value);
		}

		public override string ToString() {
			return string.Join(" ", fields);
		}
	}

	public class AudioClip : Object {
	}

	public static class AudioSource {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			Console.WriteLine("Sound " + clip.name);
		}
	}

	public static class Resources {
		static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path) {
			Object asset;
			assets.TryGetValue(path, out asset);
			return asset;
		}

		// The host's part: what the project's Resources folder holds.
		public static void Add(string path, Object asset) {
			assets[path] = asset;
		}
	}

	public static class Application {
		public static void LoadLevel(string name) {
			Console.WriteLine("LoadLevel " + name);
			// Old objects go at once and nothing is loaded; Unity finishes loading in the next
			// frame and builds the level's objects itself.
			foreach(var gameObject in Engine.objects.Where(o => o.transform.parent == null && !o.kept).ToList()) Object.Destroy(gameObject);
		}
	}

	public static class Social {
		public static void ReportScore(long score, string board, Action<bool> callback) {
			Console.WriteLine("ReportScore " + score + " to " + board);
			callback(true);
		}
	}
}
