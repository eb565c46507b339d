/*
 * Eases this object toward a target's x and y each frame and keeps the main camera's orthographic
 * size tied to screen height. If shaking is on at Start, a coroutine keeps picking a random offset
 * that is added to the follow gap, which makes the camera jitter around the target. The attribute
 * makes LateUpdate run in the editor as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[ExecuteInEditMode]
public class CameraFollowTarget : MonoBehaviour {

    public Transform target;
    public float Smoothness = 10;

    public bool isShaking = false;
    public float shakeAmount = 0.3f;
    public float shakeInterval = 0.3f;
    Vector3 shakePos;

    void Start() {
        if (this.target == null) {
            Debug.LogError("Please define the target, which the camera have to follow.");
        }

        // The coroutine starts only here, so turning isShaking on after Start does not begin
        // shaking.
        if (isShaking) {
            StartCoroutine(ShakeIt());
        }
    }
    void LateUpdate() {
        if (this.target == null) return;

        // Set camera size
        // The orthographic size follows the screen height, so one world unit spans 45 pixels at
        // any resolution.
        Camera.main.orthographicSize = (Screen.height / 90f);

        // The shake offset is added to the gap, so the camera eases toward the target plus the
        // offset, not toward the target itself.
        Vector3 moveVec = target.position - this.transform.position + shakePos;
        // Each frame the camera covers 1/Smoothness of the remaining gap, and z is left as it is.
        // For example, with Smoothness 10 and a gap of 5 units it moves 0.5, then 0.45 on the next
        // frame.
        this.transform.position += new Vector3(moveVec.x / Smoothness, moveVec.y / Smoothness, 0);
    }

    private IEnumerator ShakeIt() {
        while (isShaking) {
            shakePos = new Vector3(Random.Range(-shakeAmount, shakeAmount), Random.Range(-shakeAmount, shakeAmount), 0);
            // Each offset is held for shakeInterval seconds. Turning isShaking off ends the loop
            // but leaves the last offset in place.
            yield return new WaitForSeconds(shakeInterval);
        }
    }
}
