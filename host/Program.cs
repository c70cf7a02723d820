// The start: does the engine's part. It builds each scene's objects in code, wired as the Inspector
// would, runs frames, and takes taps, keys and contacts typed one a line.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Host {
	/// <summary>
	/// Reads commands until input ends or Engine.quit is set. A failing line prints its innermost
	/// exception message and the loop goes on; GetBaseException digs that message out of the
	/// TargetInvocationException that reflection wraps around errors from invoked methods.
	/// </summary>
	public static void Main() {
		Start();
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null;) {
			try {
				Do(line);
			} catch (Exception e) {
				Console.WriteLine(e.GetBaseException().Message);
			}
		}
	}

	/// <summary>
	/// Registers the scene builders, clears an earlier quit and queues Splash. The first frame
	/// builds Splash and runs only its Awake; the next two run its Start and Update and any load
	/// they ask for, which the tests expect to reach MainMenu.
	/// </summary>
	public static void Start() {
		Engine.scenes["Splash"] = () => {
			Analytics();
			Make("Splash").AddComponent<SplashScreen>();
		};
		Engine.scenes["MainMenu"] = MainMenu;
		Engine.scenes["Loading"] = Mission;
		Engine.quit = false;
		Application.LoadLevel("Splash");
		Engine.Frame();
		Engine.Frame();
		Engine.Frame();
	}

	// wait S, key NAME, look, or OBJECT MEMBER [ARG]; each is followed by one frame.
	public static void Do(string line) {
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		if (w[0] == "wait") {
			// A second is 32 frames, rounded, so wait 3.9 runs 125 frames. Unlike other commands,
			// a wait adds no extra frame, and it stops early on quit.
			for (int i = (int)Math.Round(double.Parse(w[1], CultureInfo.InvariantCulture) * 32); i > 0 && !Engine.quit; i--)
				Engine.Frame();
			return;
		}
		// Frame clears Engine.key, so the key is down for the one frame below only.
		if (w[0] == "key")
			Engine.key = Enum.Parse<KeyCode>(w[1]);
		else if (w[0] == "look")
			Look();
		else
			Act(w);
		Engine.Frame();
	}

	/// <summary>
	/// Every component of the first active object with that name is acted on, not only the first:
	/// each whose type has the method, or else the public field. A method gets no argument or only
	/// its first one, parsed from the third word.
	/// </summary>
	static void Act(string[] w) {
		var g = GameObject.Find(w[0]) ?? throw new ArgumentException("no active object " + w[0]);
		var flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
		bool done = false;
		foreach (var c in g.GetComponents<Component>()) {
			if (c.GetType().GetMethod(w[1], flags) is MethodInfo m) {
				var p = m.GetParameters();
				m.Invoke(c, p.Length == 0 ? null : new[] { Arg(w[2], p[0].ParameterType) });
				done = true;
			} else if (c.GetType().GetField(w[1]) is FieldInfo f) {
				f.SetValue(c, Arg(w[2], f.FieldType));
				done = true;
			}
		}
		if (!done)
			throw new ArgumentException(w[0] + " has no " + w[1]);
	}

	/// <summary>
	/// A Collision wraps the named object; a Collider is the object's own one, or one added on
	/// first use and reused after that. Other values use the invariant culture, so "0.5" is a float
	/// and "false" a bool in any locale.
	/// </summary>
	static object Arg(string s, Type type) {
		if (type == typeof(Collider) || type == typeof(Collision)) {
			var g = GameObject.Find(s) ?? throw new ArgumentException("no active object " + s);
			if (type == typeof(Collision))
				return new Collision { gameObject = g };
			return g.GetComponent<Collider>() ?? g.AddComponent<Collider>();
		}
		return Convert.ChangeType(s, type, CultureInfo.InvariantCulture);
	}

	static void Look() {
		Console.WriteLine($"{Application.loadedLevelName}: timeScale {Time.timeScale}, audio paused {AudioListener.pause}");
		foreach (var g in Engine.objects.Where(o => o.activeInHierarchy))
			Console.WriteLine("  " + g.name + (g.GetComponent<Text>() is Text t ? " " + t.text : "")
				+ (g.GetComponent<Slider>() is Slider s ? " " + s.value : "")
				+ (g.name == "Forks" ? " height " + g.transform.localPosition.y : ""));
	}

	/// <summary>
	/// A child is active only while its parent is, so whatever is made under a level or panel drops
	/// out of Find when that parent is off.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, bool active = true, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag, activeSelf = active };
		g.transform.parent = parent?.transform;
		return g;
	}

	static GoogleAnalyticsV4 Analytics() {
		var ga = Make("GA").AddComponent<GoogleAnalyticsV4>();
		ga.gameObject.AddComponent<AnalyticsCode>().GAV4 = ga;
		return ga;
	}

	/// <summary>
	/// One Canvas carries CanvasMenu, LevelSelection and Ad, so a "Canvas X" command reaches each
	/// of them that has X. The level buttons sit under LevelSelect, each with a Lock child whose
	/// Image starts disabled.
	/// </summary>
	static void MainMenu() {
		var canvas = Make("Canvas");
		var menu = canvas.AddComponent<CanvasMenu>();
		var selection = canvas.AddComponent<LevelSelection>();
		menu.googleAnalytics = selection.GAV4 = Analytics();
		menu.mainMenu = Make("MainPanel", canvas);
		menu.levelSelect = Make("LevelSelect", canvas);
		menu.exitDial = Make("ExitDialog", canvas);
		selection.lockSprite = new Sprite();
		for (int n = 1; n <= 8; n++) {
			var button = Make("LevelButton" + n, menu.levelSelect);
			selection.selectionButtons.Add(button.AddComponent<Button>());
			Make("Lock", button).AddComponent<Image>().enabled = false;
		}
		canvas.AddComponent<Ad>().AdMobID = "placeholder-ad-unit";
	}

	// The mission: 8 levels, each with a spawn point, a briefing, and a cargo and a "Finish" marker
	// per objective.
	static void Mission() {
		var manager = Make("GameController", tag: "GameController").AddComponent<LevelManager>();
		manager.GAV4 = Analytics();
		manager.levelTime = 400;
		manager.objectives = new[] { 1, 2, 1, 1, 1, 1, 1, 1 };
		manager.pauseDial = Make("PauseDialog");
		manager.gameOverDial = Make("GameOverDialog");
		manager.levelCompleteDial = Make("LevelCompleteDialog");
		manager.finalDial = Make("FinalDialog");
		manager.timerText = Make("Timer").AddComponent<Text>();
		manager.lifterControlls = Make("LifterControls");
		manager.shipControlls = Make("ShipControls");
		manager.craneControlls = Make("CraneControls");
		// Lifter and Crane start inactive and Ship active; CamPoint sits under the Crane, so it
		// shows only while the Crane does.
		manager.playerLifter = Make("Lifter", active: false);
		manager.playerShip = Make("Ship");
		manager.playerCrane = Make("Crane", active: false);
		manager.camPoint = Make("CamPoint", manager.playerCrane);
		manager.rccCamera = Make("Camera");
		manager.rccCamera.AddComponent<RCCCarCamera>();
		manager.rccCamera.AddComponent<RCCCameraOrbit>();
		var lifter = manager.playerLifter.AddComponent<LifterControl>();
		lifter.target = Make("Forks", manager.playerLifter).transform;
		// Forks start at height 1 with the slider at 0.5; the fork tests count from these values.
		lifter.target.localPosition = new Vector3(0, 1, 0);
		lifter.Control = Make("ForkSlider", manager.lifterControlls).AddComponent<Slider>();
		lifter.Control.value = .5f;
		Make("Floor", tag: "Floor");
		manager.spownPlayer = new Transform[8];
		manager.player = new Transform[8];
		manager.storyBoard = new GameObject[8];
		for (int i = 0; i < 8; i++) {
			var level = Make("Level" + (i + 1), active: false);
			manager.Levels.Add(level);
			manager.spownPlayer[i] = Make("Spawn" + (i + 1), level).transform;
			// Spawns differ per level: level 5 (i = 4) is at (40, 0, 5) with rotation (0, 0.4, 0,
			// 1).
			manager.spownPlayer[i].position = new Vector3(10 * i, 0, 5);
			manager.spownPlayer[i].rotation = new Quaternion(0, i / 10f, 0, 1);
			// Levels 1, 2 and 4 use the lifter, the others the crane.
			manager.player[i] = (i == 0 || i == 1 || i == 3 ? manager.playerLifter : manager.playerCrane).transform;
			manager.storyBoard[i] = Make("Briefing" + (i + 1), active: false);
			for (int k = 1; k <= manager.objectives[i]; k++) {
				// Cargo2-1 and Finish2-1 name level 2's first cargo and its marker; as children of
				// the level, they are found only while that level is active.
				Make($"Cargo{i + 1}-{k}", level).AddComponent<Objective>();
				Make($"Finish{i + 1}-{k}", level, tag: "Finish");
			}
		}
	}
}
