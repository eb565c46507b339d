// The start: plays the engine's part. Each level file is a scene in build order, named after the
// file; each line of standard input is a step of frames, and a line of what happened follows it.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

if (args.Length == 0) {
	System.Console.WriteLine("usage: dotnet run --project play -- LEVEL...   then steps such as: right 30 | left jump 10 | jump | wait 60 | gizmos");
	return 1;
}
// Each scene is named after its file without folder or extension, so levels/one.txt becomes one.
Level.Load(args.Select(file => (Path.GetFileNameWithoutExtension(file), File.ReadAllText(file))).ToArray());
string line;
// The loop ends at the end of input, when ReadLine gives null and the program returns 0.
while ((line = System.Console.ReadLine()) != null) {
	string[] words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
	if (words.Length == 0) continue;
	// gizmos prints the shapes and advances no time.
	if (words[0] == "gizmos") {
		Engine.DrawGizmos();
		foreach (var shape in Gizmos.drawn) System.Console.WriteLine($"  {shape.shape} {shape.color} {shape.a} {shape.b}");
		continue;
	}
	// The frame count is the last word if it is a number, else 1, and right wins over left. left
	// jump 10 runs 10 frames at axis -1 with jump on the first; jump alone runs one frame.
	Level.Play(int.TryParse(words.Last(), out int frames) ? frames : 1, words.Contains("right") ? 1 : words.Contains("left") ? -1 : 0, words.Contains("jump"));
	System.Console.WriteLine(Status());
}
return 0;

static string Status() {
	var parts = new List<string> { $"{SceneManager.GetActiveScene().name} t={Time.time:F2}" };
	foreach (PlayerMovement m in Object.FindObjectsOfType<PlayerMovement>()) {
		// The null checks report a player whose collisionInfo lists are not yet set as neither
		// grounded nor on a platform, rather than calling into them.
		var states = new Dictionary<string, bool> {
			["grounded"] = m.collisionInfo.directions != null && m.collisionInfo.IsGrounded(), ["walking"] = m.isWalking,
			["jumping"] = m.isJumping, ["apex"] = m.isAtJumpApex, ["descending"] = m.isDescending,
			["wallsliding"] = m.isWallSliding, ["landed"] = m.hasLanded, ["on-platform"] = m.collisionInfo.colliders != null && m.collisionInfo.IsOnPlatform()
		};
		FireflySwarm swarm = m.transform.Find("Fireflies").GetComponent<FireflySwarm>();
		parts.Add($"player {m.transform.position} {string.Join(" ", states.Where(s => s.Value).Select(s => s.Key))}");
		// Graphics.drawn is cleared at the start of each step, so this counts the meshes drawn in
		// the last frame. The about value is the mean of their m03 and m13, which hold the x and y
		// translation of a TRS matrix.
		parts.Add($"swarm {swarm.count}{(swarm.gameObject.activeInHierarchy ? "" : " hidden")}, drawn {Graphics.drawn.Count}"
			+ (Graphics.drawn.Count > 0 ? $" about ({Graphics.drawn.Average(d => d.m03):F2}, {Graphics.drawn.Average(d => d.m13):F2})" : ""));
	}
	foreach (UITypeText text in Object.FindObjectsOfType<UITypeText>()) parts.Add($"text \"{text.GetComponent<UnityEngine.UI.Text>().text}\"");
	foreach (LeverManager manager in Object.FindObjectsOfType<LeverManager>()) parts.Add($"fade {manager.transitionImg.color.a:F2}");
	if (Camera.main) parts.Add($"camera {Camera.main.transform.position} size {Camera.main.orthographicSize:F1}");
	parts.Add("sounds " + string.Join(",", Object.FindObjectsOfType<AudioSource>().Where(s => s.isPlaying).Select(s => s.clip.name)));
	foreach (MovingPlatform p in Object.FindObjectsOfType<MovingPlatform>()) parts.Add($"platform {p.transform.position}{(p.activated ? " activated" : "")}");
	// A checkpoint counts as reached only if it is the one the static field last recorded.
	foreach (Checkpoints c in Object.FindObjectsOfType<Checkpoints>()) parts.Add($"checkpoint{(Checkpoints.iAmTheLastCheckpoint == c ? $" reached, saved {c.savedFirefliesAmount}" : "")}");
	foreach (FacePlayer f in Object.FindObjectsOfType<FacePlayer>()) parts.Add($"face {(f.sr.flipX ? "left" : "right")}");
	foreach (Wiggle w in Object.FindObjectsOfType<Wiggle>()) parts.Add($"wiggle {w.transform.position}");
	foreach (FireflySwarmOld old in Object.FindObjectsOfType<FireflySwarmOld>()) parts.Add($"old swarm {old.count} agent {old.target.position + old.agentPosition}");
	return string.Join(" | ", parts);
}
