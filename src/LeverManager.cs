/*
 * Runs a level through one static instance. It kills the player below a height line, and on Death
 * it either reloads the scene or restores the checkpoint firefly count and moves the player to the
 * flag. Narration lists from triggers are passed to the typing text by a flag that the next Update
 * handles. It fades the music and a black overlay in at start, and out before loading the next
 * scene in build order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

[RequireComponent(typeof(AudioSource))]
public class LeverManager : MonoBehaviour {

    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static LeverManager instance;

    [Header("GameStats")]
    public Transform player;
    public bool playerIsDead;

    [Header("Music")]
    public List<AudioClip> music;
    AudioSource audio;

    public Text textComponent;
    /// <summary>
    /// Set by narration triggers and cleared here once the texts have been handed over.
    /// </summary>
    public bool narrationSent;

    public GameObject flag;
    public Image transitionImg;

    public float fallToDeathLine = -20;

    [Header("Narration")]
    public List<string> narrationTexts = new List<string>();

    void Start() {
        if (LeverManager.instance == null) {
            LeverManager.instance = this;
        }
        else {
            Debug.LogError("Multiple instances created, while it should be a single one only", this);
            Destroy(this.gameObject);
        }

        this.playerIsDead = false;

        this.audio = GetComponent<AudioSource>();
        // The overlay and volume start at black and silent so that FadeIn can raise them together.
        this.audio.volume = 0;
        this.transitionImg.color = Color.black;
        StartCoroutine(FadeIn());
    }

    void Update() {
        // KillZone
        if (player.position.y < fallToDeathLine) {
            // This runs on every frame the player is below the line. In the checkpoint case the
            // teleport ends it.
            Death();
        }

        if (narrationSent) {
            // Reset stops any running text and sets typing to false. The same list object then
            // becomes the message queue, and UITypeText removes entries from it as it shows them.
            textComponent.GetComponent<UITypeText>().Reset();
            textComponent.GetComponent<UITypeText>().messages = narrationTexts;
            narrationSent = false;
        }
    }

    public void Death() {
        if (!playerIsDead) {
            if (Checkpoints.iAmTheLastCheckpoint == null) {
                SceneManager.LoadScene(SceneManager.GetActiveScene().name);
            } else {
                // The swarm is looked up as a child named Fireflies under the player.
                FireflySwarm swarm = player.transform.Find("Fireflies").GetComponent<FireflySwarm>();
                if (swarm) {
                    swarm.count = Checkpoints.iAmTheLastCheckpoint.savedFirefliesAmount;
                } else {
                    Debug.LogWarning("Something went horribly wrong. Cannot find Fireflies :(", this);
                }
                player.transform.position = flag.transform.position;
            }
        }
    }

    public void NextScene() {
        StartCoroutine(NextSceneTransition());
    }

    IEnumerator NextSceneTransition() {
        // Each step adds 0.005 alpha and waits 0.01 seconds, so reaching full black takes 200
        // steps, at least two seconds. Volume drops by the same amount per step.
        while(transitionImg.color.a < 1) { 
            this.audio.volume -= 0.005f;
            transitionImg.color += new Color(0, 0, 0, 0.005f);
            yield return new WaitForSeconds(0.01f);
        }

        yield return new WaitForSeconds(2f);
        // Loads the next scene by build index after a two-second hold on black.
        int scene = SceneManager.GetActiveScene().buildIndex + 1;
        SceneManager.LoadScene(scene);
    }

    IEnumerator FadeIn() {
        // Each step adds 0.01 to the volume and removes 0.01 alpha, so about 100 steps bring the
        // volume to roughly full.
        while (transitionImg.color.a > 0) {
            this.audio.volume += 0.01f;
            transitionImg.color -= new Color(0, 0, 0, 0.01f);
            yield return new WaitForSeconds(0.01f);
        }
    }

    private void OnDrawGizmos() {
        Gizmos.color = Color.red;
        Vector3 a = new Vector3(Camera.main.transform.position.x - 100, fallToDeathLine,0);
        Vector3 b = new Vector3(Camera.main.transform.position.x + 100, fallToDeathLine,0);
        Gizmos.DrawLine(a,b);
    }
}
