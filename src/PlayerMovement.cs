using UnityEngine;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The player is moved with transform.Translate rather than a Rigidbody2D, so this collider is used
/// only to place the rays and measure the body; PlatformCheck and CalculateRays read its bounds.
/// </summary>
[RequireComponent(typeof(BoxCollider2D))]
public class PlayerMovement : MonoBehaviour {

	[Header("Graphics")]
	public GameObject graphics;
	public bool isDrawingGizmos;

	[Header("Collision")]
	public float 	collisionScale = 1;
	/// <summary>
	/// Clamped to 0..RAY_COUNT_MAX in CalculateRays, because each direction's array is allocated
	/// with exactly RAY_COUNT_MAX slots.
	/// </summary>
	public uint 	rayCount = 4;
	public float 	collidingTolerance = 0.1f;
	[HideInInspector] public float hInput;

	BoxCollider2D boxCollider;

	public LayerMask collideWith;
	private const int RAY_COUNT_MAX = 20;
	private Dictionary<Direction, Ray[]> rays;
	[HideInInspector] public CollisionInfo collisionInfo;
	private CollisionEvent collisionEvent;
	private bool isWallPushing;

	/// <summary>
	/// Rays start this far inside the box, so a surface touching the box edge is still hit. With
	/// collisionScale 1 that is 0.01 units.
	/// </summary>
	float RAY_PADDING { get { return 0.01f * collisionScale; } }
	float RAY_LEN_MAX { get { return 100 * collisionScale; } }
	private float height { get { return boxCollider.bounds.size.y; } }

	public Vector2 velocity;

	[SerializeField] private int jumpCount;

	[Header("Movement")]
	public float gravitySpeed = -15;
	public float gravityMax = -9;
	public float gravityMaxWall = -4;
	public float jumpHeight = 2;
	public int jumpCountMax = 2;
	public Vector2 jumpApexTolerance = new Vector2(-7, 7);
	public float wallPush = 10;
	public float wallPushTime = 0.1f;

	[Space(10)]
	public float speed = 2;
	public float speedMax = 5;
	public float friction = 1;
	[HideInInspector] public bool isWalking;
	
	/// <summary>
	/// Only created by AddToJumpEvent, so at least one subscriber must exist before the first jump
	/// invokes it.
	/// </summary>
	private JumpEvent jumpEvent;
	public bool isJumping = false;
	public bool isJumpingOffPlatform = false;
	[HideInInspector] public bool isDescending = false;
	[HideInInspector] public bool isAtJumpApex = false;
	[HideInInspector] public bool isWallSliding = false;
	[HideInInspector] public bool hasLanded = false;

	void Start() {
		// Get BoxCollider2D comp
		boxCollider = GetComponent<BoxCollider2D>();
		// Create CollisionInfo
		collisionInfo.Init();
		// Subscribe self to collision event
		AddToCollisionEvent(OnCollision);
	}

	void Update() {
		// If player is dead - return
		if (LeverManager.instance.playerIsDead) {
			return;
		}

		// The order matters: gravity and input set this frame's velocity, the platform snap moves
		// the body, then CollisionCheck shortens that velocity before Translate applies it.
		Gravity();
		PlayerInput();
		// IMPORTANT caluclate platform height before collision check!
		PlatformCheck();
		CollisionCheck();
		UpdateStates();

		// Move player
		transform.Translate(velocity * Time.deltaTime);
	}
	

	private void UpdateStates() {
		// Update animation states
		isWalking 		= (collisionInfo.IsGrounded() && hInput != 0) ? true : false;
		isJumping 		= (!collisionInfo.IsGrounded() && velocity.y > 0) ? true : false;
		isAtJumpApex 	= (velocity.y > jumpApexTolerance.x && velocity.y < jumpApexTolerance.y && !collisionInfo.IsGrounded()) ? true : false;
		isDescending	= (velocity.y < 0 && !collisionInfo.IsGrounded()) ? true : false;
		isWallSliding 	= (collisionInfo.IsWall() && !collisionInfo.IsGrounded()) ? true : false;
	}

	void PlatformCheck() {
		// Deactivate jumping off platform state
		if (collisionInfo.IsOnWhichPlatform() == null) {
			isJumpingOffPlatform = false;
		}

		// The colliders were gathered by the previous frame's CollisionCheck, which clears them on
		// its next run.
		Transform platform = collisionInfo.IsOnWhichPlatform();
		// Follow platform
		if (platform != null && !isJumpingOffPlatform && collisionInfo.IsGrounded()) {
			float platformHeight = platform.GetComponent<BoxCollider2D>().bounds.size.y;
			// Sets the player's centre half its own height plus half the platform's height above
			// the platform's centre. For example, platform at y 2 with height 1 and player height
			// 2 gives 2 + 1 + 0.5 = 3.5.
			transform.position = new Vector3(transform.position.x, platform.position.y + height / 2 + platformHeight / 2, 0);
		}
	}

	void OnDrawGizmos() {
		if (!isDrawingGizmos) return;
		// Draw rays
		CalculateRays();
		DrawRays();
		// Draw gizmos for collider
		Gizmos.DrawWireCube(boxCollider.transform.position, boxCollider.bounds.size);
		// If game playing
		if (Application.isPlaying) {
			Gizmos.color = Color.red;
			foreach (Transform collider in collisionInfo.colliders) {
				Gizmos.DrawWireCube(collider.position, Vector3.one * 0.2f);
			}
		}
	}

	void Gravity() {
		// Gravity stops once the speed drops below gravityMax, so falling can pass it by at most
		// one step. At 60 fps that step is -15 / 60 = -0.25.
		if (velocity.y > gravityMax) {
			velocity.y += gravitySpeed * Time.deltaTime;
		}

		// Wall slide gravity max
		if (collisionInfo.IsWall() && !collisionInfo.IsGrounded()) {
			// Mathf.Max because falling speeds are negative: -6 becomes -4, while rising speed is
			// kept.
			velocity.y = Mathf.Max(gravityMaxWall, velocity.y);
		}
	}

	void PlayerInput() {
		hInput = Input.GetAxisRaw("Horizontal");
		float moveSign		= Mathf.Sign(hInput);
		float velocitySign	= Mathf.Sign(velocity.x);

		// If input and not wall pushing
		if (hInput != 0 && !isWallPushing) {
			// Negate velocity first before moving
			if (moveSign != velocitySign) {
				// This makes turning instant. Mathf.Sign(0) is 1, so at rest a left input also
				// zeroes velocity, which has no effect.
				velocity.x = 0;
			}
			// Add velocity
			velocity.x += hInput * speed * Time.deltaTime;
			// Clamp velocity to speed max
			velocity.x = Mathf.Clamp(velocity.x, -speedMax, speedMax);
			
			// When switching from wall to air mid air, reset jump
			if (collisionInfo.isWallPrevious != collisionInfo.IsWall() && !collisionInfo.IsGrounded() && !isWallPushing && !isJumping) {
				// Regains the air jumps when the character leaves or touches a wall mid-air
				// without jumping.
				jumpCount = 0;
			}
			collisionInfo.isWallPrevious = collisionInfo.IsWall();
		} else if (velocity.x != 0) {
			// Friction to slow down character
			velocity.x -= friction * velocitySign * Time.deltaTime;
			// Negate friction if sign changed
			if (Mathf.Sign(velocity.x) != velocitySign) {
				// Stops at zero instead of letting friction push the character backwards.
				velocity.x = 0;
			}
		}
		
		// Jump
		if (Input.GetButtonDown("Jump")) {
			// Wall jump
			if (collisionInfo.IsWall() && !collisionInfo.IsGrounded()) {
				// Fire jump event
				jumpEvent.Invoke();
				// Keep track of jump count
				jumpCount = 1;
				// Calculations to jump to set height in Unity units
				velocity.y = Mathf.Sqrt(2 * Mathf.Abs(gravitySpeed) * jumpHeight);
				// Wallpush
				StartCoroutine(WallPush(collisionInfo.directions[Direction.left] ? 1 : -1));
				
			// Regular jump
			}else if (jumpCount < jumpCountMax) {
				// Fire jump event
				jumpEvent.Invoke();
				// Deactivate platforming when jumping off platform
				if (collisionInfo.IsOnWhichPlatform() != null) {
					isJumpingOffPlatform = true;
				}
				// Keep track of jump count
				jumpCount++;
				// Calculations to jump to set height in Unity units
				velocity.y = Mathf.Sqrt(2 * Mathf.Abs(gravitySpeed) * jumpHeight);
			}
		}
	}

	/// <summary>
	/// Overrides horizontal velocity every frame for wallPushTime, while PlayerInput ignores input.
	/// With 10 and 0.1 s that is roughly 1 unit.
	/// </summary>
	IEnumerator WallPush(float dir) {
		float t = 0;
		isWallPushing = true;
		while (t < wallPushTime) {
			velocity.x = dir * wallPush;
			t += Time.deltaTime;
			yield return null;
		}
		isWallPushing = false;
	}

	void CollisionCheck() {
		// Calculate rays first
		CalculateRays();
		// Reset values
		collisionInfo.Reset();
		// Check collision
		foreach (Direction direction in rays.Keys) {
			// Horizontal
			if (direction == Direction.left || direction == Direction.right) {
				collisionInfo.directions[direction] = CollisionCheckDir(direction, ref velocity.x);
			}
			// Vertical
			if (direction == Direction.up || direction == Direction.down) {
				collisionInfo.directions[direction] = CollisionCheckDir(direction, ref velocity.y);
			}
		}
		// Call event IF collision value changed
		hasLanded = false;
		// Events fire only on a change, so landing triggers once and not every grounded frame.
		foreach (Direction direction in collisionInfo.directions.Keys) {
			if (collisionInfo.directions[direction] != collisionInfo.directionsPrevious[direction]) {
				collisionEvent.Invoke(direction, collisionInfo.directions[direction]);
			}
		}
		// Update previous values
		collisionInfo.UpdatePrevious();
	}

	bool CollisionCheckDir(Direction direction, ref float velocity) {
		bool isHit = false;
		// Custom Raycast
		RaycastHit2D hit = new RaycastHit2D();
		float rayLen = RAY_LEN_MAX;
		for (int i=0; i<rayCount; i++) {
			hit = Physics2D.Raycast(rays[direction][i].origin, rays[direction][i].direction, rayLen, collideWith);
			// Each later ray is cast no farther than the nearest hit so far, so rayLen ends as the
			// smallest distance.
			if (hit && hit.distance < rayLen) {
				rayLen = hit.distance;
			}
			// Add collided colliders to be used later in collisionInfo
			if (hit.distance < collidingTolerance && hit.transform != null) {
				collisionInfo.colliders.Add(hit.transform);
			}
		}

		// Adjust velocity by distance to slow down
		if (rayLen - RAY_PADDING < Mathf.Abs(velocity * Time.deltaTime) && Mathf.Sign(velocity) == Mathf.Sign((int)direction)) {
			velocity = Mathf.Sign(velocity) * (rayLen - RAY_PADDING);
		}
		// If character within tolerance then true
		if (rayLen - RAY_PADDING < collidingTolerance * collisionScale) {
			isHit = true;
		}
		return isHit;
	}

	void CalculateRays() {
		// Set up boxCollider
		if (boxCollider == null) {
			boxCollider = GetComponent<BoxCollider2D>();
		}
		// Set up dictionary
		if (rays == null) {
			CreateRaysDictionary();
		}
		// Check collideWith
		if (collideWith == 0) {
			Debug.LogError("<color=red>Missing reference</color> in " + name + ". Please define 'Collide With'.");
		}
		// Clamp rayCount
		rayCount = (uint)Mathf.Clamp(rayCount, 0, RAY_COUNT_MAX);

		// Calculate all ray origins
		Vector2 point = Vector2.zero;
		for (int i=0; i<rayCount; i++) {
			// Right & Left
			point.y = boxCollider.bounds.min.y + RAY_PADDING + (boxCollider.bounds.size.y - RAY_PADDING * 2) / Mathf.Max(rayCount - 1, 1) * i;
			point.x = boxCollider.bounds.max.x - RAY_PADDING;
			rays[Direction.right][i].origin = point;
			point.x = boxCollider.bounds.min.x + RAY_PADDING;
			rays[Direction.left][i].origin = point;
			// Up & Down
			point.x = boxCollider.bounds.min.x + RAY_PADDING + (boxCollider.bounds.size.x - RAY_PADDING * 2) / Mathf.Max(rayCount - 1, 1) * i;
			point.y = boxCollider.bounds.max.y - RAY_PADDING;
			rays[Direction.up][i].origin = point;
			point.y = boxCollider.bounds.min.y + RAY_PADDING;
			rays[Direction.down][i].origin = point;
		}
	}

	void CreateRaysDictionary() {
		// Max 20 rays/direction
		rays = new Dictionary<Direction, Ray[]>{
			{ Direction.right, new Ray[RAY_COUNT_MAX] },
			{ Direction.up, new Ray[RAY_COUNT_MAX] },
			{ Direction.left, new Ray[RAY_COUNT_MAX] },
			{ Direction.down, new Ray[RAY_COUNT_MAX] }
		};
		// Instantiate all ray directions
		for (int i=0; i<RAY_COUNT_MAX; i++) {
			// X Axis
			rays[Direction.right][i].direction = Vector2.right;
			rays[Direction.left][i].direction = Vector2.left;
			// Y Axis
			rays[Direction.up][i].direction = Vector2.up;
			rays[Direction.down][i].direction = Vector2.down;
		}
	}

	void DrawRays() {
		// Same color for all rays
		Gizmos.color = new Color(1, 1, 1, 0.3f);
		foreach (Direction direction in rays.Keys) {
			for (int i=0; i<rayCount; i++) {
				Gizmos.DrawRay(rays[direction][i]);
			}
		}
	}

	public void AddToCollisionEvent(UnityAction<Direction, bool> function) {
		// Create event on first subscription
		if (collisionEvent == null) {
			collisionEvent = new CollisionEvent();
		}
		collisionEvent.AddListener(function);
	}

	public void AddToJumpEvent(UnityAction function) {
		// Create event on first subscription
		if (jumpEvent == null) {
			jumpEvent = new JumpEvent();
		}
		jumpEvent.AddListener(function);
	}

	void OnCollision(Direction direction, bool collision) {
		// Landed on ground - reset jumps
		if (direction == Direction.down && collision) {
			hasLanded = true;
			jumpCount = 0;
		}
	}



	/// <summary>
	/// A struct held in a field and changed in place. Copies share the same dictionaries and list.
	/// Init must run before any other member is used.
	/// </summary>
	public struct CollisionInfo {
		// Dictionaries
		public Dictionary<Direction, bool> directions;
		public Dictionary<Direction, bool> directionsPrevious;
		public bool isWallPrevious;
		private List<Direction> dirKeys;
		// Collision info
		public List<Transform> colliders;
		public Transform platform;

		public void Init() {
			// Create directions key list
			dirKeys = new List<Direction>{ Direction.right, Direction.left, Direction.up, Direction.down };

			// Init dictionaries
			directions = new Dictionary<Direction, bool>(4);
			directionsPrevious = new Dictionary<Direction, bool>(4);
			foreach (Direction dir in dirKeys) {
				directions[dir] = false;
				directionsPrevious[dir] = false;
			}

			// Other info
			colliders = new List<Transform>();
		}

		public void Reset() {
			// Go through all directions and set to false
			foreach (Direction dir in dirKeys) {
				directions[dir] = false;
			}
			// Reset other info
			colliders.Clear();
		}

		// Update previous values
		public void UpdatePrevious() {
			foreach (Direction dir in dirKeys) {
				directionsPrevious[dir] = directions[dir];
			}
		}

		// Booleans returning what state the character is in

		public bool IsWall() {
			return (directions[Direction.left] || directions[Direction.right]) ? true : false;
		}

		public bool IsGrounded() {
			return directions[Direction.down];
		}

		// Check if player is on platform
		public Transform IsOnWhichPlatform() {
			// Returns the first collider tagged "Platform" among hits from any direction, not only
			// below.
			foreach (Transform collider in colliders) {
				if (collider.tag == "Platform") {
					return collider;
				}
			}
			return null;
		}

		public bool IsOnPlatform() {
			return IsOnWhichPlatform() != null;
		}
	}
}
