/*
 * Shows a message queue one message at a time. Update starts typing when idle and messages are
 * waiting. Each message is typed one character at a time, held for sentenceTime, faded out and
 * then removed, and the chain continues until the queue is empty. isTypingText stops a second
 * chain from starting, and Reset aborts the current one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITypeText : MonoBehaviour
{
    Text t;

    public bool isTypingText;
    public float letterPause = 0.05f;
    public float blendSpeed = 0.05f;
    public float sentenceTime = 1f;

    public List<string> messages = new List<string>();

    void Start() {
        t = GetComponent<Text>();
        t.text = string.Empty;
    }

    void Update() {
        if (!isTypingText && messages.Count != 0) {
            StartCoroutine(TypeText());
        }
    }

    IEnumerator TypeText() {
        isTypingText = true;

        // Letters are appended to the current text, which is empty after Start, Reset or a
        // finished fade.
        foreach (char letter in messages[0].ToCharArray()) {
            t.text += letter;
            yield return new WaitForSeconds(letterPause);
        }

        yield return new WaitForSeconds(sentenceTime);
        StartCoroutine(BlendText());
    }

    IEnumerator BlendText() {
        float alpha = 1f;
        while (alpha > 0) {
            alpha -= 0.05f;
            // The factor multiplies the already reduced alpha, so the fade speeds up: 0.95, then
            // about 0.86, then 0.73.
            t.color *= new Color(1,1,1, alpha);
            yield return new WaitForSeconds(blendSpeed);
        }

        // Adding one brings the alpha back to about opaque before the next message.
        t.color += new Color(0, 0, 0, 1);
        t.text = string.Empty;
        // Removes the message from the shared list, so the list it came from shrinks as well.
        messages.RemoveAt(0);

        if (messages.Count != 0) {
            StartCoroutine(TypeText());
        }
        else {
            isTypingText = false;
        }
    }

    public void Reset() {
        StopAllCoroutines();
        isTypingText = false;
        // The editor also calls Reset when the component is added, before Start finds the text.
        if (t == null) return;
        t.text = string.Empty;
        t.color = new Color(t.color.r, t.color.g, t.color.b, 1);
    }
}
