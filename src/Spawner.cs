using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Launches the level's meteors (type 0) and astronauts (type 1) as children of this transform,
/// reusing hidden ones, and finds the one a tap aims at.
/// </summary>
public class Spawner : MonoBehaviour {
	public GameController game;
	public GameObject meteor;
	public GameObject spaceman;

	private List<LevelItemController>[] items = new List<LevelItemController>[] {new List<LevelItemController>(), new List<LevelItemController>()};
	private int[] spawned = new int[2];
	private Levels.LevelInfo info;
	private bool isSpawning = false;
	private float timer;

	public void StartSpawn (Levels.LevelInfo info) {
		this.info = info;
		spawned[0] = 0;
		spawned[1] = 0;
		timer = 0;
		isSpawning = true;
	}

	public void StopSpawn () {
		isSpawning = false;
	}

	void Update () {
		if (isSpawning && !game.isPaused) {
			timer += Time.deltaTime;
			if (timer >= info.interval) {
				timer -= info.interval;
				// spaceman is the percent chance of an astronaut.
				int type = (Random.Range (0.0f, 100.0f) < info.spaceman) ? 1 : 0;
				GetItem (type).Launch (type, info.speed, spawned[type]++);
			}
		}
	}

	private LevelItemController GetItem (int type) {
		foreach (LevelItemController item in items[type]) {
			if (!item.gameObject.activeSelf) {
				return item;
			}
		}
		GameObject go = Instantiate (type == 0 ? meteor : spaceman);
		go.transform.SetParent (transform);
		items[type].Add (go.GetComponent<LevelItemController> ());
		return items[type][items[type].Count - 1];
	}

	public int getRemain () {
		int remain = 0;
		foreach (Transform child in transform) {
			if (child.gameObject.activeSelf) {
				remain++;
			}
		}
		return remain;
	}

	/// <summary>
	/// The nearest item under the point, else the nearest within twice its radius; it is marked
	/// aimed so that no second rocket goes for it. Null when there is none.
	/// </summary>
	public GameObject FindNearest (Vector3 pos) {
		LevelItemController nearest = Nearest (pos, false);
		if (nearest == null) {
			nearest = Nearest (pos, true);
		}
		if (nearest == null) {
			return null;
		}
		nearest.SetAimed (true);
		return nearest.gameObject;
	}

	private LevelItemController Nearest (Vector3 pos, bool wide) {
		LevelItemController nearest = null;
		float distance = 0;
		foreach (Transform child in transform) {
			LevelItemController item = child.GetComponent<LevelItemController> ();
			if (wide ? item.CheckPositionWide (pos) : item.CheckPosition (pos)) {
				pos.z = child.position.z;
				float d = (child.position - pos).magnitude;
				if (nearest == null || d < distance) {
					nearest = item;
					distance = d;
				}
			}
		}
		return nearest;
	}
}
