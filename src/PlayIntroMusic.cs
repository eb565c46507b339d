/*
 * Plays the first clip once. When the source stops playing, it switches to the second clip and
 * loops it, and after that isPlaying stays true.
 */
using UnityEngine;

public class PlayIntroMusic : MonoBehaviour {

    public AudioClip track1;
    public AudioClip track2;

    AudioSource source;

    void Start()
    {
        this.source = GetComponent<AudioSource>();
        this.source.clip = this.track1;
        this.source.Play();
    }

    void Update()
    {
        if (!this.source.isPlaying)
        {
            this.source.clip = this.track2;
            this.source.loop = true;
            this.source.Play();
        }
    }

}
