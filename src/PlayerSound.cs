/*
 * Plays a randomly chosen clip for player actions. Start subscribes to the movement component's
 * collision and jump events, so playerMovementScript must be assigned before then, and Update
 * polls its walking and wall-sliding flags each frame. Every request goes through SetSound.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class PlayerSound : MonoBehaviour {

	private AudioSource audioSource;
	public PlayerMovement playerMovementScript;
	public List<AudioClip> walkingClips;
	public List<AudioClip> jumpClips;
	public List<AudioClip> landOnGroundGrassClips;
	public List<AudioClip> wallSlideClips;
	private SoundType soundType;
	private enum SoundType {
		None,
		Walking,
		Jumping,
		LandOnGroundGrass,
		WallSliding
	}

	private void Start () {
		audioSource = GetComponent<AudioSource>();
		playerMovementScript.AddToCollisionEvent(OnCollision);
		playerMovementScript.AddToJumpEvent(OnJump);
	}

	void Update() {
		if (playerMovementScript.isWalking) { SetSound(SoundType.Walking, walkingClips); }
		if (playerMovementScript.isWallSliding) { SetSound(SoundType.WallSliding, wallSlideClips); }
	}

	private void OnCollision(Direction direction, bool collision) {
		if (direction == Direction.down && collision == true) {
			SetSound(SoundType.LandOnGroundGrass, landOnGroundGrassClips);
		}
	}

	private void OnJump() {
		SetSound(SoundType.Jumping, jumpClips, true);
	}

	private void SetSound(SoundType soundtype, List<AudioClip> clips, bool stopPrevious = false) {
		if (clips == null || clips.Count == 0) { return; }
		// A request made while a clip is playing is dropped, not queued; only jumps pass
		// stopPrevious and cut in.
		if (!audioSource.isPlaying || stopPrevious) {
			soundType = soundtype;
			audioSource.Stop();
			// The int overload of Random.Range excludes its upper bound, so with 3 clips the index
			// is 0, 1 or 2.
			audioSource.clip = clips[Random.Range(0, clips.Count)];
			audioSource.Play();
		}
	}
}
