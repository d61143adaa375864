// Stand-in for SelfAdSystem, the cross-promotion ad: ShowAd logs that it was shown.
using UnityEngine;

public class SelfAdSystem : MonoBehaviour {

	public void ShowAd () {
		Debug.Log ("[self ad] shown");
	}
}
