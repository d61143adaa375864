/*
 * Drives a fill bar built from child Images. Start caches child 0 as the background, child 1 as
 * the fill, an optional child 2 as a marker icon, and the fill's width. SetProgress then sets the
 * fill, picks its sprite and moves the icon along that width.
 */
using UnityEngine;
using UnityEngine.UI;

public class ProgressBar : MonoBehaviour {
	private Image back, progress;
    private Image mask;
    private Image icon;

    public Sprite goodProgress, badProgress;

    public Sprite[] icons;

    private float w;
    public bool needLowProgress = true;

    void Start () {
        back = transform.GetChild(0).GetComponent<Image>();
		progress = transform.GetChild(1).GetComponent<Image>();
        if (transform.childCount > 2)
        {
            icon = transform.GetChild(2).GetComponent<Image>();
        }
        w = progress.GetComponent<RectTransform>().rect.width;
    }

    public void SetIcon(int iconId)
    {
        if (icon != null)
        {
            // Any id outside the icons array, including a negative one, hides the icon instead of
            // throwing.
            if(icons.Length > 0 && iconId >= 0 && iconId < icons.Length)
            {
                icon.sprite = icons[iconId];
                icon.gameObject.SetActive(true);
            }
            else
            {
                icon.sprite = null;
                icon.gameObject.SetActive(false);
            }
        }
    }

	public void SetProgress (float p) {
        if(progress != null)
		    progress.fillAmount = p;
        if (needLowProgress)
        {
            // Values below 0.4 use badProgress, so 0.39 is bad and 0.4 is good.
            if (p < 0.4f)
            {
                progress.sprite = badProgress;
            }
            else
            {
                progress.sprite = goodProgress;
            }
        }
        if (icon != null)
        {
            // At p = 0.5 on a 200-wide fill, the icon sits at x = 100.
            icon.GetComponent<RectTransform>().anchoredPosition = new Vector2(p * w, 0f);
        }
    }
}
