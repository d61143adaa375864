using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Steps alpha toward a target once per fixed update and disables the text once alpha is exactly
/// zero.
/// </summary>
public class TextFader : MonoBehaviour {

    float speed = 100;
    float tAlpha, tStep;

    Text sr;

	void Start () {
        sr = GetComponent<Text>();
	}
	
	void FixedUpdate () {
        // Snaps to the target once within two steps of it, so a fade from 1 to 0 at speed 100 ends
        // after about 98 ticks.
        if (Mathf.Abs(sr.color.a - tAlpha) > Mathf.Abs(tStep)*2)
        {
            sr.color += new Color(0f, 0f, 0f, tStep);
        }
        else
        {
            // Snapping also resets the colour to white.
            sr.color = new Color(1f, 1f, 1f, tAlpha);
        }
        if(sr.color.a==0f)
        {
            sr.enabled = false;
        }
        else
        {
            sr.enabled = true;
        }
	}

    public void Fade(string text, float from, float to, float speed)
    {
        this.speed = speed;
        if (sr == null)
        {
            sr = GetComponent<Text>();
        }
        sr.text = text;
        sr.color = new Color(1f, 1f, 1f, from);
        tAlpha = to;
        // Step is signed, so fading out goes downward; a speed of zero divides by zero.
        tStep = (to - from) / speed;
        gameObject.SetActive(true);
    }
}
