// A plain stand-in of the Unity 4 engine API (namespace UnityEngine), so that the game's scripts
// build and run without Unity: objects, components, tags, Instantiate and Destroy, Time, Input,
// GUI, PlayerPrefs, Random and the Unity 4 shortcuts. No renderer, no physics simulation and no
// sound output: what physics would do to a position, the host (example/) delivers by command.
// It holds only the members that src/ and the host call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace UnityEngine {

	public enum KeyCode { A, D }

	public enum ForceMode { Force, Impulse }

	public enum EventType { Repaint }

	public class Object {
		public string name;

		// A new live object with the prefab's name, tag, active flag and components, at position.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			// Any original other than a GameObject throws InvalidCastException here, where Unity
			// also clones components and other objects.
			GameObject prefab = (GameObject)original;
			// The copy keeps the prefab's name unchanged, where Unity names a clone with "(Clone)"
			// added. Children are not copied either.
			GameObject copy = new GameObject(prefab.name);
			copy.tag = prefab.tag;
			copy.activeSelf = prefab.activeSelf;
			copy.transform.localScale = prefab.transform.localScale;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in prefab.components) {
				if (!(c is Transform)) {
					copy.components.Add(c.CopyFor(copy));
				}
			}
			return copy;
		}

		/// <summary>
		/// Removal happens at once, where Unity destroys at the end of the frame. Passing a
		/// component throws here, where Unity removes that component.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject.scene.Remove((GameObject)obj);
		}
	}

	public sealed class GameObject : Object {
		// The live scene, in the order the objects were made. The host keeps prefabs out of it.
		public static readonly List<GameObject> scene = new List<GameObject>();

		public readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public bool activeSelf = true;
		public readonly Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return null;
		}

		public void SetActive(bool value) { activeSelf = value; }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }

		/// <summary>
		/// An undefined tag gives null here, where Unity throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag) {
			foreach (GameObject o in scene) {
				if (o.activeSelf && o.tag == tag) {
					return o;
				}
			}
			return null;
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Collider collider { get { return gameObject.collider; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		internal virtual Component CopyFor(GameObject owner) {
			Component c = (Component)MemberwiseClone();
			c.gameObject = owner;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		// As Unity copies inspector values: a fresh script with the public fields copied.
		internal override Component CopyFor(GameObject owner) {
			Component c = (Component)Activator.CreateInstance(GetType());
			foreach (FieldInfo f in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance)) {
				if (f.DeclaringType != typeof(Component)) {
					f.SetValue(c, f.GetValue(this));
				}
			}
			c.gameObject = owner;
			return c;
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		public void Translate(Vector3 translation) { position += rotation * translation; }
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
		public Vector3 centerOfMass;

		public Vector3 position { get { return transform.position; } }

		public void MovePosition(Vector3 position) { transform.position = position; }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
		}

		public void AddRelativeForce(Vector3 force) { AddForce(transform.rotation * force); }
	}

	public class Collider : Component {
		public PhysicMaterial sharedMaterial;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public static class Physics {
		// Each pair whose collisions were switched off.
		public static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();

		/// <summary>
		/// Only the ordered pair (a, b) is recorded, while in Unity ignoring works both ways.
		/// </summary>
		public static void IgnoreCollision(Collider a, Collider b) { ignored.Add((a, b)); }
	}

	public class Animator : Behaviour {
		public HashSet<string> triggers = new HashSet<string>();
		public string state;

		public void SetTrigger(string name) { triggers.Add(name); }
		public void ResetTrigger(string name) { triggers.Remove(name); }
		public void Play(string stateName) { state = stateName; }

		internal override Component CopyFor(GameObject owner) {
			Animator a = (Animator)base.CopyFor(owner);
			a.triggers = new HashSet<string>(triggers);
			return a;
		}
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		/// <summary>
		/// Plays nothing and only prints the object's name. Unity would play the source's clip.
		/// </summary>
		public void Play() { Console.WriteLine("sound " + gameObject.name); }
		public void PlayOneShot(AudioClip clip) { Console.WriteLine("sound " + clip.name); }
	}

	public class AudioListener : Behaviour {
		public static bool pause;
	}

	public class Camera : Behaviour {
		public float farClipPlane = 1000;
		public float orthographicSize = 5;

		/// <summary>
		/// With no object tagged MainCamera this throws, where Unity's Camera.main is null.
		/// </summary>
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera").camera; } }

		// Orthographic: the camera's position plus the pixel's offset from the screen's centre.
		public Vector3 ScreenToWorldPoint(Vector3 p) {
			float unit = 2 * orthographicSize / Screen.height;
			return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
		}
	}

	public class Texture2D : Object { }

	public class PhysicMaterial : Object { }

	public class GUIStyle {
		public int fontSize;
	}

	public class GUISkin : Object {
		public GUIStyle button = new GUIStyle();
		public GUIStyle label = new GUIStyle();
	}

	public struct Color {
		public float r, g, b;

		public Color(float r, float g, float b) { this.r = r; this.g = g; this.b = b; }

		public static Color red { get { return new Color(1, 0, 0); } }
		public static Color white { get { return new Color(1, 1, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public bool Contains(Vector2 p) { return p.x >= x && p.x < x + width && p.y >= y && p.y < y + height; }

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "{0:0.#},{1:0.#} {2:0.#}x{3:0.#}", x, y, width, height);
		}
	}

	// The GUI event that OnGUI is handling: the host calls OnGUI once a frame, as its repaint.
	public class Event {
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI {
		public static GUISkin skin = new GUISkin();
		public static Color contentColor = Color.white;
		// What this frame drew, and whether a button has taken this frame's click; the host clears both.
		public static readonly List<string> drawn = new List<string>();
		public static bool used;

		// True in the frame the mouse button is released inside rect; the first such button takes the click.
		public static bool Button(Rect rect, Texture2D image) {
			Draw("button", rect, image.name);
			Vector2 point = new Vector2(Input.mousePosition.x, Screen.height - Input.mousePosition.y);
			if (used || !Input.GetMouseButtonUp(0) || !rect.Contains(point)) {
				return false;
			}
			used = true;
			return true;
		}

		public static void Label(Rect rect, Texture2D image) { Draw("label", rect, image.name); }
		public static void Label(Rect rect, string text) { Draw("label", rect, "\"" + text + "\""); }
		public static void DrawTexture(Rect rect, Texture2D image) { Draw("texture", rect, image.name); }

		static void Draw(string kind, Rect rect, string what) {
			drawn.Add(kind + " " + rect + " " + what + (contentColor.Equals(Color.red) ? " red" : ""));
		}
	}

	public static class Screen {
		public static int width;
		public static int height;
	}

	public static class Input {
		// Set by the host each frame: the keys held, those released this frame, the mouse button.
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		public static bool mouse;
		public static bool mouseUp;
		public static Vector3 mousePosition;

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		/// <summary>
		/// The button number is ignored, so every button reads as the one mouse button.
		/// </summary>
		public static bool GetMouseButton(int button) { return mouse; }
		public static bool GetMouseButtonUp(int button) { return mouseUp; }
		public static bool anyKey { get { return keys.Count > 0 || mouse; } }
	}

	public static class Time {
		public static float timeScale = 1;
		/// <summary>
		/// A fixed 1/60 scaled by timeScale, where Unity measures the real frame time.
		/// </summary>
		public static float deltaTime { get { return timeScale / 60f; } }
		public static float fixedDeltaTime { get { return 1 / 60f; } }
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Kept in memory only and lost with the process, where Unity saves prefs to disk.
		/// </summary>
		public static readonly SortedDictionary<string, object> stored = new SortedDictionary<string, object>();

		public static int GetInt(string key) { return stored.TryGetValue(key, out object v) && v is int i ? i : 0; }
		public static float GetFloat(string key) { return stored.TryGetValue(key, out object v) && v is float f ? f : 0; }
		public static void SetInt(string key, int value) { stored[key] = value; }
		public static void SetFloat(string key, float value) { stored[key] = value; }
		public static void DeleteAll() { stored.Clear(); }
	}

	public static class Random {
		static readonly System.Random generator = new System.Random();

		// max left out
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
		// both ends
		public static float Range(float min, float max) { return min + (float)generator.NextDouble() * (max - min); }
	}

	public static class Mathf {
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Application {
		public static int targetFrameRate;
		// The level a script asked for, -1 for none; the host loads it.
		public static int levelAsked = -1;

		public static void LoadLevel(int index) {
			levelAsked = index;
			Console.WriteLine("load level " + index);
		}
	}

	public static class Debug {
		public static void Log(object message) { Console.WriteLine("log " + message); }
	}

	public static class Social {
		public static void ReportProgress(string achievementID, double progress, Action<bool> callback) {
			Console.WriteLine("achievement " + achievementID + " " + progress);
			callback(true);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 left { get { return new Vector3(-1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 down { get { return new Vector3(0, -1, 0); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }

		public static float Distance(Vector3 a, Vector3 b) {
			Vector3 d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}

		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta || distance == 0) {
				return target;
			}
			return current + (target - current) / distance * maxDistanceDelta;
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", x + 0f, y + 0f, z + 0f);
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		// Rotates v: v + 2w(q x v) + 2 q x (q x v).
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Cross(u, v) * 2;
			return v + t * q.w + Cross(u, t);
		}

		static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
	}
}
