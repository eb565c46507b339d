/*
 * Bobs this object around its start position and pulses its scale around its start size, using a
 * separate sine on each of x and y, with z left unchanged. Time is divided by the speed, so larger
 * values are slower: 0.4 gives a period of about 2.5 seconds. Position is set absolutely from the
 * stored origin, so any other movement of this object is overwritten.
 */
using UnityEngine;

public class Wiggle : MonoBehaviour {

    Vector3 origin;
    Vector3 originScale;

    public Vector2 amp = new Vector2(0.3f, 0.1f);
    public Vector2 spd = new Vector2(0.4f, 0.2f);

    public Vector2 scale_amp = new Vector2(0.1f, 0.1f);
    public Vector2 scale_spd = new Vector2(0.4f, 0.4f);

    void Start () {
        origin = transform.position;
        originScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        float x = (origin.x + (Mathf.Sin(Time.time / spd.x) * amp.x));
        float y = (origin.y + (Mathf.Sin(Time.time / spd.y) * amp.y));
        float z = origin.z;

        transform.position = new Vector3(x,y,z);

        float x2 = (originScale.x + (Mathf.Sin(Time.time / scale_spd.x) * scale_amp.x));
        float y2 = (originScale.y + (Mathf.Sin(Time.time / scale_spd.y) * scale_amp.y));
        float z2 = originScale.z;

        transform.localScale = new Vector3(x2,y2,z2);
    }
}
