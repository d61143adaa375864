/*
 * Shows one-time tutorial hints, each guarded by a PlayerPrefs flag, and pauses the game while one
 * is shown. ShowHint1 also places the hand at a meteor's screen position and stores the meteor's
 * world position. Click unpauses, hides the panel and fires a rocket at that stored position.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialController : MonoBehaviour {
    public RectTransform hand;
    public Text hintText;

    public GameController game;
    public Vector3 pos;

    public void Clear()
    {
        gameObject.SetActive(false);
    }
	public void ShowHint1(Transform meteor)
    {
        if(PlayerPrefs.GetInt("isShowedHint1", 0) == 0)
        {
            // The flag is written before the hint is displayed, so the hint appears at most once
            // even if the player quits mid-hint.
            PlayerPrefs.SetInt("isShowedHint1", 1);
            gameObject.SetActive(true);
            game.isPaused = true;
            hintText.text = Localizator.s("hint1");
            hand.gameObject.SetActive(true);
            pos = meteor.position;
            Vector3 screenPos = Camera.main.WorldToScreenPoint(meteor.position);
            
            hand.anchoredPosition = new Vector2(screenPos.x, screenPos.y);
        }
    }

    public void ShowHint2(Transform spaceman)
    {
        if (PlayerPrefs.GetInt("isShowedHint2", 0) == 0)
        {
            PlayerPrefs.SetInt("isShowedHint2", 1);
            gameObject.SetActive(true);
            game.isPaused = true;
            hintText.text = Localizator.s("hint2");
            hand.gameObject.SetActive(false);
        }
    }

    public void Click()
    {
        
        game.isPaused = false;
        gameObject.SetActive(false);
        // Vector3.zero means there is no stored target. ShowHint2 never sets pos, so closing that
        // hint fires nothing.
        if(pos != Vector3.zero)
        {
            game.rockets.Shot(pos);
            pos = Vector3.zero;
        }
    }
}
