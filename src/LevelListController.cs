/*
 * Builds the scrollable level grid, with ON_PAGE_W columns by ON_PAGE_H rows per screen page and
 * one icon per level in Levels. Unlocked icons show their best star rating and start their level
 * through GameController.StartGame, while locked ones are disabled. MakeScreen rebuilds the whole
 * grid and runs again from GameController.openLevel after each win.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelListController : MonoBehaviour {
	public GameController game;
	
	public GameObject content;
	public GameObject view;
	public GameObject levIcon;
	public Sprite openedSprite;
	public Sprite closedSprite;
	public Sprite star1Sprite;
	public Sprite star2Sprite;
	public Sprite star3Sprite;
	public int ON_PAGE_W = 3;
	public int ON_PAGE_H = 4;
	
	private void Start () {
		MakeScreen();
	}
	
	public void MakeScreen() {
		foreach (Transform child in content.transform) {
			// Destroy takes effect at the end of the frame, so the old icons are still in the
			// hierarchy while the new ones are added.
			Destroy (child.gameObject);
		}
		
		float height = view.GetComponent<RectTransform> ().rect.height * 0.9f;
		float from_top = view.GetComponent<RectTransform> ().rect.height * 0.1f;
		// Content height grows with the number of pages: 30 levels at 12 per page give 2.5 view
		// heights. The content rect is sized by the part beyond the first view.
		float full_height = height * game.levelsInfo.Count() / (ON_PAGE_W * ON_PAGE_H);
		float scr_width = Screen.width;
		float el_width = scr_width / ON_PAGE_W;
		float el_height = height / ON_PAGE_H;
		
		content.GetComponent<RectTransform>().sizeDelta = new Vector2(scr_width, full_height - height);
		content.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		content.GetComponent<RectTransform>().offsetMax = new Vector3 (0.0f, full_height - height);
		content.GetComponent<RectTransform>().offsetMin = new Vector3 (0.0f, 0.0f);
		
		float hOffset = 0;
		float hCount = 0;
		
		for (int i = 0; i < game.levelsInfo.Count(); i++) {
			GameObject lev_item = Instantiate(levIcon);
			lev_item.transform.SetParent(content.transform);
			
			lev_item.GetComponent<RectTransform>().sizeDelta = new Vector2(el_width*1.05f, el_height*0.95f);
			// The column is i % ON_PAGE_W and the row is i / ON_PAGE_W, counted down from the top;
			// hOffset and hCount stay 0.
			lev_item.GetComponent<RectTransform>().anchoredPosition = new Vector2(i%ON_PAGE_W*el_width + el_width/2 + hOffset, full_height - (int)((i-hCount) / ON_PAGE_W)*el_height + from_top - el_height*0.1f);
			
			// This follows the meaning of openedLevel: index i is unlocked while i is below it.
			if (game.openedLevel() > i) {
				// The lambda captures this copy; capturing the single loop variable would make
				// every button see its final value.
				int ii = i;
				lev_item.GetComponent<Button>().onClick.AddListener(
					()=>{
						onClick(ii);
				}	
				);
				
				lev_item.GetComponent<Image>().sprite = openedSprite;
				lev_item.transform.GetChild (0).GetComponent<Image>().enabled = true;
				
				int stars = game.openedLevelStatus(i);
				
				// A status of 0 hides the star image.
				switch (stars) {
				case 1: 
					lev_item.transform.GetChild (0).GetComponent<Image>().sprite =	star1Sprite;	
					break;

				case 2: 
					lev_item.transform.GetChild (0).GetComponent<Image>().sprite =	star2Sprite;	
					break;

				case 3: 
					lev_item.transform.GetChild (0).GetComponent<Image>().sprite =	star3Sprite;	
					break;
				
				default: 
					lev_item.transform.GetChild (0).GetComponent<Image>().enabled = false;	
					break;
					
				}
				
				lev_item.transform.GetChild (1).GetComponent<Text>().text = (i+1).ToString();
			} else {
				lev_item.GetComponent<Image>().sprite = closedSprite;
				lev_item.transform.GetChild (0).GetComponent<Image>().enabled = false;
				lev_item.GetComponent<Button>().enabled = false;
				lev_item.transform.GetChild (1).GetComponent<Text>().text = "";
			}
			lev_item.SetActive(true);
		}
		// Scrolls the list back to the top.
		GetComponent<ScrollRect>().normalizedPosition = new Vector2 (0, 1);
	}
	
	public void onClick(int level){
		game.StartGame (level);
	}
}
