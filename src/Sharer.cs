/*
 * Encodes the logo texture as PNG bytes and passes them to the StuckPixel Android share call, from
 * a coroutine that first waits for the end of the frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class Sharer : MonoBehaviour
{
    bool needShare;

    public Texture2D logo;

    public void Share(RectTransform rt, string title, string text)
    {
        StartCoroutine(ShareProceed(rt, title, text));
    }

    public IEnumerator ShareProceed(RectTransform rt, string title, string text)
    {
        
        yield return new WaitForEndOfFrame();
        byte[] bytes = logo.EncodeToPNG();

        StuckPixel.SPAndroidShare.ShareByteArray(bytes, title, text, false);
    }
}
