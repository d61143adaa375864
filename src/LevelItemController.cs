/*
 * Moves one falling item, a meteor (type 0) or a spaceman (any other type), from above the top of
 * a 7x10 world-unit playfield toward the lower screen, one fixed step per physics tick. Its state
 * runs from falling (0) to sinking (1) to landed (2), or to shot down (3) through Explode. Shots
 * find their target through CheckPosition or CheckPositionWide, and SetAimed marks a target. Hide
 * and Explode report lost lives to the controller.
 */
using UnityEngine;

public class LevelItemController : MonoBehaviour {
	
	[HideInInspector]
	private int type;
	private float size;
	
	private const float SCREEN_WIDTH = 7.0f;
	private const float SCREEN_HEIGHT = 10.0f;
	
	public GameController game;
	private SpriteRenderer sr;
	public Sprite origSprite;
	
	
	private bool isActive = true;
	public GameController controller;
	
	private bool isAimed = false;
	private bool tutorialShowed = false;
	
	private Vector3 from;
	private Vector3 to;
	private Vector3 step;
	private float speed;
	private float angle_speed; 
	private int state;
	
	private void Start () {
		sr = gameObject.GetComponent<SpriteRenderer> ();
		
		setSize ();
		sr.sortingOrder = 1;
	}
	
	public AudioSource explosion_sound;
	public AudioSource wheeze_sound;
	public AudioSource earth_explosion;
	
	/// <summary>
	/// Launch can run before Start, because it is Launch that activates the object, so the renderer
	/// is fetched through CheckSR. Only the item launched with spawned 0 can still show a tutorial
	/// hint.
	/// </summary>
	public void Launch(int type, float speed, int spawned) {
		this.type = type;
		
		if (spawned == 0) {
			tutorialShowed = false;
		} else {
			tutorialShowed = true;
		}
		CheckSR ();
		transform.localScale = Vector3.one;
		sr.sprite = origSprite;
		setSize ();
		
		// Each path crosses the centre line: an item starting on the left ends in the right half,
		// or the reverse. Subtracting the size keeps the sprite inside the edges.
		switch (Random.Range(0, 2)) {
		case 0:
			from = new Vector3 (Random.Range (-0.75f * SCREEN_WIDTH + size/2, 0.0f), SCREEN_HEIGHT / 2 + size/2, 0.0f);
			to = new Vector3 (Random.Range (0, SCREEN_WIDTH / 2 - size/2), -(SCREEN_HEIGHT / 4), 0.0f); 
			break;
		
		case 1:
			from = new Vector3 (Random.Range (0.0f, 0.75f * SCREEN_WIDTH - size/2), SCREEN_HEIGHT / 2 + size/2, 0f);
			to = new Vector3 (Random.Range (-SCREEN_WIDTH  / 2 + size/2, 0), -(SCREEN_HEIGHT / 4), 0.0f); 
			break;			
		}
		
		if (type == 0) {
			GetComponent<Animator> ().Play ("IdleMeteor");
		}
		
		this.speed = speed;
		angle_speed = Random.Range (-1.0f, 1.0f);
		
		// The step is a fixed fraction of the whole path per tick. With fixedDeltaTime 0.02 the
		// divisor is 0.001*500 = 0.5, so a speed of 0.002 moves 0.004 of the path per tick and the
		// fall takes 250 ticks, or 5 seconds.
		step = (to - from) * speed/(0.001f * (SCREEN_HEIGHT/Time.fixedDeltaTime));
		
		transform.position = from;		
		
		this.gameObject.SetActive (true);
		
		state = 0;
		SetAimed (false);
	}
	
	public bool IsVisible() {
		// state: 0 falling, 1 sinking into the planet, 2 landed, 3 shot down.
		return (state == 3?false:true);
	}
	
	public void SetAimed(bool isAimed) {
		
		this.isAimed = isAimed;
	}
	
	private void FixedUpdate () {
		if (!controller.isPaused) {
			// The item moves while more than one step remains; instead of a last partial step, it
			// snaps to the target.
			if ((to - transform.position).magnitude > step.magnitude) {
				transform.position += step;
				
				if (!tutorialShowed) {
					// The hint fires once, when the item first falls below y = 2.
					if (transform.position.y < 2.0f) {
						tutorialShowed = true;
						if (type == 0) {
							game.ShowHint1 (transform);
						} else {
							game.ShowHint2 (transform);
						}
					}
				}
				
				
				if (type == 0) {
					transform.eulerAngles += new Vector3 (0.0f, 0.0f, angle_speed);
				}
				
				if (state == 1) {
					// While sinking, the scale shrinks linearly from 1 at the landing point to 0
					// at the sink target.
					transform.localScale = Vector3.one * (1.0f - (transform.position.y - from.y) / (to.y - from.y));
				}
			} else {
				
				if (state == 0) {
					state = 1;
					transform.position = to;
					
					from = transform.position;
					// The sink target is half the landing x and 1 unit lower (y = -3.5), reached
					// with a step five times the falling rate.
					to = new Vector3 (to.x * 0.5f, -(SCREEN_HEIGHT/10f + SCREEN_HEIGHT/4), 0.0f);
					
					step = (to - from) * speed / (0.001f * (SCREEN_HEIGHT/Time.fixedDeltaTime)) * 5;
				} else {
					if (state == 1) {
						state = 2;
						// A meteor explodes at double size and stays landed until Hide; a spaceman
						// simply disappears.
						switch (type) {
						case 0:
							GetComponent<Animator> ().Play ("FinExplosion");
							earth_explosion.Play();
							transform.localScale = Vector3.one * 2;
							transform.eulerAngles = Vector3.zero;
							break;
					
						case 1:
							gameObject.SetActive (false);
							break;
						}
					}
				}
			}
		}
	}
	
	public void Hide () {
		// Only a landed item costs a life when hidden.
		if (state == 2) {
			controller.LostLive ();
		}
		gameObject.SetActive (false);
	}
	
	public int expNumber = 1;
	public void Explode() {
		// Shooting a meteor costs nothing, while shooting a spaceman costs a life; both cases end
		// in state 3.
		if (type == 0) {
			GetComponent<Animator>().Play("Explosion" + (expNumber));
			explosion_sound.Play();
		} else {
			GetComponent<Animator>().Play("Explosion" + (expNumber));
			wheeze_sound.Play();
			controller.LostLive();
		}
		state = 3;
	}
	
	private void setSize() {
		CheckSR();
		// The hit radius is the larger of the scaled bounds divided by 1.5.
		size = Mathf.Max (sr.bounds.size.x * transform.localScale.x, sr.bounds.size.y * transform.localScale.y)/1.5f;
	}
	
	public bool CheckPosition (Vector3 pos) {
		if (!isActive) {
			return false;
		}
		
		if (isAimed) {
			return false;
		}
		
		if (!this.gameObject.activeSelf) {
			return false;
		}
		
		// The size is computed lazily in case the item was never launched.
		if (size == 0) {
			setSize ();
		}
				
		// Copying z makes the distance count only in the x-y plane.
		pos.z = this.transform.position.z;
		
		if ((pos - transform.position).magnitude < size) {
			return true;
		} else {
			return false;
		}
	}
	
	/// <summary>
	/// Same test with twice the radius.
	/// </summary>
	public bool CheckPositionWide (Vector3 pos) {
		if (!isActive) {
			return false;
		}
		if (isAimed) {
			return false;
		}
		
		if (size == 0) {
			setSize ();
		}
		
		pos.z = transform.position.z;
		if (!this.gameObject.activeSelf) {
			return false;
		}
		
		if ((pos - transform.position).magnitude < (size * 2.0f)) {
			return true;
		} else {
			return false;
		}
	}	
	
	public void Kill () {
		// Once an item is killed, both position checks reject it.
		isActive = false;
		CheckSR ();
		GetComponent<Animator> ().Play ("Kill");
	}
	
    private void CheckSR() {
		if (sr == null) {
			sr = gameObject.GetComponent<SpriteRenderer> ();
		}
	}
}
