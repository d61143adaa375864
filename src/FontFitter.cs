/*
 * Sets a Text's font size to its rect height, on the first frame with nonzero height or when
 * SetSize is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontFitter : MonoBehaviour {
	int height;
	void Update(){
		if(height==0){
			height=(int)GetComponent<RectTransform>().rect.height;
			if(height>0){
				GetComponent<Text>().fontSize=height;
			}
		}
	}
	public void SetSize(){
		height=(int)GetComponent<RectTransform>().rect.height;
		if(height>0){
			GetComponent<Text>().fontSize=height;
		}
	}
}
