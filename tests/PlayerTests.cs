using UnityEngine;
using Xunit;

// The scripts share the engine's static state, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayerTests {

	static PlayerMovement Movement { get { return Object.FindObjectsOfType<PlayerMovement>()[0]; } }

	[Fact]
	public void WalksFallsAndLandsOnGroundThenStopsAtWalls() {
		Level.Load(("walk", "# P  #\n#    #\n######"));
		Level.Play(60);
		Assert.Equal(0.9f, Movement.transform.position.y, 2);

		Level.Play(30, 1);
		Assert.Equal(1f, Movement.velocity.x, 2);
		// Friction brings it to rest and not past it.
		Level.Play(90);
		Assert.Equal(0f, Movement.velocity.x);

		Level.Play(200, 1);
		Assert.Equal(4.1f, Movement.transform.position.x, 2);
		Assert.Equal(0.9f, Movement.transform.position.y, 2);
		Level.Play(200, -1);
		Assert.Equal(0.9f, Movement.transform.position.x, 2);
	}

	[Fact]
	public void JumpsTwiceInTheAirAndAgainAfterLanding() {
		Level.Load(("jump", " P \n###"));
		Level.Play(30);
		float jumpSpeed = Mathf.Sqrt(2 * 15 * 2);

		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
		Level.Play(10);
		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
		Level.Play(10);
		Level.Play(1, jump: true);
		Assert.True(Movement.velocity.y < jumpSpeed - 2);

		Level.Play(120);
		Assert.Equal(0.9f, Movement.transform.position.y, 2);
		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
	}

	[Fact]
	public void SlidesDownAWallSlowlyAndJumpsAwayFromIt() {
		Level.Load(("wall", "   P#\n    #\n    #\n    #\n    #\n    #\n    #\n#####"));
		Level.Play(60, 1);
		Assert.True(Movement.isWallSliding);
		Assert.Equal(Movement.gravityMaxWall, Movement.velocity.y);

		float x = Movement.transform.position.x;
		Level.Play(1, 1, jump: true);
		Assert.Equal(-Movement.wallPush, Movement.velocity.x);
		Assert.True(Movement.velocity.y > 7);
		Level.Play(5, 1);
		Assert.True(Movement.transform.position.x < x - 0.5f);
	}

	[Fact]
	public void RidesAMovingPlatformThatATriggerStarts() {
		// The player falls through the PlatformTrigger onto the platform, which rises to T.
		Level.Load(("ride", "  T\n  P\n  p\n   \n##=##"));
		MovingPlatform platform = Object.FindObjectsOfType<MovingPlatform>()[0];
		Assert.False(platform.activated);
		Level.Play(180);
		Assert.True(platform.activated);
		Assert.Equal(4f, platform.transform.position.y, 3);
		Assert.Equal(4.9f, Movement.transform.position.y, 2);
		Assert.True(Movement.collisionInfo.IsOnPlatform());
	}
}
