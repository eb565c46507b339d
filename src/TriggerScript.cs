/*
 * Runs an action when an object tagged Player enters this trigger, choosing it by this object's
 * own tag. The actions are draining the player's swarm while the player stays inside, spike death,
 * starting a moving platform, handing narration to LeverManager, ending the level and adding
 * fireflies. The same tag also sets the gizmo colour.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
public class TriggerScript : MonoBehaviour {

    private BoxCollider2D boxCollider;
    private EdgeCollider2D edgeCollider;

    public enum ActionTypes { 
        NONE,
        NARRATION_SPAWN_FIREFLIES
    }

    // Common
    public Transform target1;

    // Narration
    public List<string> stringOptions;
    public AudioClip clip;

    // Firefly
    public Transform transformOption;
    public int intOption;
    /// <summary>
    /// Kept so that re-entering stops the previous drain and only one drain runs.
    /// </summary>
    private Coroutine subtractRoutine;

    // Level end sound
    bool hasPlayedLevelEndSound = false;


    public ActionTypes action;
    /// <summary>
    /// Set on every player entry but cleared only for FireflyTrigger objects, the only case whose
    /// drain reads it.
    /// </summary>
    public bool isInCollider = false;
    
    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.tag == "Player") {
            isInCollider = true;

            // Tags that match no case do nothing.
            switch (this.gameObject.tag) {
                case "FireflyTrigger":
                    FireflyTrigger(other);
                    break;
                case "SpikeTrigger":
                    SpikeTrigger(other);
                    break;
                case "PlatformTrigger":
                    PlatformTrigger(other);
                    break;
                case "NarrationTrigger":
                    NarrationTrigger(other);
                    break;
                case "LevelendTrigger":
                    LevelendTrigger(other);
                    break;
                case "CollectFireflies":
                    CollectFireflies(other);
                    break;
            }
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.tag == "Player" && this.gameObject.tag == "FireflyTrigger") {
            isInCollider = false;
        }
    }

    private void FireflyTrigger(Collider2D other) {
        if (subtractRoutine != null) {
            StopCoroutine(subtractRoutine);
        }
        subtractRoutine = StartCoroutine(SubtractFireflies());
    }
    private IEnumerator SubtractFireflies() {
        FireflySwarm swarm = target1.Find("Fireflies").GetComponent<FireflySwarm>();
        // transformOption is shown during the drain and hidden once it ends.
        transformOption.gameObject.SetActive(true);

        if (Checkpoints.iAmTheLastCheckpoint) {
            Debug.Log(Checkpoints.iAmTheLastCheckpoint.savedFirefliesAmount);
        }

        // Two fireflies per 0.1 seconds is 20 per second, so a count of 30 lasts 1.5 seconds. An
        // odd count such as 5 goes 3, 1, -1 and then calls Death, and the swarm clamps -1 back to
        // 0.
        while (isInCollider && swarm.count > 0) {
            swarm.count -= 2;
            if (swarm.count <= 0) {
                LeverManager.instance.Death();
            }
            yield return new WaitForSeconds(0.1f);
        }

        transformOption.gameObject.SetActive(false);
    }
    void CollectFireflies(Collider2D other) {
        FireflySwarm swarm = target1.Find("Fireflies").GetComponent<FireflySwarm>();
        // The swarm clamps the sum to its maximum on its next Update.
        swarm.count += intOption;

        // Destroying the trigger makes the pickup one-shot.
        Destroy(this.gameObject);
    }

    private void SpikeTrigger(Collider2D other) {
        LeverManager.instance.Death();
    }

    private void PlatformTrigger(Collider2D other) {
        var movingPlatform = target1.GetComponent<MovingPlatform>();
        if (movingPlatform) {
            movingPlatform.activated = true;
        }
    }

    private void NarrationTrigger(Collider2D other) {

        // Send texts to LeverManager
        LeverManager.instance.narrationTexts = this.stringOptions;
        // The rest of this method still runs after the object is deactivated, so the spawn action
        // below still happens.
        LeverManager.instance.narrationSent = true;

        // Disable the trigger
        this.gameObject.SetActive(false);

        // Custom action specified for this trigger
        if (action == ActionTypes.NARRATION_SPAWN_FIREFLIES) {
            // Shows the player's swarm child and widens the player's light to range 100.
            other.transform.Find("Fireflies").gameObject.SetActive(true);
            other.transform.Find("Light").GetComponent<Light>().range = 100f;
        }
    }

    private void LevelendTrigger(Collider2D other) {
        LeverManager.instance.NextScene();
    }

    void OnDrawGizmos() {
        Color c = Color.white;
        switch (this.gameObject.tag) {
            case "FireflyTrigger":
                c = Color.white;
                break;
            case "SpikeTrigger":
                c = Color.red;
                break;
            case "PlatformTrigger":
                c = Color.blue;
                break;
            case "NarrationTrigger":
                c = Color.yellow;
                break;
            case "LevelendTrigger":
                c = Color.cyan;
                break;
        }

        // Multiplying by (1,1,1,0.25) quarters the alpha. Tags that have no case here,
        // CollectFireflies among them, stay white.
        Gizmos.color = c * new Color(1,1,1,1 * 0.25f);
        // The cube uses the collider's 2D size, so it has no depth.
        Gizmos.DrawCube(transform.position, GetComponent<BoxCollider2D>().size);
    }
}
