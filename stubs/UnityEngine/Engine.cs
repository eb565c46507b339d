// Stand-in for the Unity engine: the frame that the engine runs, its objects, components,
// coroutines, input and scenes. A host builds the scenes and calls Engine.Step for each frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static HashSet<Object> destroying = new HashSet<Object>();
		static HashSet<(Collider2D trigger, Collider2D other)> touching = new HashSet<(Collider2D, Collider2D)>();
		internal static bool inFrame;
		internal static int frameCount;

		/// <summary>Destroys every object and forgets the scenes, time and input, for a new start.</summary>
		public static void Reset() {
			objects.ToList().ForEach(Kill);
			destroying.Clear();
			touching.Clear();
			SceneManager.scenes.Clear();
			SceneManager.pending = -1;
			Time.time = 0;
			Input.axes.Clear();
		}

		/// <summary>One frame of deltaTime seconds.</summary>
		public static void Step(float deltaTime) {
			inFrame = true;
			frameCount++;
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Graphics.drawn.Clear();
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled)) {
				b.started = true;
				Send(b, "Start");
			}
			Triggers();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "Update");
			foreach (MonoBehaviour b in Behaviours()) b.Resume();
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started)) Send(b, "LateUpdate");
			inFrame = false;
			EndFrame();
		}

		/// <summary>The editor's scene view: every OnDrawGizmos is called and Gizmos.drawn holds the shapes.</summary>
		public static void DrawGizmos() {
			Gizmos.drawn.Clear();
			foreach (MonoBehaviour b in Behaviours()) {
				Gizmos.color = Color.white;
				Send(b, "OnDrawGizmos");
			}
		}

		static List<MonoBehaviour> Behaviours() {
			return Object.FindObjectsOfType<MonoBehaviour>().ToList();
		}

		static void Send(MonoBehaviour b, string message, params object[] args) {
			MethodInfo method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null || !b.enabled || !b.gameObject.activeInHierarchy) return;
			try {
				method.Invoke(b, method.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				Debug.LogError(e.InnerException);
			}
		}

		static void Triggers() {
			List<Collider2D> colliders = Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach (Collider2D trigger in colliders.Where(c => c.isTrigger)) {
				foreach (Collider2D other in colliders) {
					Bounds a = trigger.bounds, b = other.bounds;
					if (other.gameObject != trigger.gameObject && a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y) {
						now.Add((trigger, other));
					}
				}
			}
			// Unity sends OnTriggerEnter2D and OnTriggerExit2D to both objects of a pair, and only
			// when one of them has a Rigidbody2D. This stub needs no Rigidbody2D and sends only to
			// the trigger's object, once per frame, from an overlap of the two bounds.
			foreach (var pair in now.Where(p => !touching.Contains(p)).ToList()) SendAll(pair.Item1, "OnTriggerEnter2D", pair.Item2);
			foreach (var pair in touching.Where(p => !now.Contains(p)).ToList()) SendAll(pair.trigger, "OnTriggerExit2D", pair.other);
			touching = now;
		}

		static void SendAll(Component on, string message, Collider2D other) {
			foreach (MonoBehaviour b in on.gameObject.components.OfType<MonoBehaviour>().ToList()) Send(b, message, other);
		}

		internal static void EndFrame() {
			destroying.ToList().ForEach(Kill);
			destroying.Clear();
			Input.buttonsDown.Clear();
			int scene = SceneManager.pending;
			if (scene >= 0) {
				SceneManager.pending = -1;
				objects.ToList().ForEach(Kill);
				touching.Clear();
				SceneManager.active = scene;
				SceneManager.scenes[scene].build();
			}
		}

		static void Kill(Object obj) {
			obj.destroyed = true;
			if (obj is GameObject go) {
				objects.Remove(go);
				go.components.ForEach(c => c.destroyed = true);
				go.transform.children.ForEach(child => Kill(child.gameObject));
			} else if (obj is Component c) {
				c.gameObject.components.Remove(c);
			}
		}
	}

	public class Object {
		internal bool destroyed;
		public virtual string name { get; set; }

		/// <summary>The object goes at the end of the frame; a GameObject takes its children along.</summary>
		public static void Destroy(Object obj) {
			if (obj) Engine.destroying.Add(obj);
		}

		public static T[] FindObjectsOfType<T>() {
			return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		public static implicit operator bool(Object obj) {
			return !(obj is null) && !obj.destroyed;
		}
		public static bool operator ==(Object a, Object b) {
			return (!a && !b) || ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}
		public override bool Equals(object other) {
			return base.Equals(other);
		}
		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		bool active = true;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; }

		public GameObject(string name) {
			this.name = name;
			Engine.objects.Add(this);
			transform = AddComponent<Transform>();
		}

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value) { active = value; }

		public T AddComponent<T>() where T : Component {
			return (T)AddComponent(typeof(T));
		}
		public Component AddComponent(System.Type type) {
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				if (!components.Any(required.m_Type0.IsInstanceOfType)) AddComponent(required.m_Type0);
			}
			var component = (Component)System.Activator.CreateInstance(type);
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		List<Coroutine> routines = new List<Coroutine>();

		/// <summary>Runs the routine to its first yield at once; the frame resumes it later.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) {
			var coroutine = new Coroutine { routine = routine };
			routines.Add(coroutine);
			coroutine.Next();
			return coroutine;
		}
		public void StopCoroutine(Coroutine routine) { routines.Remove(routine); }
		public void StopAllCoroutines() { routines.Clear(); }

		internal void Resume() {
			foreach (Coroutine c in routines.ToList()) {
				if (routines.Contains(c) && !c.done && c.frame < Engine.frameCount && c.wakeAt <= Time.time) c.Next();
			}
			routines.RemoveAll(c => c.done);
		}
	}

	public class Coroutine {
		internal IEnumerator routine;
		internal float wakeAt;
		internal int frame;
		internal bool done;

		internal void Next() {
			frame = Engine.frameCount;
			done = !routine.MoveNext();
			// Any yielded value other than WaitForSeconds, such as a nested Coroutine, waits just
			// one frame here, whereas Unity waits for a nested coroutine to finish.
			wakeAt = !done && routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		public Vector3 position {
			// World position here is the sum of the local positions up the chain. Unity also
			// applies each parent's rotation and scale, so rotated or scaled parents place
			// children differently there.
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		public void Translate(Vector3 translation) { position += translation; }
		public void Rotate(Vector3 eulers) { eulerAngles += eulers; }
		/// <summary>The child of that name, active or not.</summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
	}

	/// <summary>The host holds an axis with SetAxis and presses a button for one frame with PressButton.</summary>
	public static class Input {
		internal static Dictionary<string, float> axes = new Dictionary<string, float>();
		internal static HashSet<string> buttonsDown = new HashSet<string>();
		/// <summary>
		/// An axis never set gives 0 in this stub, while Unity throws for an axis not defined in
		/// the input settings.
		/// </summary>
		public static float GetAxisRaw(string axisName) { return axes.TryGetValue(axisName, out float value) ? value : 0; }
		public static bool GetButtonDown(string buttonName) { return buttonsDown.Contains(buttonName); }
		public static void SetAxis(string axisName, float value) { axes[axisName] = value; }
		public static void PressButton(string buttonName) { buttonsDown.Add(buttonName); }
	}

	public static class Application {
		/// <summary>
		/// Always true here; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying { get { return true; } }
	}

	public static class Screen {
		/// <summary>
		/// Fixed at 720 here, while Unity gives the real window height.
		/// </summary>
		public static int height { get; } = 720;
	}

	public static class Debug {
		public static void Log(object message) { System.Console.WriteLine(message); }
		public static void LogWarning(object message, Object context) { System.Console.WriteLine("Warning: " + message); }
		public static void LogError(object message, Object context = null) { System.Console.WriteLine("Error: " + message); }
	}
}

namespace UnityEngine.SceneManagement {
	public struct Scene {
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	/// <summary>The host adds the scenes in build order, each a name and the code that makes its objects.</summary>
	public static class SceneManager {
		internal static List<(string name, System.Action build)> scenes = new List<(string, System.Action)>();
		internal static int active, pending = -1;

		public static void AddToBuild(string name, System.Action build) { scenes.Add((name, build)); }
		public static Scene GetActiveScene() { return new Scene { name = scenes[active].name, buildIndex = active }; }
		public static void LoadScene(string sceneName) { LoadScene(scenes.FindIndex(s => s.name == sceneName)); }

		/// <summary>Every object goes and the scene is made anew at the end of the frame (at once between frames).</summary>
		public static void LoadScene(int sceneBuildIndex) {
			if (sceneBuildIndex < 0 || sceneBuildIndex >= scenes.Count) {
				Debug.LogError("Scene " + sceneBuildIndex + " couldn't be loaded because it has not been added to the build settings");
				return;
			}
			pending = sceneBuildIndex;
			if (!Engine.inFrame) Engine.EndFrame();
		}
	}
}
