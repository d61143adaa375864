/*
 * Picks the Russian or English sprite once in Awake, using the same system-language test as
 * Localizator.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeImage : MonoBehaviour {
	
	public Sprite engSprite;
	public Sprite ruSprite;
	
	private void Awake () {
		if (Application.systemLanguage.ToString() == "Russian") {
			GetComponent<Image>().sprite = ruSprite;
		} else {
			GetComponent<Image>().sprite = engSprite;
		}
	}
}
