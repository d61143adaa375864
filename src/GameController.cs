/*
 * Drives the game's screens and the life of each round: the menu, the level list, a running level
 * and the end dialog. It switches between them by toggling UI objects and an integer gameState (0
 * menus, 1 playing, 2 level finished) that Update reads every frame. A round starts in StartGame
 * and advances in Update as gameTimer fills the progress bar. It ends through showEndDialog,
 * either when time has run out and the spawner has nothing left, or when LostLive reaches zero
 * lives. Progress, star ratings, the sound setting and the ad purchase are kept in PlayerPrefs,
 * and Soomla store events decide whether ads are removed.
 */
using UnityEngine;
using Soomla.Store;
using UnityEngine.UI;

public class GameController : MonoBehaviour {

    public GoogleAnalyticsV3 gAnalitycs;
	private AdmobAdvertisments ads;
	
	//System
    public SelfAdSystem selfAd;
	public GameObject ui;
	public GameObject menu;
	public GameObject levels;
	public GameObject adBtn;
	public GameObject	adBtn2;
	public GameObject lives;
	public GameObject pause;
	public WinMenuController endDialog;
	public FaderController fader;
	public Spawner spawner;
	public Rockets rockets;
	public TextFader speedText;

	//GameState 
	private int gameState;

	//Game
	public Levels levelsInfo;
	public LevelListController levelsList;
	private int curLevel;
	private int livesCnt;
	public ProgressBar progress;
	private float gameTimer;
	private float atLevelTime;
	public bool isPaused;
	public RectTransform shareImage;

	//Sound
	public GameObject[] sound_on;
	public GameObject[] sound_off;
	public GameObject sounds;
	public TutorialController tutorial;
	public AudioSource musicLevel;
	public AudioSource musicMenu;
	//Sounds
	public AudioSource SoundButton;
	public AudioSource SoundLose;
	public AudioSource SoundVictory;

	//Device Control for pause
	private bool bPres = false;
	private bool backPressed = false;

	private int sAdCnt = 0;
	/// <summary>
	/// Starts true so no ad buttons or ads appear until the store reports its inventory in
	/// OnSoomlaStoreInitialized.
	/// </summary>
	public bool AD_REMOVED=true;
	
	private void Awake () {
		levelsInfo = new Levels ();
		ads = GetComponent<AdmobAdvertisments> ();
        gAnalitycs = GetComponent<GoogleAnalyticsV3>();

		adBtn.SetActive (false);
		adBtn2.SetActive (false);
	}
	
	private void Start () {
		GoMenu ();

        // The handlers are attached before Initialize so they are in place when the store raises
        // its events.
        StoreEvents.OnItemPurchased += OnItemPurchased;
        StoreEvents.OnSoomlaStoreInitialized += OnSoomlaStoreInitialized;

        SoomlaStore.Initialize (new InApps());
		SoomlaStore.StartIabServiceInBg ();
		
		setSoundAndMusic ();

        gAnalitycs.StartSession ();
		
		musicMenu.Play ();
	}

    public void RestoreTransactions() {
		SoundButton.Play();
        SoomlaStore.RestoreTransactions();
    }

    public void BuyAd() {
		SoundButton.Play();
		gAnalitycs.LogEvent(new EventHitBuilder().SetEventCategory("Button").SetEventAction("BuyAd").SetEventLabel("Opened").SetEventValue((long)openedLevel()));
        SoomlaStore.BuyMarketItem("no_ads", "");
    }
    public void OnItemPurchased(PurchasableVirtualItem pvi, string s)
    {
		Debug.Log ("OnItemPurchased: " + pvi.ItemId + ", s=" + s);
        if(pvi.ItemId == "no_ads")
		{
			gAnalitycs.LogEvent(new EventHitBuilder().SetEventCategory("Buy").SetEventAction("BuyAd").SetEventLabel("Opened").SetEventValue((long)openedLevel()));
			PlayerPrefs.SetInt("no_ads",1);
			AD_REMOVED = true;
			ads.RemoveAds();
			InitAd();
		}
    }
    public void OnSoomlaStoreInitialized()
    {
		Debug.Log ("onSoomlaStoreInitialized");
        // A balance of 1 for the lifetime "no_ads" good means the purchase is owned; any other
        // balance turns ads back on.
        if (StoreInventory.GetItemBalance("no_ads") == 1)
        {
            Debug.Log ("Ads was buyed!");
			AD_REMOVED = true;
        }
		else
		{
			Debug.Log ("Ads was NOT buyed!");
			AD_REMOVED = false;
		}
		InitAd();
    }
	public void InitAd()
	{
		if (AD_REMOVED) {
			adBtn.SetActive(false);
			adBtn2.SetActive(false);
			Debug.Log("! Set AD removed");
		} else {
			adBtn.SetActive(true);
			adBtn2.SetActive(true);
			Debug.Log("! Set AD exists");
		}
		// Init receives whether ads should be shown, which is the inverse of AD_REMOVED.
		ads.Init (!AD_REMOVED);
	}

	void OnDestroy() {
		gAnalitycs.StopSession ();
	}
	
	public void Quit() {
		SoomlaStore.StopIabServiceInBg ();
	}
	
	public void SetSound(int state) {
		PlayerPrefs.SetInt ("sound", state);
	}
	
	public int GetSound() {
		// The default of 1 means sound is on until the player turns it off.
		return PlayerPrefs.GetInt ("sound", 1);
	}
	
	/// <summary>
	/// Toggles the stored setting between 1 and 0, and plays the click only when sound is being
	/// switched on.
	/// </summary>
	public void ClickSound() {
		if (GetSound () == 1) {
			SetSound(0);
			gAnalitycs.LogEvent ( new EventHitBuilder().SetEventCategory("SetSound").SetEventAction("Disabled"));
		} else {
			SetSound (1);
			gAnalitycs.LogEvent ( new EventHitBuilder().SetEventCategory("SetSound").SetEventAction("Enabled"));	
			SoundButton.Play();
		}
		
		setSoundAndMusic ();
	}
	
	/// <summary>
	/// Shows either the on or the off variant of every sound icon, then mutes or unmutes the
	/// AudioSource on each direct child of sounds; each child is expected to carry one.
	/// </summary>
	public void setSoundAndMusic() {
		if (GetSound () == 1) {
			for (int i=0;i<sound_off.Length;i++) {
				sound_off[i].SetActive(false);
			}	
			for (int i=0;i<sound_on.Length;i++) {
				sound_on[i].SetActive(true);
			}	
		} else {
			for (int i=0;i<sound_off.Length;i++) {
				sound_off[i].SetActive(true);
			}	
			for (int i=0;i<sound_on.Length;i++) {
				sound_on[i].SetActive(false);
			}				
		}
		
		foreach (Transform child in sounds.transform) {
			child.gameObject.GetComponent<AudioSource>().mute = (GetSound () == 1?false:true);
		}
	}
	
	//SHARE 
	public void Share() {
		gAnalitycs.LogEvent(new EventHitBuilder().SetEventCategory("Button").SetEventAction("Share"));
		Debug.Log ("Share");
        GetComponent<Sharer>().Share(shareImage, Localizator.s("share_title"), Localizator.s("share_text"));
    }

    /// <summary>
    /// OpenedLevel counts unlocked levels: level index i is unlocked while i is below it, so the
    /// default of 1 unlocks only the first level.
    /// </summary>
    public int openedLevel() {
        return PlayerPrefs.GetInt("OpenedLevel", 1);
    }

    public int openedLevelStatus(int level) {
        return PlayerPrefs.GetInt("openedLevelStatus_" + level, 0);
    }

    /// <summary>
    /// Records a win on a 0-based level. Stars are capped at 3, the unlock count only grows and the
    /// best rating is only raised, then the level list is rebuilt. Example: winning index 4 with 2
    /// stars sets OpenedLevel to 6 if it was lower, unlocking index 5, and stores 2 unless 3 was
    /// already saved.
    /// </summary>
    public void openLevel(int level, int stars) {
        if (stars > 3) {
            stars = 3;
        }
        int oLevel = openedLevel();
        if ((level + 2) > oLevel) {
            PlayerPrefs.SetInt("OpenedLevel", level + 2);
        }
		
        int oStatus = openedLevelStatus(level);
        if (stars > oStatus)
        {
            PlayerPrefs.SetInt("openedLevelStatus_" + level, stars);
        }
        levelsList.MakeScreen();
    }

    public void MoreGames() {
		SoundButton.Play();
		Application.OpenURL (
			"https://play.google.com/store/apps/developer?id=Selrarel"
			);
    }

	private void Update () {
		
		if (Input.GetKey(KeyCode.Escape))
		{
			if (bPres == false) {
				backPressed = true;
			} else {
				backPressed = false;
			}
			
			bPres = true;
		} else {
			bPres = false;
			backPressed = false;
		}
		
		switch (gameState) {
		
		case 0: //MENU, LEVELS
			if (backPressed) {
				if (levels.activeSelf) {
					GoMenu ();
				}
			}		
			break;
		
		
		case 1: //GAME
			if (!isPaused){
				// While time remains, the bar fills with gameTimer/atLevelTime. After that,
				// spawning stops and the level is won only once the spawner reports nothing
				// remaining, with the lives left used as the star count.
				if (gameTimer<atLevelTime) {
				    gameTimer += Time.deltaTime;
					progress.SetProgress (gameTimer/atLevelTime);
				} else {
					spawner.StopSpawn();
					if (spawner.getRemain()<=0) {
						showEndDialog(livesCnt);
					}
				}
				
				if (Input.GetMouseButtonDown (0)) {
					// A tap is ignored only when it is both left of 10% of the width and above 85%
					// of the height (screen y grows upward). On a 1000x2000 screen a tap at (50,
					// 1900) fires nothing, while one at (50, 1000) fires.
					if ( (Input.mousePosition.x > Screen.width *0.1f) || (Input.mousePosition.y <  Screen.height *0.85f) ) {
						Vector3 shot = Input.mousePosition;
						// ScreenToWorldPoint uses z as the distance in front of the camera, so the
						// shot lands at that depth.
						shot.z = 10;
						shot = Camera.main.ScreenToWorldPoint(shot);
						rockets.Shot(shot);
					}
				}	
			}
			// Back resumes a paused game; otherwise it leaves for the level list.
			if  (backPressed) {
				if (isPaused) {
					Continue();
				} else {
					GoLevels();
				}	
			}
			break;
			
		case 2: //LEVELCOMPLETED
			break;
		}
	}
	
	public void GoMenu() {
		Time.timeScale = 1;
		SoundButton.Play();
		musicLevel.Stop ();
		if (!musicMenu.isPlaying) {
			musicMenu.Play ();
		}
		
		gameState = 0;
		gameTimer = 0;
		menu.SetActive(true);
		levels.SetActive(false);
		endDialog.gameObject.SetActive (false);
		ui.SetActive (false);		
		
		StopGame ();
	}
	
	public void GoLevels() {
		Time.timeScale = 1;
		SoundButton.Play();
		musicLevel.Stop ();
		if (!musicMenu.isPlaying) {
			musicMenu.Play ();
		}
		
		gameState = 0;
		gameTimer = 0;
		menu.SetActive(false);
		levels.SetActive(true);
		endDialog.gameObject.SetActive (false);
		ui.SetActive (false);
		
		StopGame ();
		// Every third visit to the level list in a session calls selfAd.ShowAd.
		sAdCnt++;
		if ((sAdCnt % 3) == 0) {
			selfAd.ShowAd();
		}
	}
	
	public void RepeatGame() {
		SoundButton.Play();
		StartGame (curLevel);
	}
	
	public void GoNextLevel() {
		SoundButton.Play();
		// The index is incremented before StartGame; past the last level, StartGame finds no level
		// and returns to the menu.
		StartGame (++curLevel);
	}
	
	/// <summary>
	/// An index without a level sends the player to the menu instead of starting a round.
	/// </summary>
	public void StartGame(int level) {
		if (levelsInfo.HasLevel(level)){
			curLevel = level;
		} else {
			GoMenu();
			return;
		}
		
		tutorial.Clear();
		
		if (!musicLevel.isPlaying) {
			musicLevel.Play();
		}
		musicMenu.Stop ();
		SoundButton.Play();
		
		menu.SetActive(false);
		levels.SetActive(false);
		endDialog.gameObject.SetActive (false);
		ui.SetActive (true);
				
		// The number of icons under lives sets the lives count, and each icon is reset to its full
		// animation.
		livesCnt = lives.transform.childCount;
		for (int i=0; i<lives.transform.childCount; i++) {
			lives.transform.GetChild(i).GetComponent<Animator>().Play("LiveHas");
		}
		
		// StopGame clears leftover items and rockets and resets gameState to 0, so gameState must
		// be set to 1 after this call.
		StopGame ();
		 
		fader.gameObject.SetActive (true);
		fader.Fade (1, 0, 20);
		
		gameState = 1;
		GenerateLevel (level);
		atLevelTime = levelsInfo.GetLevel (level).time;
		gameTimer = 0;
		progress.SetIcon (0);
		progress.SetProgress (gameTimer);
		pause.SetActive(false);
		isPaused = false;
		Time.timeScale = 1;
		
		spawner.StartSpawn (levelsInfo.GetLevel(level));
		// The level's diff fills the {0} placeholder of the localized "speed" string.
		speedText.Fade (string.Format(Localizator.s ("speed"), levelsInfo.GetLevel (level).diff), 1, 0, 100);
		
		gAnalitycs.LogEvent (new EventHitBuilder().SetEventCategory("Level").SetEventAction("Start").SetEventValue((long)curLevel));
		
	}
	
	public void StopGame() {
		
		gameState = 0;
		clearLevel ();
			
		spawner.StopSpawn ();
		rockets.Clear ();
	}
	
	public void ShowHint1(Transform meteor) {
		// Hint 1 is shown only on the first level (index 0), and hint 2 only on the second.
		if (curLevel==0) {
			tutorial.ShowHint1 (meteor);
		}
	}
	
	public void ShowHint2(Transform spaceman) {
		if (curLevel==1) {
			tutorial.ShowHint2 (spaceman);
		}
	}
	
	/// <summary>
	/// Lives are taken from the last icon backwards. With 3 icons, the first loss animates child 2,
	/// and the third animates child 0 and opens the losing dialog. Later calls do nothing because
	/// livesCnt is already negative.
	/// </summary>
	public void LostLive() {
		--livesCnt;
		if (livesCnt>=0) {
			lives.transform.GetChild(livesCnt).GetComponent<Animator>().Play("LiveGone");
			if (livesCnt == 0) {
				showEndDialog(-1);
			}
		}
	}
	
	private void GenerateLevel(int level) {
		clearLevel();
	}

	private void GenerateItem(GameObject tpl, Vector3 pos) {
		GameObject item = Instantiate(tpl);
		AddToScene (item);
	}
	
	public void clearLevel() {
		foreach (Transform child in spawner.transform) {
			child.gameObject.SetActive (false);
		}
	}
	
	private void AddToScene(GameObject go) {
		go.transform.SetParent (spawner.transform);
	}
	
	/// <summary>
	/// A starsCount of -1 means a loss; otherwise it is the number of lives left, saved through
	/// openLevel. The dialog receives the 1-based level number.
	/// </summary>
	private void showEndDialog(int starsCount) {
		// Setting state 2 makes Update skip both the timer and the end check, so the dialog opens
		// only once.
		gameState = 2;
		clearLevel();
		spawner.StopSpawn ();
		rockets.Clear ();		
		if (starsCount == -1) {
			SoundLose.Play();
			endDialog.Show(false, 0, curLevel+1);
		} else {
			openLevel(curLevel, starsCount);
			SoundVictory.Play();
			endDialog.Show (true, starsCount, curLevel+1);
		}
	}
	
	public void ShowAd() {
		ads.Show (0);
	}
	public void Pause() {
		SoundButton.Play();
		pause.SetActive (true);
		// A timeScale of 0 also stops physics ticks, so falling items freeze along with the timer.
		Time.timeScale = 0;
		isPaused = true;		
	}
	
	public void Continue() {
		SoundButton.Play();
		pause.SetActive (false);
		Time.timeScale = 1;
		isPaused = false;		
	}
}
