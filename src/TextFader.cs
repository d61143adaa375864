/*
 * Fades a Text label's alpha toward a target by a fixed step on every physics tick. Fade sets the
 * text, start alpha, target and step, and FixedUpdate applies them, disabling the label whenever
 * alpha is exactly zero.
 */
using UnityEngine;
using UnityEngine.UI;

public class TextFader : MonoBehaviour {

    float speed = 100;
    float tAlpha, tStep;

    Text label;

	void Start () {
        label = GetComponent<Text>();
	}
	
	void FixedUpdate () {
        // Within two steps of the target it snaps there, so alpha cannot overshoot, and the colour
        // is reset to white.
        if (Mathf.Abs(label.color.a - tAlpha) > Mathf.Abs(tStep)*2)
        {
            label.color += new Color(0f, 0f, 0f, tStep);
        }
        else
        {
            label.color = new Color(1f, 1f, 1f, tAlpha);
        }
        if(label.color.a==0f)
        {
            label.enabled = false;
        }
        else
        {
            label.enabled = true;
        }
	}

    public void Fade(string text, float from, float to, float speed)
    {
        this.speed = speed;
        if (label == null)
        {
            label = GetComponent<Text>();
        }
        label.text = text;
        label.color = new Color(1f, 1f, 1f, from);
        tAlpha = to;
        // The fade takes speed ticks, so fading from 0 to 1 at speed 50 adds 0.02 per tick.
        tStep = (to - from) / speed;
        gameObject.SetActive(true);
    }
}
