/*
 * Declares the event types used for collision callbacks, which carry a direction and a flag, and
 * for jump callbacks.
 */
using UnityEngine;
using UnityEngine.Events;

public class CollisionEvent : UnityEvent<Direction, bool> { }
public class JumpEvent : UnityEvent { }
