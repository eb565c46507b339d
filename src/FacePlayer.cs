using UnityEngine;

public class FacePlayer : MonoBehaviour {
    public Transform target;

    public SpriteRenderer sr;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // When the target's x equals this object's x, the sprite counts as facing left.
        if (target.position.x > transform.position.x) {
            sr.flipX = false;
        }
        else {
            sr.flipX = true;
        }
	}
}
