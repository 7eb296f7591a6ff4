// A plain stand-in for the game engine, which is a host that is not rebuilt: only the members that
// src/ calls, and the engine's frame (Engine) that the start drives. It draws nothing and plays no
// sound; its physics is gravity, resting on boxes and contact events.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { Escape }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 down => new Vector3(0, -1, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(a.x / b.x, a.y / b.y, a.z / b.z);
		internal float magnitude => (float)System.Math.Sqrt(x * x + y * y + z * z);
		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString() => $"({x:F2}, {y:F2}, {z:F2})";
	}

	// Holds Euler angles in degrees: enough for Rotate, forward and right.
	public struct Quaternion {
		public Vector3 eulerAngles;
		public static Quaternion identity => new Quaternion();
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public override string ToString() => $"RGBA({r:F2}, {g:F2}, {b:F2}, {a:F2})";
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) => value < min ? min : value > max ? max : value;
	}

	public static class Random {
		static System.Random source = new System.Random(1);
		public static float value => (float)source.NextDouble();
	}

	public static class Time {
		/// <summary>
		/// Every frame counts as exactly 0.02 seconds, where Unity's deltaTime is the measured
		/// length of the last frame.
		/// </summary>
		public static float deltaTime => 0.02f;
		public static float time { get; internal set; }
	}

	public static class Application {
		public static void LoadLevel(string name) => Engine.next = name;
		public static void Quit() => Engine.quit = true;
	}

	// Buttons and keys are held by name; down and up compare this frame with the one before.
	public static class Input {
		internal static HashSet<string> held = new HashSet<string>(), was = new HashSet<string>();
		internal static IDictionary<string, float> axes = new Dictionary<string, float>();
		/// <summary>
		/// An axis not set up reads 0 and values apply at once, unlike Unity, which throws for an
		/// unknown axis and smooths keyboard axes.
		/// </summary>
		public static float GetAxis(string name) => axes.TryGetValue(name, out float v) ? v : 0;
		public static bool GetButton(string name) => held.Contains(name);
		public static bool GetButtonDown(string name) => held.Contains(name) && !was.Contains(name);
		public static bool GetButtonUp(string name) => !held.Contains(name) && was.Contains(name);
		public static bool GetKeyDown(KeyCode key) => GetButtonDown(key.ToString());
	}

	public class Object {
		public string name;
		/// <summary>
		/// A component passed in is left alone here, whereas Unity would remove it from its object.
		/// </summary>
		public static void Destroy(Object obj) { if (obj is GameObject g) g.destroyed = true; }
		// Copies a prefab, with new copies of its components, into the scene.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var from = (GameObject)original;
			var copy = new GameObject(from.name + "(Clone)") { layer = from.layer, tag = from.tag };
			// Children of the original are not copied, whereas Unity clones the whole hierarchy
			// beneath it.
			foreach (var c in from.components.Skip(1)) copy.Add(c.Copy());
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}
	}

	public class GameObject : Object {
		public int layer;
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool destroyed;
		// A prefab is made with inScene false: it is kept out of the scene.
		public GameObject(string name, bool inScene = true) {
			this.name = name;
			transform = AddComponent<Transform>();
			if (inScene) Engine.scene.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() => (T)Add(new T());
		internal Component Add(Component c) { c.gameObject = this; components.Add(c); return c; }
		public T GetComponent<T>() where T : Component => components.OfType<T>().FirstOrDefault();
		// Calls the named method, private ones too, on each script of the object.
		public void SendMessage(string methodName, object value = null) {
			// A method no script has is skipped silently, whereas Unity's SendMessage by default
			// logs an error when nothing receives it.
			foreach (var b in components.OfType<MonoBehaviour>().ToArray()) b.Call(methodName, value);
		}
		/// <summary>
		/// A tag that is not defined gives an empty array here, unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.scene.Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		internal virtual Component Copy() => (Component)MemberwiseClone();
	}

	public class MonoBehaviour : Component {
		internal bool started;
		public Rigidbody rigidbody => GetComponent<Rigidbody>();
		public Renderer renderer => GetComponent<Renderer>();
		public Light light => GetComponent<Light>();
		internal void Call(string method, object value = null) {
			var m = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			m?.Invoke(this, m.GetParameters().Length == 0 ? null : new[] { value });
		}
	}

	// A child moves and scales with its parent; rotation is the object's own.
	public class Transform : Component {
		Transform up;
		Vector3 local;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation;
		public Vector3 position {
			// The parent's rotation never turns a child's offset, unlike Unity, where a child's
			// position swings round with its parent.
			get => up == null ? local : up.position + Vector3.Scale(up.lossyScale, local);
			set => local = up == null ? value : Vector3.Divide(value - up.position, up.lossyScale);
		}
		internal Vector3 lossyScale => up == null ? localScale : Vector3.Scale(up.lossyScale, localScale);
		public Transform parent {
			get => up;
			set {
				Vector3 at = position, scale = lossyScale;
				up = value;
				position = at;
				localScale = up == null ? scale : Vector3.Divide(scale, up.lossyScale);
			}
		}
		public Vector3 localEulerAngles { get => rotation.eulerAngles; set => rotation.eulerAngles = value; }
		float Rad(float deg) => deg * (float)System.Math.PI / 180;
		public Vector3 forward {
			get {
				float x = Rad(rotation.eulerAngles.x), y = Rad(rotation.eulerAngles.y);
				return new Vector3(System.MathF.Sin(y) * System.MathF.Cos(x), -System.MathF.Sin(x), System.MathF.Cos(y) * System.MathF.Cos(x));
			}
		}
		public Vector3 right {
			get { float y = Rad(rotation.eulerAngles.y); return new Vector3(System.MathF.Cos(y), 0, -System.MathF.Sin(y)); }
		}
		public void Rotate(float x, float y, float z) => rotation.eulerAngles += new Vector3(x, y, z);
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		internal Vector3 velocity;
		/// <summary>
		/// The body moves there at once, whereas Unity moves it during the next physics step.
		/// </summary>
		public void MovePosition(Vector3 position) => transform.position = position;
		// Pushes the body away from the point.
		public void AddExplosionForce(float force, Vector3 position, float radius) {
			// Radius and mass are ignored and the push does not fade with distance, unlike Unity,
			// where the force falls off to nothing at the radius.
			Vector3 away = transform.position - position;
			velocity += away * (force * Time.deltaTime / away.magnitude);
		}
	}

	public class Collider : Component { }
	public class Collision { public Transform transform; }
	public class Material { public Color color = Color.white; }
	public class Renderer : Component {
		public Material material = new Material();
		internal override Component Copy() => new Renderer { material = new Material { color = material.color } };
	}
	public class Light : Component { public float intensity = 1; }
	public class Camera : Component { public bool enabled = true; }
	public class AudioClip : Object { }

	// Alive for duration seconds after it is made.
	public class ParticleSystem : Component {
		public float duration = 1;
		float born = Time.time;
		public bool IsAlive() => Time.time - born < duration;
		internal override Component Copy() => new ParticleSystem { duration = duration };
	}

	// A collider's box is the object's scale around its position.
	public static class Physics {
		const float gravity = 9.81f, skin = 0.01f;
		static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			Colliders().Where(c => (layerMask >> c.gameObject.layer & 1) == 1 && Vector3.Distance(position, Closest(c.transform, position)) <= radius).ToArray();

		static Vector3 Closest(Transform t, Vector3 p) {
			Vector3 c = t.position, h = t.lossyScale * 0.5f;
			return new Vector3(Mathf.Clamp(p.x, c.x - h.x, c.x + h.x), Mathf.Clamp(p.y, c.y - h.y, c.y + h.y), Mathf.Clamp(p.z, c.z - h.z, c.z + h.z));
		}
		static List<Collider> Colliders() => Engine.scene.Select(g => g.GetComponent<Collider>()).Where(c => c != null).ToList();
		static bool Moving(Collider c) => c.GetComponent<Rigidbody>() is Rigidbody b && !b.isKinematic;
		static bool Near(float d, float a, float b, float extra) => System.Math.Abs(d) < (a + b) / 2 + extra;

		// Bodies fall and rest on the colliders under them; a contact that begins sends
		// OnCollisionEnter to both objects.
		internal static void Step() {
			var all = Colliders();
			foreach (var c in all.Where(Moving)) {
				var body = c.GetComponent<Rigidbody>();
				Vector3 from = c.transform.position, s = c.transform.lossyScale;
				body.velocity += Vector3.down * (gravity * Time.deltaTime);
				Vector3 to = from + body.velocity * Time.deltaTime;
				foreach (var o in all.Where(o => o != c)) {
					Vector3 p = o.transform.position, os = o.transform.lossyScale;
					float top = p.y + os.y / 2;
					if (Near(to.x - p.x, s.x, os.x, 0) && Near(to.z - p.z, s.z, os.z, 0) && from.y - s.y / 2 >= top - skin && to.y - s.y / 2 < top) {
						to.y = top + s.y / 2;
						body.velocity = Vector3.zero;
					}
				}
				c.transform.position = to;
			}
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++) {
					Transform a = all[i].transform, b = all[j].transform;
					Vector3 d = a.position - b.position, sa = a.lossyScale, sb = b.lossyScale;
					if ((Moving(all[i]) || Moving(all[j])) && Near(d.x, sa.x, sb.x, skin) && Near(d.y, sa.y, sb.y, skin) && Near(d.z, sa.z, sb.z, skin))
						now.Add((all[i], all[j]));
				}
			foreach (var (a, b) in now.Except(contacts)) {
				a.gameObject.SendMessage("OnCollisionEnter", new Collision { transform = b.transform });
				b.gameObject.SendMessage("OnCollisionEnter", new Collision { transform = a.transform });
			}
			contacts = now;
		}
	}

	// The engine's frame, driven by the host, which builds each scene by name.
	public static class Engine {
		public static List<GameObject> scene = new List<GameObject>();
		public static string level;
		public static bool quit;
		public static System.Action<string> build;
		internal static string next;

		public static void Load(string name) {
			scene.Clear();
			level = name;
			next = null;
			build(name);
		}

		// Start once before a script's first Update, then Update; a physics step; the destroyed
		// objects go; then a level asked for replaces the scene.
		public static void Frame(IEnumerable<string> held, IDictionary<string, float> axes) {
			Input.was = Input.held;
			Input.held = new HashSet<string>(held);
			Input.axes = axes;
			Time.time += Time.deltaTime;
			foreach (var b in scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList()) {
				if (!b.started) { b.started = true; b.Call("Start"); }
				b.Call("Update");
			}
			Physics.Step();
			scene.RemoveAll(Gone);
			if (next != null) Load(next);
		}
		static bool Gone(GameObject g) => g.destroyed || g.transform.parent != null && Gone(g.transform.parent.gameObject);
	}
}
