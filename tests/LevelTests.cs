/*
 * Each test builds a level from a text map with Level.Load and advances it with Level.Play (a
 * frame count and the horizontal axis held) or with Frames.Until, then checks what the game
 * scripts did. A character's column gives its x, and its row, counted up from the bottom row,
 * gives its y. Death, checkpoints, falling, firefly triggers and narration are followed frame by
 * frame, and the last test reads what the scripts write to the console. The live player is always
 * fetched again through Frames.Movement, because a death replaces the player object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static Frames;

public class LevelTests {

	[Fact]
	public void DeathReloadsTheLevelOrReturnsToTheLastCheckpoint() {
		Level.Load(("spike", " P ^\n####"));
		PlayerMovement first = Movement;
		Level.Play(90, 1);
		// A destroyed Unity object compares as false, so this shows the first player was removed;
		// the new one stands back near the start, short of the spike at x = 3.
		Assert.False(first);
		Assert.True(Movement.transform.position.x < 2.2f);

		// The checkpoint saves 30 fireflies, the player collects 10 more, then meets the spike.
		Level.Load(("checkpoint", " P C + ^\n########"));
		FireflySwarm swarm = Movement.transform.Find("Fireflies").GetComponent<FireflySwarm>();
		float x = 0;
		// The lambda stores each frame's x and ends the loop on the first frame where x goes down,
		// which is the jump back to the checkpoint after the spike. The second test is false for
		// any x of zero or more, so it only stores x.
		Until(() => Movement.transform.position.x < x || (x = Movement.transform.position.x) < 0, 1);
		Assert.Equal(30, Checkpoints.iAmTheLastCheckpoint.savedFirefliesAmount);
		// The 10 fireflies collected after saving are gone, and the swarm is back to the saved 30.
		Assert.Equal(30, swarm.count);
		// The flag sits on the checkpoint's tile, column 3 of the top row, and the player respawns
		// just right of it.
		Assert.Equal(new Vector3(3, 1), LeverManager.instance.flag.transform.position);
		Assert.InRange(Movement.transform.position.x, 3f, 3.1f);
	}

	[Fact]
	public void LevelFadesInAndItsEndFadesOutToTheNextLevel() {
		Level.Load(("first", " P E#\n#####"), ("second", " P \n###"));
		Level.Play(1);
		Image fade = LeverManager.instance.transitionImg;
		// One frame after loading, the fade image is still almost opaque, so the level fades in
		// from a covered screen.
		Assert.InRange(fade.color.a, 0.9f, 0.995f);
		Level.Play(120);
		Assert.True(fade.color.a <= 0);
		Assert.Equal(1, LeverManager.instance.GetComponent<AudioSource>().volume);

		// Walking right reaches E at x = 3. The fade passes half alpha while the first scene is
		// still active, and only afterwards does build index 1, the second map given to
		// Level.Load, become active.
		Until(() => fade.color.a > 0.5f, 1);
		Assert.Equal("first", SceneManager.GetActiveScene().name);
		Until(() => SceneManager.GetActiveScene().buildIndex == 1);
		Assert.Equal("second", SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void FallingBelowTheKillLineReloadsTheLevel() {
		Level.Load(("pit", " P \n# #"));
		PlayerMovement first = Movement;
		// Death by falling takes one more frame after crossing fallToDeathLine; the reloaded
		// player starts at y = 1, the row above the ground.
		Until(() => first.transform.position.y < LeverManager.instance.fallToDeathLine);
		Level.Play(1);
		Assert.False(first);
		Assert.Equal(1, Movement.transform.position.y, 1);
	}

	[Fact]
	public void FireflyTriggerDrainsTheSwarmAndKillsAtZero() {
		Level.Load(("drain", " PF#\n####"));
		PlayerMovement first = Movement;
		FireflySwarm swarm = Movement.transform.Find("Fireflies").GetComponent<FireflySwarm>();
		// The trigger at x = 2 starts draining on contact, and the wall at x = 3 keeps the player,
		// still pushing right, inside it.
		Until(() => swarm.count < 30, 1);
		Assert.True(Object.FindObjectsOfType<TriggerScript>()[0].transformOption.gameObject.activeSelf);
		int count = swarm.count;
		// WaitForSeconds(0.1) ends on the sixth or seventh frame, as float time rounds.
		Level.Play(60, 1);
		Assert.InRange(count - swarm.count, 16, 20);
		Until(() => !first, 1);
		// A position past x = 1.5 means the player died inside the trigger, not back at its start
		// at x = 1.
		Assert.True(first.transform.position.x > 1.5f);
	}

	[Fact]
	public void CollectedFirefliesAreAddedOnce() {
		Level.Load(("collect", " P+ \n####"));
		FireflySwarm swarm = Movement.transform.Find("Fireflies").GetComponent<FireflySwarm>();
		Until(() => Movement.transform.position.x > 3, 1);
		Until(() => Movement.transform.position.x < 1, -1);
		// 30 at the start plus 10 from the pickup: walking back over its tile adds nothing, as the
		// pickup's TriggerScript is gone.
		Assert.Equal(40, swarm.count);
		Assert.Empty(Object.FindObjectsOfType<TriggerScript>());
	}

	[Fact]
	public void NarrationIsTypedLetterByLetterFadedAndFollowedByTheNext() {
		// The line after the blank line holds the narration, split at the bar into the two texts
		// checked below.
		Level.Load(("narration", " PN\n###\n\nHi | Yo"));
		Level.Play(1);
		Text text = LeverManager.instance.textComponent;
		TriggerScript trigger = Object.FindObjectsOfType<TriggerScript>()[0];
		Until(() => text.text == "H", 1);
		Assert.Equal(new List<string> { "Hi", "Yo" }, LeverManager.instance.narrationTexts);
		// On contact, the trigger turns itself off, the player's Fireflies child becomes active
		// and its light's range is set to 100.
		Assert.False(trigger.gameObject.activeSelf);
		Assert.True(Movement.transform.Find("Fireflies").gameObject.activeSelf);
		Assert.Equal(100, Movement.transform.Find("Light").GetComponent<Light>().range);

		Level.Play(3);
		Assert.Equal("Hi", text.text);
		// The text fades with its letters kept, then the next text starts typing at full alpha.
		Until(() => text.color.a < 0.5f);
		Assert.Equal("Hi", text.text);
		Until(() => text.text == "Y");
		Assert.Equal(1, text.color.a, 2);
		text.GetComponent<UITypeText>().Reset();
		Assert.Equal("", text.text);
	}

	[Fact]
	public void GizmosShowTriggersPlayerRaysKillLineAndOldSwarm() {
		Level.Load(("gizmos", " P^ o\n#####"));
		Movement.isDrawingGizmos = true;
		Level.Play(1);
		Engine.DrawGizmos();
		// The spike at (2, 1) shows as a red cube at quarter alpha with its 1 by 1 size. The red
		// line at y = -20 is the kill line, and the wire sphere with radius 5 belongs to the old
		// swarm at o.
		Assert.Contains(("cube", new Color(1, 0, 0, 0.25f), new Vector3(2, 1), new Vector3(1, 1)), Gizmos.drawn);
		Assert.Contains(Gizmos.drawn, g => g.shape == "line" && g.color.Equals(Color.red) && g.a.y == -20 && g.b.y == -20);
		Assert.Equal(16, Gizmos.drawn.FindAll(g => g.shape == "ray").Count);
		Assert.Contains(Gizmos.drawn, g => g.shape == "wire cube" && g.a.Equals(Movement.transform.position));
		Assert.Contains(Gizmos.drawn, g => g.shape == "wire sphere" && g.b.x == 5);
	}

	[Fact]
	public void MistakesThatTheScriptsCheckForAreReported() {
		Level.Load(("mistakes", " Pn\n###"));
		// Each change below removes something a script checks: no collision layers, no camera
		// target, no landing clips, no walking clips, and a second LeverManager while one already
		// exists.
		Movement.collideWith = 0;
		var follow = Camera.main.GetComponent<CameraFollowTarget>();
		follow.target = null;
		PlayerSound sound = Movement.GetComponent<PlayerSound>();
		sound.landOnGroundGrassClips = null;
		sound.walkingClips.Clear();
		LeverManager second = new GameObject("Second").AddComponent<LeverManager>();
		second.transitionImg = LeverManager.instance.transitionImg;
		second.player = Movement.transform;

		// One frame is enough for all three messages. The extra manager is destroyed, and the
		// camera, with no target, sits at (1, 1, 0).
		string log = Logged(() => Level.Play(1));
		Assert.Contains("Please define 'Collide With'", log);
		Assert.Contains("Please define the target", log);
		Assert.Contains("Multiple instances created", log);
		Assert.False(second);
		Assert.Equal(Vector3.zero, Camera.main.transform.position - new Vector3(1, 1));

		// The player lands and walks into a narration trigger with no texts.
		Movement.collideWith = 1 << Level.GROUND_LAYER;
		// With ground collisions back, 60 frames to the right land the player and walk it into n.
		// The null and empty clip lists leave the AudioSource with no clip, and the narration text
		// stays empty.
		Level.Play(60, 1);
		Assert.Null(sound.GetComponent<AudioSource>().clip);
		Assert.True(LeverManager.instance.narrationTexts.Count == 0);
		Assert.Equal("", LeverManager.instance.textComponent.text);
	}
}
