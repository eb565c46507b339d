/// <summary>
/// The four collision directions. PlayerMovement compares a velocity's sign with
/// Mathf.Sign((int)direction), so right and up are positive and left and down negative.
/// </summary>
public enum Direction {
	right = 1,
	left = -1,
	up = 2,
	down = -2
}
