/*
 * Each test finds the level's FireflySwarm or FireflySwarmOld and measures its fireflies through
 * Graphics.drawn, where every instanced draw of a frame leaves its matrix.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SwarmTests {

	static FireflySwarm Swarm { get { return Object.FindObjectsOfType<FireflySwarm>()[0]; } }

	static float FarthestDrawnFrom(Vector3 point) {
		// m03 and m13 are the translation's x and y in a Matrix4x4, so this gives the largest
		// distance in the plane from point to any drawn firefly.
		return Graphics.drawn.Max(m => Vector3.Distance(new Vector3(m.m03, m.m13), point));
	}

	[Fact]
	public void SwarmKeepsItsCountWithinLimitsAndIsDrawnAroundThePlayer() {
		Level.Load(("swarm", " P \n###"));
		Level.Play(30);
		Assert.Equal(30, Graphics.drawn.Count);
		Assert.True(FarthestDrawnFrom(Swarm.target.position) < 4.5f);

		// Counts outside the range are clamped on the next frame: 1500 becomes 1000, and -4
		// becomes 0 with nothing drawn.
		Swarm.count = 1500;
		Level.Play(1);
		Assert.Equal(1000, Swarm.count);
		Assert.Equal(1000, Graphics.drawn.Count);
		Swarm.count = -4;
		Level.Play(1);
		Assert.Equal(0, Swarm.count);
		Assert.Empty(Graphics.drawn);
	}

	[Fact]
	public void FirefliesGatherAroundAnAgent() {
		Level.Load(("agent", " P \n###"));
		Vector3 agent = Swarm.target.position + new Vector3(20, 0);
		// An agent 20 units right of the player pulls the fireflies away from the player toward
		// that point.
		Swarm.CreateAgent(agent);
		Level.Play(150);
		Assert.True(FarthestDrawnFrom(agent) < 5f);
	}

	[Fact]
	public void OldSwarmClosesOnItsCirclingAgent() {
		// The player's own swarm stays hidden until the N trigger, so only the old swarm is drawn.
		Level.Load(("old", "         o\n          \n P      N \n##########"));
		FireflySwarmOld old = Object.FindObjectsOfType<FireflySwarmOld>()[0];
		Level.Play(1);
		// The average distance to the agent, which sits at agentPosition from the target, is
		// measured after one frame and again after 600 more frames, ten seconds at 60 frames a
		// second.
		float before = Graphics.drawn.Average(m => Vector3.Distance(new Vector3(m.m03, m.m13), old.target.position + old.agentPosition));
		Level.Play(600);
		float after = Graphics.drawn.Average(m => Vector3.Distance(new Vector3(m.m03, m.m13), old.target.position + old.agentPosition));
		Assert.True(after < before - 2, $"{before} -> {after}");
	}
}
