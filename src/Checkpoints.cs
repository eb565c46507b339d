using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class Checkpoints : MonoBehaviour {

	public static Checkpoints iAmTheLastCheckpoint;
	public int savedFirefliesAmount;

	void OnTriggerEnter2D(Collider2D other) {
		if (other.gameObject.tag == "Player") {
			// LeverManager.Death restores this count and sends the player to the flag, so the flag
			// moves here.
			iAmTheLastCheckpoint = this;
			savedFirefliesAmount = other.transform.Find("Fireflies").GetComponent<FireflySwarm>().count;
			LeverManager.instance.flag.transform.position = transform.position;
		}
	}
}
