// Stand-in for the Unity engine's UnityEngine namespace: objects, components, the frame loop,
// coroutines, clones, 2D contacts, sound, art and PlayerPrefs, with only the members that src/ and
// host/ call. Not Unity: Engine is this stand-in's own driver, which the host program runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>The engine's part: the open scene's objects and the frame loop the host drives.</summary>
	public static class Engine {
		public static readonly List<GameObject> Objects = new List<GameObject>();
		/// <summary>While the host builds a scene, Awake waits for Awaken, as a loaded scene's fields come first.</summary>
		public static bool Loading;
		public static int? PendingScene;
		/// <summary>Unscaled seconds since the program started; sounds play in it.</summary>
		public static float RealTime;
		static readonly List<KeyValuePair<GameObject, float>> timed = new List<KeyValuePair<GameObject, float>>();
		static readonly HashSet<GameObject> doomed = new HashSet<GameObject>();
		static HashSet<(GameObject, GameObject)> touching = new HashSet<(GameObject, GameObject)>();

		public static void Clear() {
			foreach (GameObject go in Objects) go.destroyed = true;
			Objects.Clear(); timed.Clear(); doomed.Clear(); touching.Clear();
		}

		/// <summary>Takes an object and its children out of the scene, as a prefab that is only cloned.</summary>
		public static void MakePrefab(GameObject go) {
			Objects.Remove(go);
			foreach (Transform child in go.transform.children) MakePrefab(child.gameObject);
		}

		public static void Awaken() {
			foreach (GameObject go in Objects.ToArray())
				foreach (MonoBehaviour m in go.components.OfType<MonoBehaviour>().ToArray()) m.Awaken();
		}

		public static void Step(float seconds) {
			RealTime += seconds;
			Time.deltaTime = seconds * Time.timeScale;
			Time.time += Time.deltaTime;
			MonoBehaviour[] live = Objects.SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray();
			foreach (MonoBehaviour m in live)
				if (m.enabled && !m.started && !m.gameObject.destroyed) { m.started = true; m.Call("Start"); }
			foreach (MonoBehaviour m in live)
				if (m.enabled && m.started && !m.gameObject.destroyed) m.Call("Update");
			foreach (MonoBehaviour m in live) m.Resume();
			Collide();
			foreach (var t in timed.ToArray())
				if (Time.time >= t.Value) { doomed.Add(t.Key); timed.Remove(t); }
			foreach (GameObject go in doomed.ToArray()) Remove(go);
			doomed.Clear();
		}

		internal static void Destroy(GameObject go, float delay) {
			if (delay <= 0f) { doomed.Add(go); return; }
			if (!timed.Any(t => t.Key == go)) timed.Add(new KeyValuePair<GameObject, float>(go, Time.time + delay));
		}

		static void Remove(GameObject go) {
			go.destroyed = true;
			Objects.Remove(go);
			timed.RemoveAll(t => t.Key == go);
			go.transform.parent = null;
			foreach (Transform child in go.transform.children.ToArray()) Remove(child.gameObject);
		}

		/// <summary>Objects whose 2D colliders start to overlap get OnCollisionEnter2D once per contact; an object
		/// destroyed by a contact touches nothing more.</summary>
		static void Collide() {
			var bodies = Objects.Where(o => !doomed.Contains(o) && o.GetComponent<BoxCollider2D>() is BoxCollider2D c && c.enabled).ToArray();
			var now = new HashSet<(GameObject, GameObject)>();
			for (int i = 0; i < bodies.Length; i++)
				for (int j = i + 1; j < bodies.Length; j++) {
					GameObject a = bodies[i], b = bodies[j];
					if (doomed.Contains(a) || doomed.Contains(b) || !Overlap(a, b)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					foreach (MonoBehaviour m in a.components.OfType<MonoBehaviour>().ToArray()) m.Call("OnCollisionEnter2D", new Collision2D { gameObject = b });
					foreach (MonoBehaviour m in b.components.OfType<MonoBehaviour>().ToArray()) m.Call("OnCollisionEnter2D", new Collision2D { gameObject = a });
				}
			touching = now;
		}

		static bool Overlap(GameObject a, GameObject b) {
			Vector3 pa = a.transform.position, pb = b.transform.position;
			Vector2 sa = a.GetComponent<BoxCollider2D>().size, sb = b.GetComponent<BoxCollider2D>().size;
			return Math.Abs(pa.x - pb.x) * 2 < sa.x + sb.x && Math.Abs(pa.y - pb.y) * 2 < sa.y + sb.y;
		}
	}

	public class Object {
		public virtual string name { get; set; }

		/// <summary>Clones an object with its children and components; public fields are copied, and those that
		/// point at the original's own parts point at the clone's.</summary>
		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<object, object>();
			GameObject clone = Copy(original, null, map);
			clone.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component)
					foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
						if (!f.IsInitOnly) f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			if (!Engine.Loading)
				foreach (MonoBehaviour m in clone.GetComponentsInChildren<MonoBehaviour>()) m.Awaken();
			return clone;
		}

		static GameObject Copy(GameObject original, Transform parent, Dictionary<object, object> map) {
			var go = new GameObject(original.name) { tag = original.tag };
			map[original] = go;
			foreach (Component c in original.components) map[c] = go.Add(c.GetType());
			go.transform.parent = parent;
			foreach (Transform child in original.transform.children) Copy(child.gameObject, go.transform, map);
			return go;
		}

		static object Remap(object value, Dictionary<object, object> map) {
			if (value == null) return null;
			if (map.TryGetValue(value, out object mine)) return mine;
			if (value is Array array) {
				var copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(array.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType) {
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}

		/// <summary>Removes the object at the end of the frame, or after that many seconds of game time.</summary>
		public static void Destroy(Object obj, float t = 0f) {
			Engine.Destroy(obj as GameObject ?? ((Component)obj).gameObject, t);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool destroyed;

		public GameObject(string name) {
			this.name = name;
			Add(typeof(Transform));
			Engine.Objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }

		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public Component GetComponent(string type) { return components.FirstOrDefault(c => c.GetType().Name == type); }
		public IEnumerable<Component> GetComponents() { return components; }

		public T[] GetComponentsInChildren<T>() {
			return components.OfType<T>().Concat(transform.children.SelectMany(c => c.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type) {
			Component c = Add(type);
			if (!Engine.Loading && c is MonoBehaviour m) m.Awaken();
			return c;
		}

		/// <summary>A Transform kind replaces the object's transform, as a RectTransform does in Unity.</summary>
		internal Component Add(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			if (c is Transform && components.Count > 0) components[0] = c;
			else components.Add(c);
			return c;
		}

		public static GameObject Find(string name) { return Engine.Objects.FirstOrDefault(o => o.name == name); }

		public static GameObject[] FindGameObjectsWithTag(string tag) { return Engine.Objects.Where(o => o.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class Coroutine { }

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		readonly List<KeyValuePair<IEnumerator, float>> routines = new List<KeyValuePair<IEnumerator, float>>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal void Awaken() {
			if (!awoken) { awoken = true; Call("Awake"); }
		}

		/// <summary>Calls an engine message such as Update, also when it is private or inherited.</summary>
		internal void Call(string message, params object[] args) {
			var key = (GetType(), message);
			if (!methods.TryGetValue(key, out MethodInfo method)) {
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly);
				methods[key] = method;
			}
			try {
				method?.Invoke(this, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine(GetType().Name + "." + message + ": " + e.InnerException);
			}
		}

		/// <summary>Runs the routine to its first yield now; a WaitForSeconds resumes it in game time.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			Advance(routine);
			return new Coroutine();
		}

		void Advance(IEnumerator routine) {
			if (routine.MoveNext())
				routines.Add(new KeyValuePair<IEnumerator, float>(routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0f)));
		}

		internal void Resume() {
			foreach (var r in routines.ToArray())
				if (!gameObject.destroyed && Time.time >= r.Value) { routines.Remove(r); Advance(r.Key); }
		}
	}

	public enum Space { World, Self }

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
		}

		/// <summary>A new parent keeps the world position, as in Unity.</summary>
		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public void SetParent(Transform newParent) {
			Vector3 world = position;
			parentTransform?.children.Remove(this);
			parentTransform = newParent;
			newParent?.children.Add(this);
			position = world;
		}

		public Transform FindChild(string childName) { return children.FirstOrDefault(c => c.name == childName); }

		public void Translate(Vector3 translation, Space relativeTo) {
			position = position + (relativeTo == Space.Self ? rotation * translation : translation);
		}
	}

	public class RectTransform : Transform {
		public Vector2 offsetMin;
		public Vector2 offsetMax;
	}

	public class Collision2D {
		public GameObject gameObject;
	}

	/// <summary>A 2D box around the object's position; size is its width and height.</summary>
	public class BoxCollider2D : Behaviour {
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class Sprite : Object { }

	public class AudioClip : Object {
		public float length = 1f;
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Camera : Behaviour { }

	public class Canvas : Behaviour { }

	public class AnimationState {
		public bool enabled;
		public float speed = 1f;
	}

	public class Animation : Behaviour {
		readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;

		public AnimationState this[string clip] {
			get {
				if (!states.ContainsKey(clip)) states[clip] = new AnimationState();
				return states[clip];
			}
		}

		public void Play(string clip) { playing = clip; }
		public void Stop() { playing = null; }
	}

	/// <summary>A played clip sounds for its length in real time, then stops.</summary>
	public class AudioSource : Behaviour {
		public AudioClip clip;
		float until;
		public bool isPlaying { get { return clip != null && Engine.RealTime < until; } }
		public void Play() { until = Engine.RealTime + (clip == null ? 0f : clip.length); }
		public void Stop() { until = 0f; }
	}

	/// <summary>Art and sound are missing: any path gives a blank placeholder named by that path.</summary>
	public static class Resources {
		public static T Load<T>(string path) where T : Object, new() { return new T { name = path }; }
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class Application {
		/// <summary>The save folder; the host sets it.</summary>
		public static string persistentDataPath = "save";
	}

	/// <summary>Kept as key=value lines in the save folder, across scenes and runs.</summary>
	public static class PlayerPrefs {
		static string File { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, string> Read() {
			return System.IO.File.Exists(File)
				? System.IO.File.ReadAllLines(File).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1])
				: new Dictionary<string, string>();
		}

		public static string GetString(string key) { return Read().TryGetValue(key, out string value) ? value : ""; }

		public static void SetString(string key, string value) {
			Dictionary<string, string> prefs = Read();
			prefs[key] = value;
			System.IO.File.WriteAllLines(File, prefs.Select(p => p.Key + "=" + p.Value));
		}
	}
}
