/*
 * Forwards a call from a child object to the parent's Rocket.Hide.
 */
using UnityEngine;

public class RocketHide : MonoBehaviour {
	public void Hide(){
		transform.parent.GetComponent<Rocket>().Hide();
	}
}
