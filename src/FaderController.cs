/*
 * Eases a SpriteRenderer's alpha toward a target: each frame alpha moves by the remaining gap
 * divided by speed. Within 0.02 it snaps, with RGB reset to white. At zero alpha the renderer is
 * disabled.
 */
using UnityEngine;

public class FaderController : MonoBehaviour 
{
    private float tAlpha;
    private float speed = 30f;

    private SpriteRenderer sr;
    
    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
    }
    void Update()
    {
        if (Mathf.Abs(sr.color.a - tAlpha) > 0.02f)
            sr.color += new Color(0f, 0f, 0f, (tAlpha - sr.color.a) / speed);
        else
            sr.color = new Color(1, 1, 1, tAlpha);
        
        if (sr.color.a == 0)
            sr.enabled = false;
        else
            sr.enabled = true;
    }
    public void Fade(float from, float to, float speed)
    {
        sr.color = new Color(1, 1, 1, from);
        tAlpha = to;
        this.speed = speed;
    }
}
