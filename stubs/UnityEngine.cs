// Stand-in for the Unity engine (namespace UnityEngine): not the engine, only the members that
// src/ calls and what the example needs to play the engine's part. Engine runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	/// <summary>
	/// Unlike Unity's Object, == is not overloaded here, so a destroyed object does not compare
	/// equal to null.
	/// </summary>
	public class Object {
		public virtual string name { get; set; }

		/// <summary>
		/// Copies a GameObject with its children and components; see Engine.Copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object {
			// Only a GameObject can be copied here. Unity also accepts a component, copies its
			// whole object and returns the copied component.
			return (T)(Object)Engine.Copy(original as GameObject);
		}

		/// <summary>
		/// Takes effect at the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			// Only whole GameObjects are destroyed here; Unity can also remove a single component.
			Engine.destroyed.Add(obj as GameObject);
		}

		/// <summary>
		/// Empty here. Unity keeps the object alive across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		public bool activeSelf { get; internal set; } = true;

		public GameObject(string name, params Type[] types) {
			this.name = name;
			// Of the types given, only RectTransform is honoured and the rest are ignored. Unity
			// adds a component for each type.
			components.Add(types.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
			components[0].gameObject = this;
			Engine.objects.Add(this);
		}

		internal GameObject(GameObject original) {
			name = original.name;
			activeSelf = original.activeSelf;
			Engine.objects.Add(this);
		}

		public Transform transform {
			get { return (Transform)components[0]; }
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) {
			bool was = activeInHierarchy;
			activeSelf = value;
			if (!was && activeInHierarchy && Engine.running) {
				Engine.Wake(this);
			}
			if (was && !activeInHierarchy) {
				// The engine resets an Animator when its object goes inactive.
				foreach (Animator animator in GetComponentsInChildren<Animator>()) {
					animator.Drop();
				}
			}
		}

		public T GetComponent<T>() {
			foreach (Component c in components) {
				if (c is T t) {
					return t;
				}
			}
			return default(T);
		}

		/// <summary>
		/// Components on inactive children are included here, unlike Unity's default, which skips
		/// inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>() {
			List<T> found = components.OfType<T>().ToList();
			foreach (Transform child in transform.children) {
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			}
			return found.ToArray();
		}

		/// <summary>
		/// Unity calls Awake at once when a component is added to an active object. Here Awake
		/// waits for the next Frame or a Wake.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		internal virtual Component Clone(GameObject copy) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = copy;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;

		public bool isActiveAndEnabled {
			get { return enabled && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;

		public void StartCoroutine(IEnumerator routine) {
			Engine.Step(new Engine.Routine { owner = this, routine = routine });
		}

		internal override Component Clone(GameObject copy) {
			MonoBehaviour c = (MonoBehaviour)base.Clone(copy);
			c.awoken = c.started = false;
			return c;
		}
	}

	public class Transform : Component, IEnumerable {
		internal List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		/// <summary>
		/// A plain field here: children do not move with their parent. Unity's position is in world
		/// space and follows the hierarchy.
		/// </summary>
		public Vector3 position;
		public Vector3 eulerAngles;
		public Vector3 localScale = Vector3.one;

		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value); }
		}

		public int childCount {
			get { return children.Count; }
		}

		public Transform GetChild(int index) {
			return children[index];
		}

		public void SetParent(Transform parent) {
			if (parentTransform != null) {
				parentTransform.children.Remove(this);
			}
			parentTransform = parent;
			if (parent != null) {
				parent.children.Add(this);
			}
		}

		public IEnumerator GetEnumerator() {
			return children.ToArray().GetEnumerator();
		}

		internal override Component Clone(GameObject copy) {
			Transform c = (Transform)base.Clone(copy);
			c.children = new List<Transform>();
			c.parentTransform = null;
			return c;
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition, sizeDelta, offsetMin, offsetMax;

		/// <summary>
		/// Gives sizeDelta at origin (0, 0), ignoring anchors and pivot, unlike Unity.
		/// </summary>
		public Rect rect {
			get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
		}
	}

	/// <summary>
	/// The host side of the engine: the scene's objects, the frame loop, input and quitting.
	/// </summary>
	public static class Engine {
		public const int FramesPerSecond = 60;
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> destroyed = new List<GameObject>();
		internal static bool running;
		private static List<Routine> routines = new List<Routine>();
		private static float fixedTime;
		private static int frame;

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator routine;
			public float until;
			public int frame;
		}

		public static IEnumerable<GameObject> Objects {
			get { return objects.ToArray(); }
		}

		/// <summary>
		/// Presses a key for the next frame.
		/// </summary>
		public static void Press(KeyCode key) {
			Input.keys.Add(key);
		}

		/// <summary>
		/// Touches the screen at a pixel for the next frame.
		/// </summary>
		public static void Tap(float x, float y) {
			Input.mousePosition = new Vector3(x, y, 0);
			Input.mouseDown = true;
		}

		public static void Run(float seconds) {
			for (int i = 0; i < Math.Round(seconds * FramesPerSecond); i++) {
				Frame();
			}
		}

		/// <summary>
		/// Each frame advances a fixed 1/60 second times timeScale, unlike Unity's measured frame
		/// time. OnEnable, OnDisable and LateUpdate are never called.
		/// </summary>
		public static void Frame() {
			running = true;
			frame++;
			Time.deltaTime = Time.timeScale / FramesPerSecond;
			Time.time += Time.deltaTime;
			foreach (GameObject go in objects.ToArray()) {
				if (go.activeInHierarchy) {
					Awake(go);
				}
			}
			foreach (MonoBehaviour b in Behaviours()) {
				if (!b.started && b.isActiveAndEnabled) {
					b.started = true;
					Call(b, "Start");
				}
			}
			fixedTime += Time.deltaTime;
			while (fixedTime >= Time.fixedDeltaTime - 1e-5f) {
				fixedTime -= Time.fixedDeltaTime;
				Update("FixedUpdate");
			}
			Update("Update");
			Resume(false);
			foreach (GameObject go in objects.ToArray()) {
				Animator animator = go.GetComponent<Animator>();
				if (animator != null && animator.isActiveAndEnabled) {
					animator.Tick();
				}
			}
			Resume(true);
			foreach (GameObject go in destroyed.ToArray()) {
				DestroyNow(go);
			}
			destroyed.Clear();
			Input.keys.Clear();
			Input.mouseDown = false;
		}

		/// <summary>
		/// Destroys the whole scene, as closing the program does, and starts afresh.
		/// </summary>
		public static void Quit() {
			foreach (GameObject go in objects.ToArray()) {
				if (go.transform.parent == null) {
					DestroyNow(go);
				}
			}
			objects.Clear();
			destroyed.Clear();
			routines.Clear();
			running = false;
			fixedTime = 0;
			Time.timeScale = 1;
			PlayerPrefs.values = null;
		}

		private static IEnumerable<MonoBehaviour> Behaviours() {
			return objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());
		}

		private static void Update(string method) {
			foreach (MonoBehaviour b in Behaviours()) {
				if (b.started && b.isActiveAndEnabled) {
					Call(b, method);
				}
			}
		}

		private static void Awake(GameObject go) {
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (!b.awoken) {
					b.awoken = true;
					Call(b, "Awake");
				}
			}
		}

		internal static void Wake(GameObject go) {
			if (go.activeInHierarchy && objects.Contains(go)) {
				Awake(go);
				foreach (Transform child in go.transform) {
					Wake(child.gameObject);
				}
			}
		}

		private static void DestroyNow(GameObject go) {
			foreach (Transform child in go.transform) {
				DestroyNow(child.gameObject);
			}
			foreach (MonoBehaviour b in go.components.OfType<MonoBehaviour>().ToArray()) {
				if (b.awoken) {
					Call(b, "OnDestroy");
				}
			}
			go.transform.SetParent(null);
			go.activeSelf = false;
			objects.Remove(go);
		}

		/// <summary>
		/// Calls a method of that name, of any visibility and without arguments, if the
		/// component has one.
		/// </summary>
		internal static void Call(Component c, string method) {
			MethodInfo m = null;
			for (Type t = c.GetType(); m == null && t != null; t = t.BaseType) {
				m = t.GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
			}
			if (m != null) {
				try {
					m.Invoke(c, null);
				} catch (TargetInvocationException e) {
					throw e.InnerException;
				}
			}
		}

		internal static void Step(Routine r) {
			if (!r.routine.MoveNext()) {
				return;
			}
			r.frame = frame;
			r.until = Time.time + (r.routine.Current is WaitForSeconds w ? w.seconds : 0);
			routines.Add(r);
		}

		private static void Resume(bool endOfFrame) {
			foreach (Routine r in routines.ToArray()) {
				if (!r.owner.gameObject.activeInHierarchy) {
					routines.Remove(r);
				} else if ((r.routine.Current is WaitForEndOfFrame) == endOfFrame && (endOfFrame || r.frame < frame) && Time.time >= r.until) {
					routines.Remove(r);
					Step(r);
				}
			}
		}

		/// <summary>
		/// References inside the copy to parts of the original point at the copy's own parts;
		/// all other references keep their target.
		/// </summary>
		internal static GameObject Copy(GameObject original) {
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(original, map);
			copy.name = original.name + "(Clone)";
			foreach (Object part in map.Values.ToArray()) {
				for (Type t = part.GetType(); t != typeof(Component) && part is Component; t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue(part);
						if (value is Object o && map.ContainsKey(o)) {
							f.SetValue(part, map[o]);
						} else if (value is Object[] array && array.Any(e => e != null && map.ContainsKey(e))) {
							Object[] remapped = (Object[])array.Clone();
							for (int i = 0; i < array.Length; i++) {
								if (array[i] != null && map.ContainsKey(array[i])) {
									remapped[i] = map[array[i]];
								}
							}
							f.SetValue(part, remapped);
						}
					}
				}
			}
			if (running) {
				Wake(copy);
			}
			return copy;
		}

		private static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map) {
			GameObject copy = new GameObject(original);
			map[original] = copy;
			foreach (Component c in original.components) {
				Component cc = c.Clone(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in original.transform) {
				CopyTree(child.gameObject, map).transform.SetParent(copy.transform);
			}
			return copy;
		}
	}

	public class YieldInstruction {
	}

	public class WaitForSeconds : YieldInstruction {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame : YieldInstruction {
	}

	/// <summary>
	/// One clip of an Animator's state: when it has played length seconds, its event (if any)
	/// calls functionName on the components of the Animator's object.
	/// </summary>
	public class AnimationClip {
		public string name;
		public float length;
		public string functionName;

		public AnimationClip(string name, float length, string functionName) {
			this.name = name;
			this.length = length;
			this.functionName = functionName;
		}
	}

	public class Animator : Behaviour {
		public List<AnimationClip> clips = new List<AnimationClip>();
		public string state { get; private set; }
		private AnimationClip pending;
		private float played;

		public void Play(string stateName) {
			state = stateName;
			played = 0;
			pending = clips.Find(c => c.name == stateName && c.functionName != null);
		}

		internal void Drop() {
			pending = null;
		}

		internal void Tick() {
			if (pending == null) {
				return;
			}
			played += Time.deltaTime;
			if (played >= pending.length) {
				string function = pending.functionName;
				pending = null;
				foreach (Component c in gameObject.components.ToArray()) {
					Engine.Call(c, function);
				}
			}
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float fixedDeltaTime = 0.02f;
		public static float timeScale = 1;
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static bool mouseDown;
		public static Vector3 mousePosition { get; internal set; }

		public static bool GetKey(KeyCode key) {
			return keys.Contains(key);
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseDown;
		}
	}

	public static class Screen {
		/// <summary>
		/// Fixed, writable sizes here. Unity's read the current window or device resolution.
		/// </summary>
		public static int width = 560;
		public static int height = 800;
	}

	/// <summary>
	/// An orthographic camera; a world unit is Screen.height / (2 * orthographicSize) pixels.
	/// </summary>
	public class Camera : Behaviour {
		public bool orthographic = true;
		public float orthographicSize = 5;

		public static Camera main {
			get {
				// Takes any active, enabled Camera. Unity's Camera.main needs the MainCamera tag.
				return Engine.objects.Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);
			}
		}

		private float unit {
			get { return 2 * orthographicSize / Screen.height; }
		}

		public Vector3 ScreenToWorldPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * unit, c.y + (p.y - Screen.height / 2f) * unit, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) {
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) / unit + Screen.width / 2f, (p.y - c.y) / unit + Screen.height / 2f, p.z - c.z);
		}
	}

	public static class Debug {
		public static void Log(object message) {
			Console.WriteLine(message);
		}
	}

	public enum SystemLanguage {
		English,
		Russian
	}

	public static class Application {
		/// <summary>
		/// From the LANG setting: ru... is Russian, anything else English.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get { return (Environment.GetEnvironmentVariable("LANG") ?? "").StartsWith("ru") ? SystemLanguage.Russian : SystemLanguage.English; }
		}

		/// <summary>
		/// Only logs; Unity opens the link in the browser.
		/// </summary>
		public static void OpenURL(string url) {
			Debug.Log("[browser] opens " + url);
		}
	}

	/// <summary>
	/// Kept as key=value lines in the file that the PLAYERPREFS setting names, by default in the
	/// user's local data folder.
	/// </summary>
	public static class PlayerPrefs {
		internal static Dictionary<string, int> values;

		private static string path {
			get {
				return Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "playerprefs.txt");
			}
		}

		private static Dictionary<string, int> all {
			get {
				if (values == null) {
					values = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => int.Parse(p[1])) : new Dictionary<string, int>();
				}
				return values;
			}
		}

		public static int GetInt(string key, int defaultValue = 0) {
			return all.TryGetValue(key, out int value) ? value : defaultValue;
		}

		/// <summary>
		/// Writes the file on every call. Unity writes to disk on Save or at quit.
		/// </summary>
		public static void SetInt(string key, int value) {
			all[key] = value;
			Save();
		}

		public static void DeleteAll() {
			all.Clear();
			Save();
		}

		public static void Save() {
			File.WriteAllLines(path, all.Select(p => p.Key + "=" + p.Value));
		}
	}

	/// <summary>
	/// A blank placeholder picture with a name and a size in world units.
	/// </summary>
	public class Sprite : Object {
		public Vector2 size;

		public Sprite(string name, float width, float height) {
			this.name = name;
			size = new Vector2(width, height);
		}
	}

	public class SpriteRenderer : Behaviour {
		public Sprite sprite;
		public Color color = Color.white;
		public int sortingOrder;

		/// <summary>
		/// Ignores rotation and parent scale, unlike Unity's world-space bounds.
		/// </summary>
		public Bounds bounds {
			get {
				Vector2 s = sprite == null ? Vector2.zero : sprite.size;
				return new Bounds(transform.position, new Vector3(s.x * transform.localScale.x, s.y * transform.localScale.y, 0));
			}
		}
	}

	/// <summary>
	/// Holds the PNG bytes it was loaded from.
	/// </summary>
	public class Texture2D : Object {
		private byte[] png;

		public Texture2D(int width, int height) {
		}

		/// <summary>
		/// Always true and decodes nothing. Unity decodes the image, resizes the texture and
		/// returns false on invalid data.
		/// </summary>
		public bool LoadImage(byte[] data) {
			png = data;
			return true;
		}

		public byte[] EncodeToPNG() {
			return png;
		}
	}

	/// <summary>
	/// Plays nothing: Play logs the sound's name unless it is muted.
	/// </summary>
	public class AudioSource : Behaviour {
		public bool mute, loop;
		/// <summary>
		/// Stays true until Stop. Unity clears it when a non-looping clip ends.
		/// </summary>
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			if (!mute) {
				Debug.Log("[sound] " + name);
			}
		}

		public void Stop() {
			isPlaying = false;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {
	}

	public static class Mathf {
		public const float Rad2Deg = (float)(180 / Math.PI);

		public static float Abs(float f) {
			return Math.Abs(f);
		}

		public static float Max(float a, float b) {
			return Math.Max(a, b);
		}

		public static float Atan2(float y, float x) {
			return (float)Math.Atan2(y, x);
		}
	}

	public static class Random {
		private static System.Random random = new System.Random();

		/// <summary>
		/// The max is left out.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		/// <summary>
		/// The max is left out here too. Unity's float Range can return the max.
		/// </summary>
		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero {
			get { return new Vector2(0, 0); }
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3(float x, float y) : this(x, y, 0) {
		}

		public static Vector3 zero {
			get { return new Vector3(0, 0, 0); }
		}

		public static Vector3 one {
			get { return new Vector3(1, 1, 1); }
		}

		public float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		public Vector3 normalized {
			get { return magnitude > 1e-5f ? this / magnitude : zero; }
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public static Vector3 operator /(Vector3 a, float d) {
			return new Vector3(a.x / d, a.y / d, a.z / d);
		}

		public static bool operator ==(Vector3 a, Vector3 b) {
			return (a - b).magnitude < 1e-5f;
		}

		public static bool operator !=(Vector3 a, Vector3 b) {
			return !(a == b);
		}

		public override bool Equals(object other) {
			return other is Vector3 v && this == v;
		}

		public override int GetHashCode() {
			return x.GetHashCode() ^ y.GetHashCode() ^ z.GetHashCode();
		}
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static Color white {
			get { return new Color(1, 1, 1, 1); }
		}

		public static Color operator +(Color x, Color y) {
			return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}
	}
}
