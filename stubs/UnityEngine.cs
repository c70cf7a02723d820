// Plain stand-in for the Unity engine: only the members that src/ and the host call, no renderer and
// no physics. Engine is the engine's own loop: scenes by name, frames, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static List<GameObject> objects = new List<GameObject>();
		public static KeyCode? key;
		public static bool quit;
		internal static string pending;
		internal static List<Timer> timers = new List<Timer>();
		static readonly string[] phases = { "Awake", "Start", "Update" };

		// One frame of 1/32 s: Awake, Start, Update, then what is due by scaled time, then a load,
		// whose scene wakes at once.
		public static void Frame() {
			Time.time += Time.smoothDeltaTime;
			for (int p = 0; p < 3; p++)
				Phase(p);
			foreach (var t in timers.ToList())
				if (timers.Contains(t) && t.due <= Time.time) {
					if (t.routine != null)
						t.Step();
					else {
						t.due += t.repeat;
						Call(t.owner, t.method);
					}
				}
			key = null;
			if (pending != null) {
				Application.loadedLevelName = pending;
				pending = null;
				objects.Clear();
				timers.Clear();
				scenes[Application.loadedLevelName]();
				Phase(0);
			}
		}

		static void Phase(int p) {
			foreach (var b in objects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<MonoBehaviour>()).ToList())
				if (b.step == p && (p == 0 || b.enabled)) {
					b.step = Math.Min(p + 1, 2);
					Call(b, phases[p]);
				}
		}

		static void Call(MonoBehaviour b, string method) {
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);
		}
	}

	class Timer {
		public MonoBehaviour owner;
		public IEnumerator routine;
		public string method;
		public float due, repeat;

		public void Step() {
			if (routine.MoveNext())
				due = Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0);
			else
				Engine.timers.Remove(this);
		}
	}

	public class Object {
		public string name;

		public static void Destroy(Object o) {
			Engine.objects.Remove(o as GameObject);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// No OnEnable or OnDisable calls follow here, unlike Unity.
		/// </summary>
		public void SetActive(bool value) => activeSelf = value;
		public T GetComponent<T>() => GetComponents<T>().FirstOrDefault();
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();

		/// <summary>
		/// Here the new component's Awake waits for the next frame's Awake pass, while Unity calls
		/// it at once on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}

		public static GameObject Find(string name) => Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		public static GameObject FindGameObjectWithTag(string tag) => Engine.objects.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Transform : Component {
		/// <summary>
		/// These are separate fields here, untouched by the parent, while Unity derives each from
		/// the other through the parent.
		/// </summary>
		public Vector3 position, localPosition;
		public Quaternion rotation;
		public Transform parent;

		public Transform FindChild(string name) => Engine.objects.FirstOrDefault(g => g.transform.parent == this && g.name == name)?.transform;
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal int step;

		public static void print(object message) => Console.WriteLine(message);

		public void StartCoroutine(IEnumerator routine) {
			var t = new Timer { owner = this, routine = routine };
			Engine.timers.Add(t);
			t.Step();
		}

		public void InvokeRepeating(string method, float time, float repeatRate) {
			Engine.timers.Add(new Timer { owner = this, method = method, due = Time.time + time, repeat = repeatRate });
		}

		public void CancelInvoke() => Engine.timers.RemoveAll(t => t.owner == this && t.routine == null);
	}

	public class Collider : Component {}

	public class Collision {
		public GameObject gameObject;
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	public class Sprite {}

	public class HideInInspector : Attribute {}

	public record struct Vector3(float x, float y, float z);

	public record struct Quaternion(float x, float y, float z, float w);

	public static class Time {
		public static float timeScale = 1, time;
		/// <summary>
		/// A fixed timeScale/32 here, while in Unity it is a smoothed measure of real frame times.
		/// </summary>
		public static float smoothDeltaTime => timeScale / 32;
	}

	public static class AudioListener {
		public static bool pause;
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.key == key;
	}

	public static class Application {
		public static string loadedLevelName;

		public static void LoadLevel(string name) => Engine.pending = name;
		public static void OpenURL(string url) => Console.WriteLine("OpenURL " + url);

		public static void Quit() {
			Console.WriteLine("Quit");
			Engine.quit = true;
		}
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public enum AndroidActivityIndicatorStyle { InversedLarge }

	public static class Handheld {
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) => Console.WriteLine("Activity indicator " + style);
		public static void StartActivityIndicator() => Console.WriteLine("Activity indicator on");
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Held in memory only for the run, unlike Unity, which keeps them between runs.
		/// </summary>
		static Dictionary<string, int> values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out var v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void DeleteAll() => values.Clear();
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Button : Behaviour {}

	public class Slider : Behaviour {
		public float value;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}
}
