/*
 * Keeps a pool of 50 rockets built from random templates. Shot launches the first inactive one at
 * the nearest spawned object, and Clear deactivates all of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using AOT;

public class Rockets : MonoBehaviour {
	public GameController 		controller;
	public GameObject[] 		rockets_template;
	List<GameObject>			rockets;
	void Awake () {
		rockets=new List<GameObject>();
		for(int i=0;i<50;++i){
			rockets.Add(GameObject.Instantiate(rockets_template[UnityEngine.Random.Range(0,rockets_template.Length)]));
			rockets[i].transform.SetParent(transform);
			rockets[i].SetActive(false);
		}
	}
	public void Shot(Vector3 pos){
			// If no target is found, nothing is fired.
			GameObject go=controller.spawner.FindNearest(pos);
			if(go!=null)
			{
				int empty=-1;
				for(int i=0;i<rockets.Count;++i){
					if(!rockets[i].activeSelf){
						empty=i;
						break;
					}
				}
				// When all 50 rockets are active, the shot is dropped.
				if(empty!=-1){
					rockets[empty].GetComponent<Rocket>().Launch(go);
				}
			}
	}
	public void Clear(){
		for(int i=0;i<rockets.Count;++i){
			rockets[i].SetActive(false);
		}
	}
}
