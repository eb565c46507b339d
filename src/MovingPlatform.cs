using UnityEngine;

/// <summary>
/// Tagged "Platform": PlayerMovement keeps a grounded player on its height. Once a PlatformTrigger
/// activates it, it moves toward target at speed units per second and stops there.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class MovingPlatform : MonoBehaviour {

	public bool activated;
	public Transform target;
	public float speed = 2;

	void Update() {
		if (activated) {
			transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
		}
	}
}
