/*
 * Turns text maps into scenes of GameObjects and steps them for a host. Load registers one Build
 * closure per level with SceneManager, so a level's objects are made only when its scene loads,
 * and they are made again on each reload. Build creates the player first, because the camera, the
 * LeverManager and several triggers keep its transform. It then scans the grid row by row, left to
 * right, and hands out narration texts in that order. The platform is wired to its target and
 * triggers only after the scan. Play assumes Load has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Makes a level's objects from a text map, as its scene would hold them. One character is a 1x1
/// cell, the top row highest; after a blank line, each line holds one narration trigger's texts,
/// split by " | ". The legend is in the README.
/// </summary>
public static class Level {

	/// <summary>
	/// Ground cells and the platform go on this layer, and Player builds the collideWith mask from
	/// it: 1 &lt;&lt; 8 is 256, which has only this layer's bit set.
	/// </summary>
	public const int GROUND_LAYER = 8;

	/// <summary>
	/// Forgets what ran before, adds the levels to the build in this order and loads the first.
	/// </summary>
	public static void Load(params (string name, string map)[] levels) {
		// Without this, an earlier Load's scenes would stay in the list, and index 0 below would
		// load the old first level.
		Engine.Reset();
		foreach (var level in levels) {
			SceneManager.AddToBuild(level.name, () => Build(level.map));
		}
		SceneManager.LoadScene(0);
	}

	/// <summary>
	/// Runs frames of 1/60 s with the horizontal axis held at axis; jump is pressed on the first.
	/// </summary>
	public static void Play(int frames, float axis = 0, bool jump = false) {
		Input.SetAxis("Horizontal", axis);
		for (int i = 0; i < frames; i++) {
			// Pressed buttons are cleared at the end of each frame, so the press lasts one frame:
			// Play(10, 1, true) jumps once and holds right for all ten frames.
			if (i == 0 && jump) Input.PressButton("Jump");
			// In integers, 1 / 60 would be 0; the f keeps the step at about 0.0167 s.
			Engine.Step(1 / 60f);
		}
	}

	static void Build(string map) {
		// Carriage returns are removed first, so Windows line endings split the same way. Only the
		// first blank line splits, so #P#, a blank line and Hi | Go give the grid #P# and one text
		// line.
		string[] parts = map.Replace("\r", "").TrimEnd().Split("\n\n", 2);
		string[] rows = parts[0].Split('\n');
		// Blank lines inside the text part are dropped, so each remaining line goes to the next
		// narration cell.
		var texts = new Queue<string>(parts.Length > 1 ? parts[1].Split('\n', System.StringSplitOptions.RemoveEmptyEntries) : new string[0]);

		// A map needs a P: with none, FindIndex gives -1 and rows[-1] throws. Only the first P
		// places the player; any other P matches no case below and makes nothing.
		int playerRow = System.Array.FindIndex(rows, row => row.Contains('P'));
		// In a three-row map, a P on the top row sits at y 2. An N anywhere in the grid starts the
		// swarm hidden.
		Transform player = Player(new Vector3(rows[playerRow].IndexOf('P'), rows.Length - 1 - playerRow), parts[0].Contains('N'));

		var camera = New("Main Camera", player.position);
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.AddComponent<CameraFollowTarget>().target = player;

		var manager = New("LeverManager", Vector3.zero).AddComponent<LeverManager>();
		manager.player = player;
		manager.flag = New("Flag", player.position);
		manager.transitionImg = New("Transition", Vector3.zero).AddComponent<Image>();
		manager.textComponent = New("Narration", Vector3.zero).AddComponent<Text>();
		manager.textComponent.gameObject.AddComponent<UITypeText>();

		// Only the last '=' cell is kept. T and p cells may come before it in the scan, so the
		// wiring waits for the loop to end.
		MovingPlatform platform = null;
		Transform platformTarget = null;
		var platformTriggers = new List<TriggerScript>();
		for (int r = 0; r < rows.Length; r++) {
			for (int c = 0; c < rows[r].Length; c++) {
				var at = new Vector3(c, rows.Length - 1 - r);
				switch (rows[r][c]) {
					case '#':
						New("Ground", at).AddComponent<BoxCollider2D>().gameObject.layer = GROUND_LAYER;
						break;
					case '=':
						platform = New("Platform", at).AddComponent<MovingPlatform>();
						platform.tag = "Platform";
						platform.gameObject.layer = GROUND_LAYER;
						break;
					case 'T':
						platformTarget = New("PlatformTarget", at).transform;
						break;
					case 'p':
						platformTriggers.Add(Trigger("PlatformTrigger", at));
						break;
					case 'F':
						var drain = Trigger("FireflyTrigger", at);
						drain.target1 = player;
						drain.transformOption = New("Draining", Vector3.zero, drain.transform).transform;
						drain.transformOption.gameObject.SetActive(false);
						break;
					case '^':
						Trigger("SpikeTrigger", at);
						break;
					case '+':
						var collect = Trigger("CollectFireflies", at);
						collect.target1 = player;
						collect.intOption = 10;
						break;
					case 'n':
					case 'N':
						var narration = Trigger("NarrationTrigger", at);
						// The line Hi | Go right gives the texts Hi and Go right. Once the lines
						// run out, later cells get an empty list.
						narration.stringOptions = new List<string>(texts.Count > 0 ? texts.Dequeue().Split(" | ") : new string[0]);
						narration.action = rows[r][c] == 'N' ? TriggerScript.ActionTypes.NARRATION_SPAWN_FIREFLIES : TriggerScript.ActionTypes.NONE;
						break;
					case 'E':
						Trigger("LevelendTrigger", at);
						break;
					case 'C':
						var checkpoint = New("Checkpoint", at).AddComponent<Checkpoints>();
						checkpoint.GetComponent<BoxCollider2D>().isTrigger = true;
						break;
					case 'f':
						var face = New("FacePlayer", at).AddComponent<FacePlayer>();
						face.sr = face.gameObject.AddComponent<SpriteRenderer>();
						face.target = player;
						break;
					case 'w':
						New("Wiggle", at).AddComponent<Wiggle>();
						break;
					case 'M':
						var music = New("IntroMusic", at);
						music.AddComponent<AudioSource>();
						var intro = music.AddComponent<PlayIntroMusic>();
						intro.track1 = Clip("track1", 2);
						intro.track2 = Clip("track2", 3);
						break;
					case 'o':
						var old = New("OldSwarm", at).AddComponent<FireflySwarmOld>();
						old.target = old.transform;
						old.count = 20;
						old.mesh = new Mesh();
						old.material = new Material();
						break;
				}
			}
		}
		// False when the map had no '=' cell; the p triggers then keep no target1.
		if (platform) {
			platform.target = platformTarget;
			platformTriggers.ForEach(trigger => trigger.target1 = platform.transform);
		}
	}

	/// <summary>
	/// Checkpoints and Program find the swarm by the child name Fireflies, and Find matches that
	/// name among direct children only.
	/// </summary>
	static Transform Player(Vector3 at, bool firefliesAppearLater) {
		var player = New("Player", at);
		player.tag = "Player";
		player.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		var movement = player.AddComponent<PlayerMovement>();
		movement.collideWith = 1 << GROUND_LAYER;

		var sound = player.AddComponent<PlayerSound>();
		sound.playerMovementScript = movement;
		sound.walkingClips = new List<AudioClip> { Clip("step1", 0.3f), Clip("step2", 0.3f) };
		sound.jumpClips = new List<AudioClip> { Clip("jump", 0.4f) };
		sound.landOnGroundGrassClips = new List<AudioClip> { Clip("land", 0.2f) };
		sound.wallSlideClips = new List<AudioClip> { Clip("slide", 0.5f) };

		movement.graphics = New("Graphics", Vector3.zero, player.transform);
		var animation = movement.graphics.AddComponent<PlayerAnimationScript>();
		animation.playerMovement = movement;
		animation.pSys_Walking = Particles("Walking", animation.transform);
		animation.pSys_Stomp = Particles("Stomp", animation.transform);
		animation.pSys_Sliding = Particles("Sliding", animation.transform);
		animation.pSys_Jump = Particles("Jump", animation.transform);
		animation.pSys_Death = Particles("Death", animation.transform);

		var fireflies = New("Fireflies", Vector3.zero, player.transform);
		var swarm = fireflies.AddComponent<FireflySwarm>();
		swarm.target = player.transform;
		swarm.mesh = new Mesh();
		swarm.material = new Material();
		swarm.lightPivot = New("LightPivot", Vector3.zero, fireflies.transform).transform;
		swarm.lights = new List<Light> {
			New("FireflyLight1", Vector3.zero, swarm.lightPivot).AddComponent<Light>(),
			New("FireflyLight2", Vector3.zero, swarm.lightPivot).AddComponent<Light>()
		};
		// A level with a NARRATION_SPAWN_FIREFLIES trigger shows the swarm when it is reached.
		fireflies.SetActive(!firefliesAppearLater);
		New("Light", Vector3.zero, player.transform).AddComponent<Light>();
		return player.transform;
	}

	/// <summary>
	/// The parent is set first, so localPosition is taken relative to it, or as the world position
	/// when there is no parent.
	/// </summary>
	static GameObject New(string name, Vector3 localPosition, Transform parent = null) {
		var go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = localPosition;
		return go;
	}

	static TriggerScript Trigger(string tag, Vector3 at) {
		var trigger = New(tag, at).AddComponent<TriggerScript>();
		trigger.tag = tag;
		// Each frame the engine checks trigger colliders for overlaps and sends OnTriggerEnter2D
		// and OnTriggerExit2D to the scripts on this object.
		trigger.GetComponent<BoxCollider2D>().isTrigger = true;
		return trigger;
	}

	static ParticleSystem Particles(string name, Transform parent) {
		return New(name, Vector3.zero, parent).AddComponent<ParticleSystem>();
	}

	/// <summary>A blank placeholder of that length.</summary>
	static AudioClip Clip(string name, float seconds) {
		// Mono at 44100 Hz, not streamed; the 2-second track1 gets 88200 samples.
		return AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
	}
}
