/*
 * Flies a pooled rocket at a LevelItemController. Launch places it at y -5 under the target, and
 * Update steps one unit per unpaused frame. On arrival it explodes the target and hides.
 */
using UnityEngine;

public class Rocket : MonoBehaviour {
	private bool 			isExploded=false;
	public GameController 	controller;
	private LevelItemController to=null;
	private bool isAimed=false;
	public AudioSource flight_sound;
	public void Launch(GameObject to){
		this.to = to.GetComponent<LevelItemController>();
		transform.position = new Vector3(to.transform.position.x, -5, 0);
		transform.eulerAngles=Vector3.zero;
		isExploded=false;
		gameObject.SetActive(true);
		isAimed=true;
		flight_sound.Play();
	}
	void Update(){
		if(controller.isPaused==false&& !isExploded){
			if(to!=null&&to.IsVisible()){
				if((to.transform.position-transform.position).magnitude>0.5f){
					// Subtracting 90 degrees points the sprite's up axis at the target.
					transform.eulerAngles=new Vector3(0,0,Mathf.Atan2((to.transform.position-transform.position).y, (to.transform.position-transform.position).x)*Mathf.Rad2Deg-90);
					transform.position+=(to.transform.position-transform.position).normalized;
				}else{
					to.Explode();
					Hide();
				}
			}else{
				// If the target disappears mid-flight, the explosion plays once, and isExploded
				// halts updates until the next Launch.
				if(isAimed){
					isExploded=true;
					isAimed=false;
					transform.GetChild(0).GetComponent<Animator>().Play("RocketExplode");
				}
			}
		}
	}
	public void Hide(){
		flight_sound.Stop();
		gameObject.SetActive(false);
		to=null;
		isAimed=false;
	}
}
