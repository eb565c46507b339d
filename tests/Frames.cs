using UnityEngine;

// The scripts share the engine's static state, so the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

static class Frames {

	public static PlayerMovement Movement { get { return Object.FindObjectsOfType<PlayerMovement>()[0]; } }

	/// <summary>Plays frames, the axis held, until done says so, a minute of game time at most.</summary>
	public static void Until(System.Func<bool> done, float axis = 0) {
		for (int i = 0; i < 3600 && !done(); i++) Level.Play(1, axis);
	}

	/// <summary>What run writes to the console.</summary>
	public static string Logged(System.Action run) {
		var log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try {
			run();
		} finally {
			System.Console.SetOut(console);
		}
		return log.ToString();
	}
}
