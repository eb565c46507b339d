/*
 * Every test loads one shared map whose row places f, w, M and P at x = 3, 5, 7 and 9 above the
 * ground. The tests then check the camera follow, a sprite flipping toward the player, the wiggle
 * motion and the intro music as frames pass.
 */
using UnityEngine;
using Xunit;
using static Frames;

public class ObjectTests {

	const string MAP = "   f w M P\n##########";

	[Fact]
	public void CameraClosesATenthOfTheGapEachFrame() {
		Level.Load(("camera", MAP));
		Level.Play(30);
		Camera.main.transform.position = new Vector3(-1, 0.9f);
		Level.Play(1);
		// From x = -1 toward the player's x of 9, a tenth of the gap is 1, so the camera ends at
		// 0.
		Assert.Equal(-1 + (9 - -1) / 10f, Camera.main.transform.position.x, 3);
		Assert.Equal(Screen.height / 90f, Camera.main.orthographicSize);
	}

	[Fact]
	public void SpriteFacesThePlayer() {
		Level.Load(("face", MAP));
		SpriteRenderer sprite = Object.FindObjectsOfType<FacePlayer>()[0].sr;
		Level.Play(1);
		Assert.False(sprite.flipX);
		// Walking left past the sprite's x of 3 puts the player on its other side, which flips it.
		Until(() => Movement.transform.position.x < 3, -1);
		Level.Play(1);
		Assert.True(sprite.flipX);
	}

	[Fact]
	public void WiggleMovesAndScalesAboutWhereItStarted() {
		Level.Load(("wiggle", MAP));
		Transform wiggle = Object.FindObjectsOfType<Wiggle>()[0].transform;
		Level.Play(30);
		Assert.InRange(wiggle.position.x, 5.2f, 5.3f);
		Assert.InRange(wiggle.position.y, 1.05f, 1.07f);
		Assert.InRange(wiggle.localScale.x, 1.09f, 1.1f);
	}

	[Fact]
	public void IntroMusicPlaysTrackOneThenLoopsTrackTwo() {
		Level.Load(("music", MAP));
		AudioSource source = Object.FindObjectsOfType<PlayIntroMusic>()[0].GetComponent<AudioSource>();
		Level.Play(60);
		Assert.Equal("track1", source.clip.name);
		// After 130 frames, track2 has replaced track1. Because it loops, isPlaying stays true
		// long after any clip length has passed.
		Level.Play(70);
		Assert.Equal("track2", source.clip.name);
		Assert.True(source.loop);
		Level.Play(600);
		Assert.True(source.isPlaying);
	}
}
