// Stand-in for the Unity engine: nothing is rendered or heard. Renderers, lights, particles, the
// animator, the camera, audio and the UI keep what they were given; Graphics and Gizmos keep what
// was drawn, for the host to print.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Mesh : Object { }
	public class Material : Object { }

	public static class Graphics {
		/// <summary>The instances drawn in this frame.</summary>
		public static List<Matrix4x4> drawn = new List<Matrix4x4>();
		public static void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, List<Matrix4x4> matrices) {
			drawn.AddRange(matrices);
		}
	}

	public static class Gizmos {
		public static Color color = Color.white;
		/// <summary>The shapes of the last Engine.DrawGizmos: a and b are centre and size, from and to, origin and direction, or centre and (radius, 0, 0).</summary>
		public static List<(string shape, Color color, Vector3 a, Vector3 b)> drawn = new List<(string, Color, Vector3, Vector3)>();
		public static void DrawCube(Vector3 center, Vector3 size) { drawn.Add(("cube", color, center, size)); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add(("wire cube", color, center, size)); }
		public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add(("line", color, from, to)); }
		public static void DrawRay(Ray r) { drawn.Add(("ray", color, r.origin, r.direction)); }
		public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add(("wire sphere", color, center, new Vector3(radius, 0))); }
	}

	public class Animator : Behaviour {
		Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool value) && value; }
	}

	public class SpriteRenderer : Behaviour {
		public bool flipX;
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }
		bool emitting = true;
		public void Play() { isPlaying = true; }
		public EmissionModule emission { get { return new EmissionModule { system = this }; } }

		public struct EmissionModule {
			internal ParticleSystem system;
			public bool enabled { get { return system.emitting; } set { system.emitting = value; } }
		}
		public struct MainModule { }
	}

	public class Light : Behaviour {
		public float range = 10;
	}

	public class Camera : Behaviour {
		public float orthographicSize = 5;
		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera"); } }
	}

	public class AudioClip : Object {
		public float length { get; private set; }
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = lengthSamples / (float)frequency };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool loop;
		float volumeLevel = 1, startedAt;
		bool playing;
		public float volume { get { return volumeLevel; } set { volumeLevel = Mathf.Clamp(value, 0f, 1f); } }
		/// <summary>Until the clip's length of game time has passed, unless it loops.</summary>
		public bool isPlaying { get { return playing && clip != null && (loop || Time.time - startedAt < clip.length); } }
		public void Play() { playing = true; startedAt = Time.time; }
		public void Stop() { playing = false; }
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
		public Color color = Color.white;
	}

	public class Image : Behaviour {
		public Color color = Color.white;
	}
}
