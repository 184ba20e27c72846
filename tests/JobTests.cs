/*
 * Drives a Host through the same text commands that Main reads, then checks the results in the
 * engine classes' static state: the live scene, animator triggers, GUI draw records, prefs,
 * physics ignore pairs and script fields. Console.Out is redirected into a StringWriter for each
 * test, so what a command printed can be asserted too. Every Start builds a fresh Host, which
 * clears prefs and rebuilds the level. That state is static and shared, so the assembly attribute
 * turns off parallel tests. Commands passed with Start run before the first frame, so their prefs
 * are already set when the scripts get Awake and Start.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays a job through the host's commands, then reads the screen and the scene.
// Points: pause 50,50; bottle 70,430; fish 190,430; cancel 310,430; hit 610,430; catch 720,430;
// the pause menu's four buttons at x 400, y 100, 200, 300, 400.
public class JobTests : IDisposable {
	/// <summary>
	/// Most tests begin with this pref. The rescue test shows that a rescue of 2 ends the game
	/// within 4 seconds, and a large value keeps long waits from ending it.
	/// </summary>
	const string Game = "pref rescue 9000\n";
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// The real console, saved here so Dispose can put it back after the test's output has been
	/// captured.
	/// </summary>
	readonly TextWriter console = Console.Out;
	Host host;

	public JobTests() { Console.SetOut(output); }

	public void Dispose() { Console.SetOut(console); }

	/// <summary>
	/// Clearing the buffer first means the returned text holds only this level's load line and what
	/// its commands printed.
	/// </summary>
	string Start(int level, string commands) {
		output.GetStringBuilder().Clear();
		host = new Host(level);
		return Do(commands);
	}

	// Runs the commands; returns what they printed.
	string Do(string commands) {
		// Output is read from this offset onward, so the return value leaves out anything printed
		// by earlier calls.
		int from = output.GetStringBuilder().Length;
		foreach (string line in commands.Split('\n')) {
			host.Do(line);
		}
		return output.ToString().Substring(from);
	}

	static GameObject Get(string tag) { return GameObject.FindGameObjectWithTag(tag); }
	/// <summary>
	/// Only active objects count, so the glow, gmov and gluck objects, which the level makes
	/// inactive, count only once a script turns them on.
	/// </summary>
	static List<GameObject> Named(string name) { return GameObject.scene.Where(o => o.name == name && o.activeSelf).ToList(); }
	static player Hero { get { return Get("kuzma").GetComponent<player>(); } }
	static Vector3 At(string tag) { return Get(tag).transform.position; }
	/// <summary>
	/// Matches the end of a GUI.drawn entry: a texture name, a quoted label such as "\"4\"", or an
	/// entry ending in " red" when it was drawn in red.
	/// </summary>
	static bool Drawn(string item) { return GUI.drawn.Any(d => d.EndsWith(" " + item)); }
	static bool Pending(string tag, string trigger) { return Get(tag).GetComponent<Animator>().triggers.Contains(trigger); }
	/// <summary>
	/// The pair is ordered, a's collider first, because Physics.ignored holds each pair in the
	/// order it was passed.
	/// </summary>
	static bool Passes(string a, string b) { return Physics.ignored.Contains((Get(a).collider, Get(b).collider)); }

	[Fact]
	public void Walk_KeysAndSideZonesMoveSevenUnitsASecond() {
		Start(1, Game);
		// The key is put straight into the held set, so D stays held across the waits until "hold
		// D 0" releases it. "wait 1" is 60 frames, and x near 7 means 7 units a second.
		Input.keys.Add(KeyCode.D);
		Do("wait 1");
		Assert.InRange(At("kuzma").x, 6.9f, 7.1f);
		Assert.True(Pending("kuzma", "go_right"));
		Do("hold D 0");
		Assert.False(Pending("kuzma", "go_right"));
		Assert.True(Pending("kuzma", "return"));
		// Touching at GUI x 40 (the left zone) for one second walks the hero back about 7 units to
		// near 0.
		Do("touch 40 240 1");
		Assert.InRange(At("kuzma").x, 0, 0.3f);
	}

	[Fact]
	public void Cast_NothingUnderThenAFishToTheCap() {
		// The click at 720,430 is the catch button; the float is expected at y -14.
		Start(1, Game + "pref success 3\npref fishCount 3\nwait 0.1\nclick 720 430");
		Assert.Equal(-14, Named("poplavok").Single().transform.position.y);
		Assert.True(Drawn("catchgreen"));
		Do("wait 2.35");
		Assert.False(Drawn("catchgreen"));
		string printed = Do("wait 3\nenter kuzma fish\nclick 720 430\nwait 0.1");
		Assert.Equal(-16, Named("poplavok").Last().transform.position.y);
		Assert.Null(Get("fish"));
		Assert.Equal(4, PlayerPrefs.GetInt("fishCount"));
		Assert.True(Drawn("\"4\" red"));
		// earned is expected to lead overalltimer by 1 after this catch.
		Assert.InRange(Hero.earned - Hero.overalltimer, 0.99f, 1.01f);
		Assert.Contains("achievement ACHIEVEMENT_ID_PENGUIN_5 +1", printed);
	}

	[Fact]
	public void Cast_ABottleWinsOverAFish() {
		Start(1, Game + "pref success 3\npref fishCount 1\nwait 20.1\nenter kuzma fish\nenter kuzma vodka\nwait 0.1\nclick 720 430\nwait 0.1");
		Assert.Equal(1, PlayerPrefs.GetInt("vodka"));
		Assert.Equal(1, PlayerPrefs.GetInt("fishCount"));
		Assert.Null(Get("vodka"));
		Assert.NotNull(Get("fish"));
	}

	[Fact]
	public void Throw_WhereClickedOrAtMinusTwoOrNotAtAll() {
		// The point 400,200 becomes mousePosition (400,280). With orthographic size 20 on a
		// 480-pixel screen, one pixel is 40/480 = 1/12 unit, so the world point is (0, 40/12) =
		// (0, 3.33).
		Start(1, Game + "pref fishCount 3\nwait 0.1\nclick 190 430\nclick 400 200");
		Assert.Equal("(0, 3.33, 0)", At("fishey").ToString());
		Assert.Equal(2, PlayerPrefs.GetInt("fishCount"));
		Assert.Equal(1, PlayerPrefs.GetInt("fish"));
		// The point 520,60 gives x = (520-400)/12 = 10, but y comes out as -2 instead of
		// (420-240)/12 = 15.
		Do("click 190 430\nclick 520 60");
		Assert.Equal("(10, -2, 0)", Named("fishey").Last().transform.position.ToString());
		// A throw aimed at 300,440 makes no fish: the count stays 2 and fishCount drops no
		// further.
		Do("click 190 430\nclick 300 440\nwait 0.1");
		Assert.Equal(2, Named("fishey").Count);
		Assert.Equal(1, PlayerPrefs.GetInt("fishCount"));
		Assert.False(Drawn("fishgreen"));
	}

	[Fact]
	public void Drink_TapTheHeroOrCancel() {
		Start(1, Game + "pref vodka 2\nwait 20\nclick 70 430");
		Assert.Single(Named("glow"));
		Assert.True(Drawn("drinkgreen"));
		string printed = Do("tap kuzma\nwait 0.1");
		Assert.InRange(Hero.temperature, 99.5f, 100);
		Assert.Equal(1, PlayerPrefs.GetInt("vodka"));
		Assert.Contains("sound drink", printed);
		Assert.Empty(Named("glow"));
		Do("click 70 430\nclick 310 430\nwait 0.1");
		Assert.False(Hero.throwvodka);
		Assert.Equal(0, PlayerPrefs.GetInt("vodkaready"));
		Assert.Equal(1, PlayerPrefs.GetInt("vodka"));
	}

	[Fact]
	public void Warmth_FallsWithTermoWarnsBlinksAndFreezes() {
		// With termo 3, the hero's temperature reads about 90 after 10 seconds.
		Start(1, Game + "pref termo 3\npref vodka 1\nwait 10");
		Assert.InRange(Hero.temperature, 89.9f, 90.1f);
		string printed = Do("wait 62\nwait 10");
		Assert.Single(printed.Split('\n'), l => l == "sound cold");
		Assert.True(Pending("kuzma", "zamerz"));
		List<bool> bar = new List<bool>();
		// The bar blinks, so six samples 0.1 s apart must catch both a drawn and an undrawn frame.
		for (int i = 0; i < 6; i++) {
			Do("wait 0.1");
			bar.Add(Drawn("foreground"));
		}
		Assert.Contains(true, bar);
		Assert.Contains(false, bar);
		Do("click 70 430\nwait 19");
		Assert.Equal("frozen", Get("kuzma").GetComponent<Animator>().state);
		Assert.False(Hero.throwvodka);
		Assert.False(Drawn("vodka_num"));
		Assert.False(Drawn("catchbutton"));
	}

	[Fact]
	public void Pause_ResumeFocusNewGameAndMainMenu() {
		// The click at 50,50 is the pause button. Pausing sets timeScale to 0, which stops
		// FixedUpdate while OnGUI still draws the menu.
		Start(1, Game + "wait 1\nclick 50 50");
		Assert.Equal(0, Time.timeScale);
		Assert.True(Drawn("\"NEW GAME\""));
		Assert.True(Drawn("monetki"));
		Do("click 50 50");
		Assert.Equal(1, Time.timeScale);
		Do("focus off");
		Assert.Equal(0, Time.timeScale);
		GameObject before = Get("kuzma");
		// The pause menu's button at y 100 starts a new game. Host reloads level 1, so the hero is
		// a new object.
		Assert.Contains("level 1", Do("click 400 100"));
		Assert.NotSame(before, Get("kuzma"));
		// The button at y 400 asks for level 0. Host treats that as the end of the run.
		Assert.Contains("load level 0", Do("click 50 50\nclick 400 400"));
		Assert.True(host.ended);
	}

	[Fact]
	public void HowToPlay_DescriptionsInTheLanguageAndTheWorldHidden() {
		Start(1, Game + "pref language 1\nwait 0.1\nclick 50 50\nclick 400 200");
		Assert.True(Drawn("\"Поможет вам согреться и избавиться от медведя.\""));
		// Far clip 1 is expected while the how-to-play page is open, and 1000 again after it is
		// left.
		Assert.Equal(1, Camera.main.farClipPlane);
		Do("pref language 0\nwait 0.1");
		Assert.True(Drawn("\"Helps to warm up and get rid of the bear.\""));
		Do("click 60 430\nwait 0.1");
		Assert.Equal(1000, Camera.main.farClipPlane);
		Assert.True(Drawn("\"HOW TO PLAY\""));
	}

	[Fact]
	public void Options_LanguageAndSound() {
		Start(1, Game + "pref sound 1\nwait 0.1\nclick 50 50\nclick 400 300\nclick 240 200\nclick 400 400\nwait 0.1");
		Assert.True(Drawn("\"НОВАЯ ИГРА\""));
		Do("click 400 300\nclick 560 200\nclick 50 50\nwait 0.1");
		Assert.Equal(0, PlayerPrefs.GetInt("sound"));
		Assert.False(Get("MainCamera").GetComponent<AudioListener>().enabled);
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void ClockAndCoins_CountTheSecondsOfPlay() {
		Start(1, Game + "pref termo 3\nwait 64.5");
		// After 64.5 seconds the clock reads minutes then seconds, 1 and 4, and earned matches the
		// seconds played.
		Assert.True(Drawn("\"1 : 4\""));
		Assert.InRange(Hero.earned, 64.4f, 64.6f);
	}

	[Fact]
	public void Rescue_CountsDownReportsAndWins() {
		Assert.DoesNotContain("HEAT", Start(1, "pref rescue 7000\nwait 0.1"));
		// The record is stored as a float because its value has a dot. A win after about 3 seconds
		// shows it as the new hi-score.
		string printed = Start(1, "pref rescue 2\npref record 1.5\nwait 4");
		Assert.Contains("achievement ACHIEVEMENT_ID_WARM 100", printed);
		Assert.Equal(1, PlayerPrefs.GetInt("ended"));
		Assert.Single(Named("gluck"));
		Assert.Equal(0, Time.timeScale);
		Assert.True(Drawn("\"NEW HI-SCORE: 0:3\""));
	}

	[Fact]
	public void Fall_GameOverWithTheRescueTimeCoinsAndRecord() {
		// totalgold rises from 10 to 12 over about two seconds of play, matching the one coin a
		// second that earned shows elsewhere.
		Start(1, "pref rescue 3725\npref record 100.0\npref totalgold 10\nwait 2\nenter kuzma left_fall\nwait 0.1");
		Assert.True(Passes("kuzma", "mainice"));
		Assert.True(Get("kuzma").rigidbody.velocity.y < -100);
		// Moving the hero to y -26 ends the game. The game-over screen shows the rescue time left,
		// and no hi-score because the record of 100 is higher.
		Do("move kuzma 0 -26\nwait 0.1");
		Assert.Equal(12, PlayerPrefs.GetInt("totalgold"));
		Assert.Single(Named("gmov"));
		Assert.True(Drawn("\"RESCUE IN: 1:2:3\""));
		Assert.False(GUI.drawn.Any(d => d.Contains("NEW HI-SCORE")));
		Assert.True(Drawn("\"MAIN MENU\""));
		Start(1, Game + "wait 1\nmove kuzma 0 -26\nwait 0.1");
		Assert.True(GUI.drawn.Any(d => d.Contains("NEW HI-SCORE")));
	}

	[Fact]
	public void Bear_ArrivesKnocksBackAndTakesABottle() {
		Start(1, Game + "pref vodka 2\nwait 30.1");
		Assert.Equal(1, PlayerPrefs.GetInt("bear"));
		Do("enter bear kuzma\nwait 1.1\ntap bear");
		// After the bear's touch and 1.1 seconds the hero is knocked to x 14-16. A tap without a
		// bottle ready leaves the bear in place.
		Assert.InRange(At("kuzma").x, 14, 16);
		Assert.NotNull(Get("bear"));
		Do("click 70 430\ntap bear\nwait 0.1");
		Assert.Null(Get("bear"));
		Assert.Equal(0, PlayerPrefs.GetInt("bear"));
		Assert.Equal(1, PlayerPrefs.GetInt("vodka"));
		Assert.False(Hero.throwvodka);
	}

	[Fact]
	public void Penguin_ArrivesFliesAndLands() {
		Start(1, Game + "wait 5.1");
		Vector3 at = At("pin");
		Assert.Equal(30, Math.Abs(at.x));
		Assert.True(Get("pin").transform.localScale.x > 1);
		Assert.True(Get("pin").rigidbody.velocity.x * at.x < 0);
		Do("land pin spawnice\nleave pin spawnice\nwait 0.1");
		Assert.True(Pending("pin", "flyleft"));
		Do("land pin mainice\nwait 0.1");
		Assert.True(Pending("pin", "idle"));
		Assert.False(Pending("pin", "flyleft"));
		Assert.Equal("rubber", Get("pin").collider.sharedMaterial.name);
	}

	[Fact]
	public void Penguin_ChasesAndEatsAThrownFish() {
		// The point 100,264 becomes mousePosition (100,216), which is world (-25, -2). The penguin
		// follows the fish there and eats it.
		Start(1, Game + "pref fishCount 1\nwait 5.1\nland pin mainice\nmove pin 8 -3\nclick 190 430\nclick 100 264\nwait 3.5");
		Assert.Null(Get("fishey"));
		Assert.Equal(0, PlayerPrefs.GetInt("fish"));
		Assert.True(Pending("pin", "eat"));
		Assert.InRange(At("pin").x, -25, -21);
	}

	[Fact]
	public void Penguin_CrowdsTheHeroWhenHungryAndSlowsHim() {
		Start(1, Game + "pref termo 3\nwait 5.1");
		Get("GameController").GetComponent<Spawner>().enabled = false;
		Do("land pin mainice\nmove pin -15 -3\nwait 74");
		Assert.InRange(At("pin").x, -2.1f, 1.1f);
		Do("enter pin kuzma\nhold D 1");
		// Crowded by the penguin, one second of walking covers about 6.3 instead of 7, in line
		// with the 0.9 interference checked below.
		Assert.InRange(At("kuzma").x, 6.2f, 6.45f);
		// A fed penguin comes and goes meanwhile: it neither slows the hero nor gives anything back.
		GameObject hungry = Get("pin");
		// Untagging the hungry penguin makes Get("pin") find the new, fed copy.
		// FindGameObjectWithTag gives the first match in scene order.
		hungry.tag = "Untagged";
		UnityEngine.Object.Instantiate(Get("GameController").GetComponent<Spawner>().penguinPrefab, At("kuzma"), Quaternion.identity);
		Do("wait 0.1\nenter pin kuzma\nexit pin kuzma");
		Assert.Equal(0.9f, Hero.interference, 3);
		hungry.tag = "pin";
		Do("exit pin kuzma");
		Assert.Equal(1, Hero.interference, 3);
	}

	[Fact]
	public void Penguin_HitSideLaunchesCloseDropsFrozenGetsNone() {
		Start(1, Game + "wait 5.1\nland pin mainice\nmove pin -8 -3\nenter pin kuzma\nwait 0.1");
		Rigidbody body = Get("pin").rigidbody;
		Vector3 before = body.velocity;
		Assert.Contains("ACHIEVEMENT_ID_PLACEHOLDER +1", Do("click 610 430"));
		Assert.True(Pending("kuzma", "hitleft"));
		Do("wait 0.6");
		// The expected change equals one AddForce in Force mode of 400*3.8 sideways and 500*3.4
		// upward, divided by mass and scaled by fixedDeltaTime, which is 1/60.
		Assert.InRange(body.velocity.x - before.x, -400 * 3.8f / body.mass / 60 - 0.1f, -400 * 3.8f / body.mass / 60 + 0.1f);
		Assert.InRange(body.velocity.y - before.y, 500 * 3.4f / body.mass / 60 - 0.1f, 500 * 3.4f / body.mass / 60 + 0.1f);
		Do("move pin -2 -3\nclick 610 430\nwait 0.6");
		Assert.True(Pending("pin", "fallfront"));
		Assert.True(Passes("pin", "mainice"));
		Do("wait 45");
		Assert.False(Drawn("hitbutton"));
	}

	[Fact]
	public void Penguin_FleesTheBearToRightFall() {
		Start(1, Game + "wait 5.1\nland pin mainice\nmove pin -5 -3\nwait 27");
		Assert.InRange(At("pin").x, 4.8f, 10.2f);
		Assert.True(Pending("pin", "afraid"));
	}

	[Fact]
	public void Penguin_SwimsAwayAndTheOrcaEatsOne() {
		// y -15 puts the penguin in the water. It swims to x about 15, gravity is turned off and a
		// splash appears.
		Start(1, Game + "wait 5.1\nmove pin 5 -15\nwait 1");
		Assert.InRange(At("pin").x, 14.9f, 15.1f);
		Assert.Single(Named("brizgi"));
		Assert.False(Get("pin").rigidbody.useGravity);
		GameObject pin = Get("pin");
		// Far out at x 85 the penguin is removed from the scene within 0.6 seconds.
		Do("move pin 85 -15\nwait 0.6");
		Assert.DoesNotContain(pin, GameObject.scene);
		Start(1, Game + "wait 80.1\nmove pin 5 -15\nwait 0.5");
		Assert.InRange(At("pin").x, -0.1f, 0.1f);
		pin = Get("pin");
		Do("enter kasatka pin");
		Assert.DoesNotContain(pin, GameObject.scene);
		Assert.Null(Get("kasatka"));
		Assert.Equal(0, PlayerPrefs.GetInt("kasatka"));
	}

	[Fact]
	public void Spawner_TimersHoldsAndStages() {
		Start(1, Game + "wait 4.9");
		Assert.Null(Get("pin"));
		Do("wait 25.2");
		Assert.Single(Named("bear"));
		int penguins = Named("pin").Count;
		Do("wait 50");
		Assert.Equal(penguins, Named("pin").Count);
		Assert.InRange(Named("fish").Count, 3, 16);
		Assert.InRange(Named("vodka").Count, 2, 5);
		Assert.Single(Named("kasatka"));
		Do("wait 60");
		Assert.Single(Named("kasatka"));
		Assert.Single(Named("bear"));
		// penguinstime is private, so it is read by reflection. It is expected to go from {5,15}
		// to {3,8} after 350 more seconds.
		FieldInfo times = typeof(Spawner).GetField("penguinstime", BindingFlags.NonPublic | BindingFlags.Instance);
		Spawner spawner = Get("GameController").GetComponent<Spawner>();
		Assert.Equal(new float[] { 5, 15 }, times.GetValue(spawner));
		Do("wait 350");
		Assert.Equal(new float[] { 3, 8 }, times.GetValue(spawner));
		Do("pref sound 1\nwait 0.1");
		Assert.False(AudioListener.pause);
		Do("pref sound 0\nwait 0.1");
		Assert.True(AudioListener.pause);
	}

	[Fact]
	public void Results_RefillAndTheShipByTheRescueTimeLeft() {
		// On the results level, fishCount and vodka are refilled to 5. A rescue time of 900 places
		// the ship at y -2 with scale 1, and 200 places it at y -6.8.
		Start(2, "pref max 2\npref rescue 900\nwait 0.1");
		Assert.Equal(5, PlayerPrefs.GetInt("fishCount"));
		Assert.Equal(5, PlayerPrefs.GetInt("vodka"));
		Assert.Equal("(0, -2, 0)", Named("korablik")[0].transform.position.ToString());
		Assert.Equal("(1, 1, 1)", Named("korablik")[0].transform.localScale.ToString());
		Input.keys.Add(KeyCode.A);
		Do("wait 0.1");
		Assert.True(Named("Score")[0].GetComponent<AudioSource>().enabled);
		Do("hold A 0");
		Assert.False(Named("Score")[0].GetComponent<AudioSource>().enabled);
		Start(2, "pref rescue 200\nwait 0.1");
		Assert.Equal(-6.8f, Named("korablik")[0].transform.position.y, 3);
	}

	[Fact]
	public void Host_AWrongCommandOrTagPrintsAnErrorAndTheRunGoesOn() {
		string printed = Start(1, Game + "tap nobody\nfly away\nwait 1");
		Assert.Contains("error: no live object tagged nobody", printed);
		Assert.Contains("error: unknown command: fly away", printed);
		// Error lines do not stop the run: the wait that follows still runs its 60 frames.
		Assert.InRange(Hero.overalltimer, 0.9f, 1.1f);
	}
}
