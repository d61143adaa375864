/*
 * In Awake, replaces the Text component's content with the translation of the key held in text; an
 * unknown key is shown unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LocalizeText : MonoBehaviour {
	
	public string text;
	
	private void Awake () {
		GetComponent<Text>().text = Localizator.s (text);
	}
}
