/*
 * Mirrors PlayerMovement state onto this object's Animator and particles each frame. It also faces
 * the sprite by setting the sign of the local x scale. Start subscribes OnCollision and OnJump to
 * the movement's events, so landings fire the stomp burst and jumps fire the jump burst.
 * playerMovement has to be assigned before Start.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(SpriteRenderer))]
public class PlayerAnimationScript : MonoBehaviour {

    public PlayerMovement playerMovement;
    private Animator animator;
    private SpriteRenderer sprite;

    public ParticleSystem pSys_Walking;
    public ParticleSystem pSys_Stomp;
    public ParticleSystem pSys_Sliding;
    public ParticleSystem pSys_Jump;
    public ParticleSystem pSys_Death;

    ParticleSystem.MainModule m_Walking_Main;
    /// <summary>
    /// Particle modules are struct handles that write through to their system, so setting enabled
    /// on these stored copies takes effect.
    /// </summary>
    ParticleSystem.EmissionModule m_Walking_Emission;
    ParticleSystem.EmissionModule m_Sliding_Emission;

    Vector3 iniScale;
    Vector3 iniScaleFlipX;

    void Start() {
        this.animator = GetComponent<Animator>();
        this.sprite = GetComponent<SpriteRenderer>();

        // Subscribe to events
        this.playerMovement.AddToCollisionEvent(OnCollision);
        this.playerMovement.AddToJumpEvent(OnJump);

        // ParticleSystems
        this.m_Walking_Emission = this.pSys_Walking.emission;
        this.m_Sliding_Emission = this.pSys_Sliding.emission;

        // Captured once, so scale changes made to the object after Start are overwritten by facing
        // updates.
        this.iniScale = transform.localScale;
        this.iniScaleFlipX = new Vector3(-transform.localScale.x, transform.localScale.y, transform.localScale.z);
    }

    void Update() {
        SetLookingAt();
        PassStates();
        SetParticles();
    }

    void SetLookingAt() {

        // Only flip the player, when the player is actively moving
        if (playerMovement.hInput != 0) {
            // Facing is kept while idle. A negative input mirrors x and a positive one restores
            // the original scale.
            transform.localScale = (playerMovement.hInput < 0) ? this.iniScaleFlipX : this.iniScale;
        }

        // If wallsliding flip towards the wall
        if (this.playerMovement.isWallSliding) {
            // Wall sliding overrides input facing. When both sides report contact, the left check
            // runs last and wins.
            if (this.playerMovement.collisionInfo.directions[Direction.right]) {
                transform.localScale = this.iniScaleFlipX;
            }
            if (this.playerMovement.collisionInfo.directions[Direction.left]) {
                transform.localScale = this.iniScale;
            }
        }
    }

    void PassStates() {
        this.animator.SetBool("IsWalking", this.playerMovement.isWalking);
        this.animator.SetBool("IsJumping", this.playerMovement.isJumping);
        this.animator.SetBool("IsAtJumpApex", this.playerMovement.isAtJumpApex);
        this.animator.SetBool("IsDescending", this.playerMovement.isDescending);
        this.animator.SetBool("IsWallSliding", this.playerMovement.isWallSliding);
        this.animator.SetBool("HasLanded", this.playerMovement.hasLanded);
    }

    void SetParticles() {
        // Walking
        m_Walking_Emission.enabled = false;
        if (this.playerMovement.isWalking) {
            m_Walking_Emission.enabled = true;
        }

        // Sliding
        m_Sliding_Emission.enabled = false;
        if (this.playerMovement.isWallSliding) {
            m_Sliding_Emission.enabled = true;

            // Flip wall-slide-position on playeflip
            var trans = pSys_Sliding.transform.localPosition;
            // The emitter's local x is set to +1 or -1 from the sprite's flipX.
            trans.x = (sprite.flipX) ? 1 : -1;
            pSys_Sliding.transform.localPosition = trans;
        }
    }
    public void PlayDeath() {
        this.pSys_Death.Play();
        // Only the sprite is hidden, and the death particles keep playing.
        GetComponent<SpriteRenderer>().enabled = false;
    }

    void OnCollision(Direction direction, bool collision) { 
        // Only a downward collision that has begun triggers a stomp, and one that has ended does
        // not.
        if (direction == Direction.down && collision) {
            this.pSys_Stomp.Play();
        }
    }
    void OnJump() {
        this.pSys_Jump.Play();
    }
}
