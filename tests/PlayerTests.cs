/*
 * Each test loads a small map with Level.Load and steps frames with Level.Play, holding the axis
 * and pressing jump where asked. It then reads PlayerMovement's velocity, position and flags,
 * together with the animation, particle and sound components on the player.
 */
using UnityEngine;
using Xunit;
using static Frames;

public class PlayerTests {

	[Fact]
	public void WalksFallsAndLandsOnGroundThenStopsAtWalls() {
		Level.Load(("walk", "# P  #\n#    #\n######"));
		Level.Play(60);
		// Starting one row up, the player falls and rests at y = 0.9, which is 0.4 above 0.5, the
		// top of a one-unit ground tile at y = 0.
		Assert.Equal(0.9f, Movement.transform.position.y, 2);

		Level.Play(30, 1);
		// After half a second held right, the speed has settled at 1.
		Assert.Equal(1f, Movement.velocity.x, 2);
		// Friction brings it to rest and not past it.
		Level.Play(90);
		Assert.Equal(0f, Movement.velocity.x);

		Level.Play(200, 1);
		// The walls at x = 0 and 5 stop the player at 4.1 and 0.9, the same 0.4 short of their
		// faces at 4.5 and 0.5.
		Assert.Equal(4.1f, Movement.transform.position.x, 2);
		Assert.Equal(0.9f, Movement.transform.position.y, 2);
		Level.Play(200, -1);
		Assert.Equal(0.9f, Movement.transform.position.x, 2);
	}

	[Fact]
	public void JumpsTwiceInTheAirAndAgainAfterLanding() {
		Level.Load(("jump", " P \n###"));
		Level.Play(30);
		// sqrt(2 * 15 * 2) = sqrt(60) ≈ 7.75 is the launch speed that rises 2 units under a
		// gravity of 15.
		float jumpSpeed = Mathf.Sqrt(2 * 15 * 2);

		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
		Level.Play(10);
		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
		Level.Play(10);
		Level.Play(1, jump: true);
		// The third press in the same flight does not restore the full jump speed: the velocity
		// stays over 2 below it.
		Assert.True(Movement.velocity.y < jumpSpeed - 2);

		Level.Play(120);
		Assert.Equal(0.9f, Movement.transform.position.y, 2);
		Level.Play(1, jump: true);
		Assert.Equal(jumpSpeed, Movement.velocity.y, 3);
	}

	[Fact]
	public void SlidesDownAWallSlowlyAndJumpsAwayFromIt() {
		// The player starts at x = 3, next to a wall column at x = 4 that rises from the ground
		// row to the top row.
		Level.Load(("wall", "   P#\n    #\n    #\n    #\n    #\n    #\n    #\n#####"));
		Level.Play(60, 1);
		Assert.True(Movement.isWallSliding);
		Assert.Equal(Movement.gravityMaxWall, Movement.velocity.y);
		// The graphics face the wall, slide particles and the slide sound play.
		var animation = Movement.graphics.GetComponent<PlayerAnimationScript>();
		// Facing the wall on the right shows as a localScale.x of -1 on the graphics.
		Assert.Equal(-1, animation.transform.localScale.x);
		Assert.True(animation.pSys_Sliding.emission.enabled);
		Assert.Equal("slide", Movement.GetComponent<AudioSource>().clip.name);

		float x = Movement.transform.position.x;
		// Pressing jump while still holding toward the wall pushes the player away at wallPush and
		// upward. Five frames later it is over half a unit from where it slid.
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
		// The platform stops at T's height of 4, and the player rides its top at 4.9, which is 0.4
		// above the tile's top at 4.5.
		Assert.Equal(4f, platform.transform.position.y, 3);
		Assert.Equal(4.9f, Movement.transform.position.y, 2);
		Assert.True(Movement.collisionInfo.IsOnPlatform());
	}

	[Fact]
	public void AnimationFollowsTheMovement() {
		Level.Load(("animate", " P    \n######"));
		var animation = Movement.graphics.GetComponent<PlayerAnimationScript>();
		var animator = animation.GetComponent<Animator>();
		Level.Play(30);
		// Landing in the first frames has set off the stomp particles, and standing still keeps
		// the walking particles off.
		Assert.True(animation.pSys_Stomp.isPlaying);
		Assert.False(animation.pSys_Walking.emission.enabled);

		Level.Play(10, 1);
		Assert.True(animator.GetBool("IsWalking"));
		Assert.True(animation.pSys_Walking.emission.enabled);
		Assert.Equal(1, animation.transform.localScale.x);
		Level.Play(10, -1);
		Assert.Equal(-1, animation.transform.localScale.x);

		Assert.False(animation.pSys_Jump.isPlaying);
		// Two frames with jump pressed start the jump particles and switch the animator from
		// walking to jumping.
		Level.Play(2, jump: true);
		Assert.True(animation.pSys_Jump.isPlaying);
		Assert.True(animator.GetBool("IsJumping"));
		Assert.False(animator.GetBool("IsWalking"));

		// PlayDeath is called directly here, without any death happening in the level.
		animation.PlayDeath();
		Assert.True(animation.pSys_Death.isPlaying);
		Assert.False(animation.GetComponent<SpriteRenderer>().enabled);
	}

	[Fact]
	public void SoundsForLandingJumpingAndWalking() {
		Level.Load(("sound", " P    \n######"));
		AudioSource source = Movement.GetComponent<AudioSource>();
		Level.Play(30);
		// Each assertion reads the clip of the latest event: landing, then jumping, landing again,
		// and a step once walking.
		Assert.Equal("land", source.clip.name);
		Level.Play(1, jump: true);
		Assert.Equal("jump", source.clip.name);
		Assert.True(source.isPlaying);
		Level.Play(90);
		Assert.Equal("land", source.clip.name);
		Level.Play(30, 1);
		Assert.StartsWith("step", source.clip.name);
		Assert.True(source.isPlaying);
	}
}
