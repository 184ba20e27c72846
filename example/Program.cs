// The host: what Unity itself does for the game's scripts. It builds the levels in code (there are
// no scene files here), runs the frames and their messages, feeds input and contacts from the
// commands on standard input, and prints the screen. See README.md for the commands.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Keeps the per-run state of the engine loop: which scripts have had Awake and Start, and which
/// trigger pairs are still touching, so that OnTriggerStay goes out each frame. The scene, input
/// and prefs are static in the engine classes, so a new Host shares them with any earlier one.
/// </summary>
public class Host {
	/// <summary>
	/// Set when a level other than 1 or 2 is asked for. Main then stops reading and Frames stops
	/// running frames.
	/// </summary>
	public bool ended;
	/// <summary>
	/// Each entry is the pair [a, b] from an enter command. It is dropped on exit, on a level load,
	/// or once either object has left the scene.
	/// </summary>
	readonly List<GameObject[]> triggers = new List<GameObject[]>();
	/// <summary>
	/// Never cleared, but a load makes new objects, and so new scripts, which get Awake and Start
	/// afresh.
	/// </summary>
	readonly HashSet<MonoBehaviour> awoken = new HashSet<MonoBehaviour>();
	readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();

	public static void Main(string[] args) {
		Host host = new Host(args.Length > 0 ? int.Parse(args[0]) : 1);
		string line;
		// Ends at the end of input or once a load has ended the run.
		while (!host.ended && (line = Console.ReadLine()) != null) {
			host.Do(line);
		}
	}

	public Host(int level) {
		// GUI points, Input.mousePosition and Camera.ScreenToWorldPoint all depend on this fixed
		// 800x480 screen.
		Screen.width = 800;
		Screen.height = 480;
		// Each run starts with empty prefs, so scripts see only what pref commands set.
		PlayerPrefs.DeleteAll();
		AudioListener.pause = false;
		Load(level);
	}

	// One command; points are GUI pixels from the top left.
	public void Do(string line) {
		// The case key joins the word with the word count, so "hold D 2" becomes "hold 3". A
		// command with the wrong number of arguments falls to default.
		string[] w = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0 || w[0].StartsWith("#")) {
			return;
		}
		try {
			switch (w[0] + " " + w.Length) {
			case "pref 3":
				// "pref record 1.5" is stored as a float and "pref rescue 9000" as an int. GetInt
				// reads 0 for a key that holds a float.
				if (w[2].Contains('.')) {
					PlayerPrefs.SetFloat(w[1], Number(w[2]));
				} else {
					PlayerPrefs.SetInt(w[1], int.Parse(w[2]));
				}
				break;
			case "wait 2": Frames(Number(w[1])); break;
			case "hold 3":
				KeyCode key = Enum.Parse<KeyCode>(w[1], true);
				// The key is held for the frames, then moved to keysUp for one more frame
				// (Frames(0) runs one frame), where GetKeyUp sees it. Frame clears keysUp at its
				// end.
				Input.keys.Add(key);
				Frames(Number(w[2]));
				Input.keys.Remove(key);
				Input.keysUp.Add(key);
				Frames(0);
				break;
			case "click 3": Touch(Number(w[1]), Number(w[2]), 0); break;
			case "touch 4": Touch(Number(w[1]), Number(w[2]), Number(w[3])); break;
			// No hit test: OnMouseDown goes straight to the scripts of the first live object with
			// that tag.
			case "tap 2": Send(Find(w[1]), "OnMouseDown"); break;
			case "enter 3":
			case "exit 3":
				GameObject a = Find(w[1]), b = Find(w[2]);
				string message = w[0] == "enter" ? "OnTriggerEnter" : "OnTriggerExit";
				// An earlier pair of the same two objects, in either order, is removed first. This
				// way a repeated enter does not send OnTriggerStay twice, and exit ends it.
				triggers.RemoveAll(t => t.Contains(a) && t.Contains(b));
				if (w[0] == "enter") {
					triggers.Add(new GameObject[] { a, b });
				}
				// Each side gets the other's collider, which is null if that object has no
				// Collider.
				Send(a, message, b.collider);
				Send(b, message, a.collider);
				break;
			case "land 3":
			case "leave 3":
				GameObject c = Find(w[1]), d = Find(w[2]);
				message = w[0] == "land" ? "OnCollisionEnter" : "OnCollisionExit";
				// Collisions are not remembered, so nothing like a Stay message follows.
				Send(c, message, new Collision { gameObject = d });
				Send(d, message, new Collision { gameObject = c });
				break;
			case "move 4":
				GameObject moved = Find(w[1]);
				moved.transform.position = new Vector3(Number(w[2]), Number(w[3]), moved.transform.position.z);
				break;
			case "focus 2" when w[1] == "off":
				// A copy, because a script's OnApplicationFocus may change the scene.
				foreach (GameObject o in GameObject.scene.ToList()) {
					Send(o, "OnApplicationFocus", false);
				}
				break;
			case "show 1": Show(); break;
			default: Console.WriteLine("error: unknown command: " + line.Trim()); break;
			}
		} catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException) {
			Console.WriteLine("error: " + e.Message + ": " + line.Trim());
		}
	}

	/// <summary>
	/// Parsed with the invariant culture, so "0.1" reads the same in any locale.
	/// </summary>
	static float Number(string s) { return float.Parse(s, CultureInfo.InvariantCulture); }

	static GameObject Find(string tag) {
		GameObject o = GameObject.FindGameObjectWithTag(tag);
		if (o == null) {
			throw new ArgumentException("no live object tagged " + tag);
		}
		return o;
	}

	// The mouse goes down at a point, is held there, then released.
	void Touch(float x, float y, float seconds) {
		// GUI y counts from the top and Input y from the bottom, so "click 720 430" gives
		// mousePosition (720, 50). GUI.Button turns it back.
		Input.mousePosition = new Vector3(x, Screen.height - y, 0);
		Input.mouse = true;
		// Held for at least one frame, so a click is one frame down and then one frame of mouseUp.
		Frames(Math.Max(seconds, 1 / 60f));
		Input.mouse = false;
		Input.mouseUp = true;
		Frames(0);
	}

	// Runs the frames of so many seconds, at least one.
	void Frames(float seconds) {
		// Frames are seconds times 60, rounded, at least one: "wait 0.1" runs 6, "wait 2.35" runs
		// 141, and "wait 0" runs 1.
		for (int i = Math.Max(1, (int)Math.Round(seconds * 60)); i > 0 && !ended; i--) {
			Frame();
		}
	}

	void Frame() {
		GUI.drawn.Clear();
		GUI.used = false;
		// Pairs whose objects were destroyed are dropped before any OnTriggerStay is sent to them.
		triggers.RemoveAll(t => !GameObject.scene.Contains(t[0]) || !GameObject.scene.Contains(t[1]));
		foreach (MonoBehaviour s in Scripts()) {
			// Awake runs even for disabled scripts, and all of a frame's Awakes come before its
			// Starts. Objects instantiated during Update get both next frame.
			if (awoken.Add(s)) {
				Call(s, "Awake");
			}
		}
		foreach (MonoBehaviour s in Scripts()) {
			if (s.enabled && started.Add(s)) {
				Call(s, "Start");
			}
		}
		// Pausing with timeScale 0 skips FixedUpdate and OnTriggerStay, while Update and OnGUI
		// still run, so menus keep working.
		if (Time.timeScale != 0) {
			Broadcast("FixedUpdate");
			foreach (GameObject[] t in triggers.ToList()) {
				Send(t[0], "OnTriggerStay", t[1].collider);
				Send(t[1], "OnTriggerStay", t[0].collider);
			}
		}
		Broadcast("Update");
		Broadcast("OnGUI");
		Input.keysUp.Clear();
		Input.mouseUp = false;
		// The load waits until the whole frame is done, so every script finishes the frame in the
		// old scene.
		if (Application.levelAsked >= 0) {
			Load(Application.levelAsked);
		}
	}

	// The scripts of the live, active objects.
	static List<MonoBehaviour> Scripts() {
		// A snapshot: objects made during a broadcast get no call until the next broadcast.
		return GameObject.scene.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<MonoBehaviour>()).ToList();
	}

	static void Broadcast(string message) {
		foreach (MonoBehaviour s in Scripts()) {
			// Checked again because an earlier script in the same broadcast may have destroyed
			// this object.
			if (s.enabled && GameObject.scene.Contains(s.gameObject)) {
				Call(s, message);
			}
		}
	}

	static void Send(GameObject o, string message, params object[] args) {
		foreach (MonoBehaviour s in o.components.OfType<MonoBehaviour>().ToList()) {
			if (s.enabled && o.activeSelf && GameObject.scene.Contains(o)) {
				Call(s, message, args);
			}
		}
	}

	// A message found by name, private ones too; an exception is printed and the frame goes on.
	static void Call(MonoBehaviour s, string message, params object[] args) {
		// Non-public methods are found as well, since the scripts declare their messages private.
		MethodInfo m = s.GetType().GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
		try {
			// Both a missing method and a parameter count that differs from the arguments are
			// skipped without a word.
			if (m != null && m.GetParameters().Length == args.Length) {
				m.Invoke(s, args);
			}
		} catch (TargetInvocationException e) {
			Console.WriteLine("exception in " + s.GetType().Name + "." + message + ": " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}

	void Show() {
		Console.WriteLine("screen, time scale " + Time.timeScale + (AudioListener.pause ? ", all audio paused" : ""));
		foreach (string item in GUI.drawn) {
			Console.WriteLine("  " + item);
		}
		foreach (GameObject o in GameObject.scene.Where(o => o.activeSelf)) {
			string line = "  " + o.name + " at " + o.transform.position + " scale " + o.transform.localScale;
			if (o.rigidbody != null) {
				line += " velocity " + o.rigidbody.velocity;
			}
			Animator anim = o.GetComponent<Animator>();
			if (anim != null && anim.triggers.Count > 0) {
				line += " triggers " + string.Join(",", anim.triggers);
			}
			if (anim != null && anim.state != null) {
				line += " state " + anim.state;
			}
			if (o.GetComponent<AudioSource>() != null && o.GetComponent<AudioSource>().enabled) {
				line += " audio";
			}
			if (o.camera != null) {
				line += " far " + o.camera.farClipPlane + " listener " + (o.GetComponent<AudioListener>().enabled ? "on" : "off");
			}
			// Lists the tags whose colliders this object's collider ignores, only where this
			// collider is first in the pair.
			foreach (string tag in Physics.ignored.Where(p => p.Item1 == o.collider).Select(p => p.Item2.tag).Distinct()) {
				line += " passes " + tag;
			}
			Console.WriteLine(line);
		}
		Console.WriteLine("  prefs " + string.Join(" ", PlayerPrefs.stored.Select(p => p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture))));
	}

	// A level built afresh. Level 0 is the main menu, which is not part of this code.
	void Load(int level) {
		// The request is cleared first, so a level asked for during the load is not lost.
		Application.levelAsked = -1;
		// Scene, ignore pairs, triggers and held input are reset. Prefs, timeScale and
		// AudioListener.pause carry over into the new level.
		GameObject.scene.Clear();
		Physics.ignored.Clear();
		triggers.Clear();
		Input.keys.Clear();
		Input.mouse = false;
		if (level == 1) {
			BuildGame();
		} else if (level == 2) {
			BuildResults();
		} else {
			Console.WriteLine("main menu: not part of this code, the run ends");
			ended = true;
			return;
		}
		Console.WriteLine("level " + level);
	}

	static GameObject Make(string name, float x, float y, string tag = "Untagged") {
		GameObject o = new GameObject(name);
		o.tag = tag;
		o.transform.position = new Vector3(x, y, 0);
		return o;
	}

	// An object kept out of the live scene, to be instantiated.
	static GameObject Prefab(string name, string tag = "Untagged") {
		GameObject o = Make(name, 0, 0, tag);
		// Taken out of the scene so it gets no messages. Object.Instantiate puts copies into the
		// scene.
		GameObject.scene.Remove(o);
		return o;
	}

	// Every texture a script shows, named after its field.
	static T Textured<T>(T script) {
		// Each public Texture2D field gets a texture named after the field, which is how names
		// like "catchgreen" show up in GUI.drawn.
		foreach (FieldInfo f in typeof(T).GetFields().Where(f => f.FieldType == typeof(Texture2D))) {
			f.SetValue(script, new Texture2D { name = f.Name });
		}
		return script;
	}

	static GameObject Body(GameObject o) {
		o.AddComponent<Rigidbody>();
		o.AddComponent<Collider>();
		return o;
	}

	static GameObject Sounding(GameObject o, bool on) {
		o.AddComponent<AudioSource>().enabled = on;
		return o;
	}

	static void BuildCamera() {
		GameObject camera = Make("MainCamera", 0, 0, "MainCamera");
		camera.AddComponent<Camera>().orthographicSize = 20;
		camera.AddComponent<AudioListener>();
	}

	static void BuildGame() {
		BuildCamera();
		GameObject controller = Sounding(Make("GameController", 0, 0, "GameController"), true);
		Settings_GARROTO settings = controller.AddComponent<Settings_GARROTO>();
		settings.penguin_hit_force = 400;
		settings.penguin_force_up = 500;
		settings.base_spawn_penguin = 5;

		Body(Make("mainice", 0, -6, "mainice"));
		Make("spawnice", -30, -3, "spawnice").AddComponent<Collider>();
		Make("spawnice", 30, -3, "spawnice").AddComponent<Collider>();
		Make("left_fall", -18, -3, "left_fall").AddComponent<Collider>();
		Make("right_fall", 18, -3, "right_fall").AddComponent<Collider>();

		GameObject hero = Sounding(Body(Make("kuzma", 0, -2, "kuzma")), false);
		hero.AddComponent<Animator>();
		player p = Textured(hero.AddComponent<player>());
		p.style = new GUISkin { name = "style" };
		p.sounds = new AudioClip[] { new AudioClip { name = "drink" }, new AudioClip { name = "cold" } };
		p.glow = Make("glow", 0, -2);
		p.gmov = Sounding(Make("gmov", 0, 0), false);
		p.gluck = Sounding(Make("gluck", 0, 0), false);
		// These start inactive: they get no messages and Named does not count them until a script
		// activates them.
		foreach (GameObject o in new GameObject[] { p.glow, p.gmov, p.gluck }) {
			o.SetActive(false);
		}
		p.fishy = Prefab("fishey", "fishey");
		p.fishy.AddComponent<Collider>();
		p.poplavok = Prefab("poplavok");

		// The penguin prefab's Animator and PenguinAI are copied into each instance. Public fields
		// such as brizgi and rubber carry over.
		GameObject penguin = Sounding(Body(Prefab("pin", "pin")), true);
		penguin.AddComponent<Animator>();
		PenguinAI ai = Textured(penguin.AddComponent<PenguinAI>());
		ai.brizgi = Prefab("brizgi");
		ai.rubber = new PhysicMaterial { name = "rubber" };

		Spawner spawner = controller.AddComponent<Spawner>();
		spawner.penguinSpawnPoints = new Transform[] { Make("penguin spawn", -30, 0).transform, Make("penguin spawn", 30, 0).transform };
		spawner.fishSpawnPoints = new Transform[] { Make("fish spawn", -25, -14).transform, Make("fish spawn", 25, -14).transform };
		spawner.penguinPrefab = penguin;
		spawner.fishPrefab = Prefab("fish", "fish");
		spawner.fishPrefab.AddComponent<Collider>();
		spawner.fishPrefab.AddComponent<fishAI>();
		spawner.fishTimer = 5;
		spawner.vodkaPrefab = Prefab("vodka", "vodka");
		spawner.vodkaPrefab.AddComponent<Collider>();
		spawner.vodkaPrefab.AddComponent<fishAI>();
		spawner.vodkaTimer = 20;
		spawner.bearprefab = Prefab("bear", "bear");
		spawner.bearprefab.AddComponent<Collider>();
		spawner.bearprefab.AddComponent<BearAI>();
		spawner.kasatka = Prefab("kasatka", "kasatka");
		spawner.kasatka.AddComponent<Collider>();
		spawner.kasatka.AddComponent<KasatkaAI>();
	}

	static void BuildResults() {
		BuildCamera();
		GameObject ship = Make("korablik", 0, 0);
		ship.transform.localScale = new Vector3(3, 3, 3);
		// The Score script starts with its sound off. Its korablik field points at the ship, which
		// starts at scale 3.
		Sounding(Make("Score", 0, 0), false).AddComponent<Score>().korablik = ship;
	}
}
