// The start: builds the three scenes in code, joined as the engine's scene files would join the
// scripts, then runs one frame of the engine stand-in for each input line and prints the scene.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Game {
	static GameObject Make(string name, float x, float y, float z, float size = 1) {
		var g = new GameObject(name);
		g.transform.position = new Vector3(x, y, z);
		g.transform.localScale = new Vector3(size, 1, size);
		return g;
	}

	static void Build(string level) {
		var main = Make("Main", 0, 0, 0);
		main.AddComponent<EscToQuit>();
		if (level == "Start") main.AddComponent<StartScript>();
		if (level == "Finish") main.AddComponent<TimerReset>();
		// Start and Finish stop here with Main and its scripts, as does an unknown name with Main
		// and EscToQuit alone; all below is built for Basic only.
		if (level != "Basic") return;

		var floor = Make("Floor", 0, 0, 0, 20);
		floor.AddComponent<FloorScript>();
		floor.AddComponent<Renderer>();
		floor.AddComponent<Collider>();
		var origin = Make("Origin", 0, 1, 0);

		// The level stands beside the floor, so that its blocks fall free; each stage's blocks side by side.
		var root = Make("LevelRoot", 30, 0, 0);
		var rootScript = root.AddComponent<RootScript>();
		rootScript.lScale = new[] { 1f, 0.8f, 0.6f, 0.4f };
		rootScript.lMove = new[] { 1f, 1f, 1f };
		for (int l = 0; l < 3; l++)
			for (int i = 0; i < 2; i++) {
				// Stage l, row i sits at x = 30 + 2l, z = 2i, so Block10 is placed at (32, 1, 0),
				// two units from its neighbours.
				var block = Make($"Block{l}{i}", 30 + 2 * l, 1, 2 * i);
				block.transform.parent = root.transform;
				block.tag = "Block";
				block.AddComponent<BlockScript>().thisLevel = l;
				block.AddComponent<Rigidbody>().isKinematic = true;
				block.AddComponent<Collider>();
			}
		// One box a stage, far enough apart that one blast reaches one box.
		float[,] boxes = { { 0, 6 }, { 6, 0 }, { -6, 0 } };
		for (int s = 0; s < 3; s++) {
			var box = Make($"Box{s}", boxes[s, 0], 1, boxes[s, 1]);
			// OverlapSphere finds this box only when bit 10 of its layerMask is set.
			box.layer = 10;
			box.AddComponent<DestructBoxScripts>().thisStage = s;
			box.AddComponent<Collider>();
		}

		float[,] starts = { { -2, -2 }, { 2, -2 }, { 0, -4 }, { 0, 2 } };
		Color[] colors = { Color.red, new Color(0, 0, 1), new Color(0, 1, 0), new Color(1, 1, 0) };
		var players = new SimpleCharacterController[4];
		for (int n = 1; n <= 4; n++) {
			var p = Make("Player" + n, starts[n - 1, 0], 1, starts[n - 1, 1]);
			var c = players[n - 1] = p.AddComponent<SimpleCharacterController>();
			c.playerNumber = n;
			c.AxisHorizontal = $"P{n}Horizontal";
			c.AxisVertical = $"P{n}Vertical";
			c.AxisLookX = $"P{n}LookX";
			c.AxisLookY = $"P{n}LookY";
			c.ButtonJump = $"P{n}Jump";
			c.ButtonAbility = $"P{n}Ability";
			c.origColor = colors[n - 1];
			p.AddComponent<Rigidbody>();
			p.AddComponent<Collider>();
			p.AddComponent<Renderer>().material.color = colors[n - 1];
			// Player3 keeps layer 0 while the rest take layer 8, so a mask with bit 8 set finds
			// players 1, 2 and 4 but never 3.
			if (n != 3) p.layer = 8;
			c.objOrigin = origin;
			c.objFloor = floor;
			c.objLevelRoot = root;
		}
		// A second pass, because each controller refers to players built later in the first loop.
		foreach (var c in players) {
			c.objP1 = players[0].gameObject;
			c.objP2 = players[1].gameObject;
			c.objP3 = players[2].gameObject;
		}

		var third = Make("CameraThird", -2, 3, -6);
		var first = Make("CameraFirst", -2, 1.5f, -2);
		// Both cameras keep their world places, so with Player1 at (-2, 1, -2) their offsets
		// become (0, 2, -4) and (0, 0.5, 0).
		third.transform.parent = first.transform.parent = players[0].transform;
		players[0].camThirdPerson = third.AddComponent<Camera>();
		players[0].camFirstPerson = first.AddComponent<Camera>();
		players[0].camFirstPerson.enabled = false;

		// Kept out of the scene as a prefab; only its copies made with Instantiate appear.
		var light = new GameObject("Light", false);
		light.AddComponent<Light>().intensity = 8;
		light.AddComponent<LightFade>();
		players[1].objLightPrefab = light;

		var blast = new GameObject("Blast", false) { tag = "ParticleDestroy" };
		blast.AddComponent<ParticleSystem>();
		blast.AddComponent<ParticleDestroy>();
		players[3].particles = blast;
	}

	public static void Begin(string level) {
		// Load calls build, so it must be set first; clearing quit lets a new run go on after
		// Escape ended the last one.
		Engine.build = Build;
		Engine.quit = false;
		Engine.Load(level);
	}

	// One line: an optional repeat count, then what is held: buttons and keys by name, axes as Name=value.
	public static void Step(string line) {
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
		int frames = 1;
		// TryParse leaves frames at 0 when the first word is not a number, hence the reset; "3
		// P1Jump P1Horizontal=0.5" gives 3 frames, P1Jump held and P1Horizontal at 0.5.
		if (words.Count > 0 && int.TryParse(words[0], out frames)) words.RemoveAt(0);
		else frames = 1;
		// An axis named twice makes ToDictionary throw.
		var axes = words.Where(w => w.Contains('=')).ToDictionary(w => w.Split('=')[0], w => float.Parse(w.Split('=')[1], CultureInfo.InvariantCulture));
		var held = words.Where(w => !w.Contains('=')).ToList();
		for (int i = 0; i < frames && !Engine.quit; i++) Engine.Frame(held, axes);
	}

	static void Print() {
		Console.WriteLine(Engine.level);
		foreach (var g in Engine.scene) {
			var r = g.GetComponent<Renderer>();
			var l = g.GetComponent<Light>();
			var c = g.GetComponent<Camera>();
			var e = g.transform.localEulerAngles;
			Console.WriteLine($"  {g.name} {g.transform.position}" + (e.x != 0 || e.y != 0 ? $" turned {e}" : "") + (r != null ? $" colour {r.material.color}" : "")
				+ (l != null ? $" light {l.intensity:F2}" : "") + (c != null ? " camera " + (c.enabled ? "on" : "off") : ""));
		}
	}

	static void Main() {
		// Invariant culture keeps decimal points in every printed number.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		Begin("Start");
		// Print runs after each step, including the one that quits, before the loop checks quit or
		// end of input.
		for (string line; !Engine.quit && (line = Console.ReadLine()) != null; Print()) Step(line);
	}
}
