/*
 * Shows the end-of-level panel. Show activates it, plays the WinShow animation and toggles the
 * next, repeat and share buttons by success. It picks the result art, using a Russian variant when
 * the system language is Russian, and shows a stars sprite for one to three stars. Finished asks
 * the GameController on the main camera to show an ad.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinMenuController : MonoBehaviour {
    public LevelListController levels;
    public Image icon, starsImg, icon2;
    public GameObject nextBtn, repeatBtn, shareBtn;

    public Sprite winIconBg, winIcon, winIconRu, looseIcon, looseIconRu, star1Sprite, star2Sprite, star3Sprite;

    public void Show(bool success, int stars, int level)
    {
        gameObject.SetActive(true);
        GetComponent<Animator>().Play("WinShow");
        if (success)
        {
            nextBtn.SetActive(true);
            repeatBtn.SetActive(false);
            shareBtn.SetActive(true);
            icon.sprite = winIconBg;
            // On success, icon holds the background and icon2 overlays the language-specific win
            // art. On failure, icon2 is hidden and icon alone shows the lose art.
            icon2.enabled = true;
            if (Application.systemLanguage.ToString() == "Russian")
            {
                icon2.sprite = winIconRu;
            }else
            {
                icon2.sprite = winIcon;
            }
        }
        else
        {
            nextBtn.SetActive(false);
            repeatBtn.SetActive(true);
            shareBtn.SetActive(false);
            icon2.enabled = false;
            if (Application.systemLanguage.ToString() == "Russian")
            {
                icon.sprite = looseIconRu;
            }
            else
            {
                icon.sprite = looseIcon;
            }
        }
        switch (stars)
        {
            case 1:
                starsImg.sprite = star1Sprite;
                starsImg.enabled = true;
                break;
            case 2:
                starsImg.sprite = star2Sprite;
                starsImg.enabled = true;
                break;
            case 3:
                starsImg.sprite = star3Sprite;
                starsImg.enabled = true;
                break;
            // A star count of zero, a negative count or more than three stars hides the stars
            // image.
            default:
                starsImg.enabled = false;
                break;
        }

    }

    public void Finished()
    {
        Camera.main.GetComponent<GameController>().ShowAd();
    }
}
