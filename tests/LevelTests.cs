using UnityEngine;
using Xunit;

public class LevelTests {

	static PlayerMovement Movement { get { return Object.FindObjectsOfType<PlayerMovement>()[0]; } }

	[Fact]
	public void DeathReloadsTheLevelOrReturnsToTheLastCheckpoint() {
		Level.Load(("spike", " P ^\n####"));
		PlayerMovement first = Movement;
		Level.Play(90, 1);
		Assert.False(first);
		Assert.True(Movement.transform.position.x < 2.2f);

		// The checkpoint saves 30 fireflies, the player collects 10 more, then meets the spike.
		Level.Load(("checkpoint", " P C + ^\n########"));
		FireflySwarm swarm = Movement.transform.Find("Fireflies").GetComponent<FireflySwarm>();
		float x = 0;
		for (int i = 0; i < 300 && Movement.transform.position.x >= x; i++) {
			x = Movement.transform.position.x;
			Level.Play(1, 1);
		}
		Assert.Equal(30, Checkpoints.iAmTheLastCheckpoint.savedFirefliesAmount);
		Assert.Equal(30, swarm.count);
		Assert.Equal(new Vector3(3, 1), LeverManager.instance.flag.transform.position);
		Assert.InRange(Movement.transform.position.x, 3f, 3.1f);
	}
}
