// The engine's part: the scene as the editor would have laid it out, built in code, and the
// commands a player types (see Program.cs). Art is blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static class Scene {
	/// <summary>
	/// Set by Load. The button lambdas read this field when they are clicked, not when they are
	/// made, so buttons built before the camera still reach the GameController.
	/// </summary>
	public static GameController game;

	/// <summary>
	/// Lays out the scene; objects are made in the order their Awake and Start run.
	/// </summary>
	public static GameController Load () {
		// Root of all UI, sized to the screen (560 by 800 here). A null parent leaves it at the
		// top of the hierarchy.
		GameObject canvas = Ui ("Canvas", null, Screen.width, Screen.height);

		// Active at load and made before the camera: started before GameController hides it.
		GameObject ui = Ui ("ui", canvas);
		GameObject bar = Ui ("progress", ui, 400, 20);
		Img ("progress_back", bar, Art ("bar_back"));
		Image fill = Img ("progress_fill", bar, null);
		Img ("progress_icon", bar, null);
		ProgressBar progress = bar.AddComponent<ProgressBar> ();
		progress.goodProgress = Art ("bar_good");
		progress.badProgress = Art ("bar_bad");
		progress.icons = new Sprite[] {Art ("planet_icon")};
		// Img makes every image 100 by 100, so the fill is resized to the bar's 400 by 20. The
		// back and the icon keep the default size.
		fill.GetComponent<RectTransform> ().sizeDelta = new Vector2 (400, 20);
		GameObject lives = Ui ("lives", ui);
		for (int i = 1; i <= 3; i++) {
			// Three lives, named life1 to life3. Each has an Animator with no clips, so Play on it
			// only records a state name.
			Img ("life" + i, lives, Art ("life")).gameObject.AddComponent<Animator> ();
		}
		TextFader speedText = Txt ("speedText", ui, "").gameObject.AddComponent<TextFader> ();
		// Pause sits under ui itself. Continue, Levels and Menu sit under the pause panel, so they
		// count as active only while both pause and ui are active.
		Btn ("Pause", ui, () => game.Pause ());
		GameObject pause = Ui ("pause", ui);
		Btn ("Continue", pause, () => game.Continue ());
		Btn ("Levels", pause, () => game.GoLevels ());
		Btn ("Menu", pause, () => game.GoMenu ());

		// The fader is a world sprite, not UI. With orthographicSize 5 and an 800-pixel screen, a
		// unit is 80 pixels, so 7 by 10 units covers 560 by 800, the whole screen. Alpha 0 keeps
		// it clear at load.
		GameObject fader = new GameObject ("fader");
		SpriteRenderer faderSprite = fader.AddComponent<SpriteRenderer> ();
		faderSprite.sprite = Art ("fader", 7, 10);
		faderSprite.color = new Color (1, 1, 1, 0);
		fader.AddComponent<FaderController> ();

		GameObject camera = new GameObject ("Main Camera");
		// At z -10 the camera looks at the origin, so world (0, 0) falls on screen pixel (280,
		// 400).
		camera.transform.position = new Vector3 (0, 0, -10);
		camera.AddComponent<Camera> ();
		// The components on the camera are added in this order, and within a frame Awake and Start
		// run over them in the same order.
		game = camera.AddComponent<GameController> ();
		AdmobAdvertisments ads = camera.AddComponent<AdmobAdvertisments> ();
		ads.bannerId = "banner-unit";
		ads.interId = "interstitial-unit";
		camera.AddComponent<GoogleAnalyticsV3> ();
		// The 2 by 2 size is not used. LoadImage keeps the bytes of the embedded logo, which
		// Sharer gets as its logo.
		Texture2D logo = new Texture2D (2, 2);
		logo.LoadImage (Logo ());
		camera.AddComponent<Sharer> ().logo = logo;
		game.selfAd = camera.AddComponent<SelfAdSystem> ();

		// Unlike tutorial, the menu, levels and dialog panels are left active here.
		GameObject menu = Ui ("menu", canvas);
		LocalizeImage logoImage = Img ("logo", menu, null).gameObject.AddComponent<LocalizeImage> ();
		logoImage.engSprite = Art ("logo_en");
		logoImage.ruSprite = Art ("logo_ru");
		Btn ("Play", menu, () => game.GoLevels ());
		GameObject sound = Btn ("Sound", menu, () => game.ClickSound ());
		// The Sound button's own children show its two states, and each array holds one object.
		game.sound_on = new GameObject[] {Img ("sound_on", sound, Art ("sound_on")).gameObject};
		game.sound_off = new GameObject[] {Img ("sound_off", sound, Art ("sound_off")).gameObject};
		// Both NoAds buttons reach the same BuyAd: one is on the menu and one on the levels page.
		game.adBtn = Btn ("NoAds", menu, () => game.BuyAd ());
		Btn ("Restore", menu, () => game.RestoreTransactions ());
		Btn ("MoreGames", menu, () => game.MoreGames ());
		Btn ("Quit", menu, () => game.Quit ());

		GameObject levels = Ui ("levels", canvas);
		Txt ("title", levels, "").gameObject.AddComponent<LocalizeText> ().text = "levels";
		Btn ("Back", levels, () => game.GoMenu ());
		game.adBtn2 = Btn ("NoAds2", levels, () => game.BuyAd ());
		// The list spans the screen width and is 600 pixels tall; view and content sit inside it.
		GameObject list = Ui ("list", levels, Screen.width, 600);
		list.AddComponent<ScrollRect> ();
		LevelListController levelsList = list.AddComponent<LevelListController> ();
		levelsList.game = game;
		levelsList.view = Ui ("view", list, Screen.width, 600);
		levelsList.content = Ui ("content", levelsList.view);
		// levIcon is the template for level icons: it is parented to the canvas, made inactive and
		// given no click action. Its first child is the stars image and its second the number
		// text. Click and Show read GetChild(0) and GetChild(1), so the two lines below must keep
		// this order.
		levelsList.levIcon = Btn ("level", canvas, null);
		levelsList.levIcon.SetActive (false);
		Img ("stars", levelsList.levIcon, null);
		Txt ("number", levelsList.levIcon, "").gameObject.AddComponent<FontFitter> ();
		levelsList.openedSprite = Art ("level_open");
		levelsList.closedSprite = Art ("level_closed");
		levelsList.star1Sprite = Art ("stars1");
		levelsList.star2Sprite = Art ("stars2");
		levelsList.star3Sprite = Art ("stars3");

		GameObject dialog = Ui ("dialog", canvas);
		// Playing WinShow calls Finished on the dialog's components after 0.5 seconds of game
		// time.
		dialog.AddComponent<Animator> ().clips.Add (new AnimationClip ("WinShow", 0.5f, "Finished"));
		WinMenuController endDialog = dialog.AddComponent<WinMenuController> ();
		endDialog.levels = levelsList;
		endDialog.icon = Img ("icon", dialog, null);
		endDialog.icon2 = Img ("icon2", dialog, null);
		endDialog.starsImg = Img ("stars", dialog, null);
		endDialog.nextBtn = Btn ("Next", dialog, () => game.GoNextLevel ());
		endDialog.repeatBtn = Btn ("Repeat", dialog, () => game.RepeatGame ());
		endDialog.shareBtn = Btn ("Share", dialog, () => game.Share ());
		Btn ("Levels", dialog, () => game.GoLevels ());
		endDialog.winIconBg = Art ("win_bg");
		endDialog.winIcon = Art ("win_en");
		endDialog.winIconRu = Art ("win_ru");
		endDialog.looseIcon = Art ("lose_en");
		endDialog.looseIconRu = Art ("lose_ru");
		// The dialog shows the same star sprites as the level list.
		endDialog.star1Sprite = levelsList.star1Sprite;
		endDialog.star2Sprite = levelsList.star2Sprite;
		endDialog.star3Sprite = levelsList.star3Sprite;

		GameObject hint = Ui ("tutorial", ui);
		TutorialController tutorial = hint.AddComponent<TutorialController> ();
		tutorial.game = game;
		tutorial.hand = Img ("hand", hint, Art ("hand")).GetComponent<RectTransform> ();
		tutorial.hintText = Txt ("hint", hint, "");
		Btn ("Hint", hint, () => tutorial.Click ());
		// Deactivated only after its fields are set. Because it is inactive at the first frame,
		// its Awake waits until it is activated.
		hint.SetActive (false);

		GameObject sounds = new GameObject ("sounds");
		Dictionary<string, AudioSource> audio = new[] {"music_menu", "music_level", "button", "lose", "victory", "explosion", "wheeze", "earth_explosion", "rocket_flight"}.ToDictionary (n => n, n => {
			GameObject go = new GameObject (n);
			go.transform.SetParent (sounds.transform);
			return go.AddComponent<AudioSource> ();
		});
		// Only the two music tracks loop; every effect plays once.
		audio["music_menu"].loop = audio["music_level"].loop = true;

		Spawner spawner = new GameObject ("spawner").AddComponent<Spawner> ();
		spawner.game = game;
		// The meteor template also gets an IdleMeteor clip with no event. The spaceman has only
		// the two explosion clips that Item adds.
		spawner.meteor = Item ("meteor", audio, new AnimationClip ("IdleMeteor", 1, null));
		spawner.spaceman = Item ("spaceman", audio);

		// The rocket is 0.3 by 0.8 world units, which is 24 by 64 pixels on this screen.
		GameObject rocket = Sprite2D ("rocket", Art ("rocket", 0.3f, 0.8f));
		Rocket flight = rocket.AddComponent<Rocket> ();
		flight.controller = game;
		flight.flight_sound = audio["rocket_flight"];
		// The flame is a child of the rocket, so it is copied along with it. RocketExplode calls
		// Hide on the flame's components after 0.3 seconds.
		GameObject flame = new GameObject ("flame");
		flame.transform.SetParent (rocket.transform);
		flame.AddComponent<Animator> ().clips.Add (new AnimationClip ("RocketExplode", 0.3f, "Hide"));
		flame.AddComponent<RocketHide> ();
		// The rocket is kept inactive as a template; Rockets gets it as the only entry of its
		// template array.
		rocket.SetActive (false);
		Rockets rockets = new GameObject ("rockets").AddComponent<Rockets> ();
		rockets.controller = game;
		rockets.rockets_template = new GameObject[] {rocket};

		// Program calls Frame only after Load returns, and Awake and Start run in that frame, so
		// these references are in place before any of them runs.
		game.ui = ui;
		game.menu = menu;
		game.levels = levels;
		game.lives = lives;
		game.pause = pause;
		game.endDialog = endDialog;
		game.fader = fader.GetComponent<FaderController> ();
		game.spawner = spawner;
		game.rockets = rockets;
		game.speedText = speedText;
		game.levelsList = levelsList;
		game.progress = progress;
		game.shareImage = Ui ("shareImage", dialog).GetComponent<RectTransform> ();
		game.sounds = sounds;
		game.tutorial = tutorial;
		game.musicMenu = audio["music_menu"];
		game.musicLevel = audio["music_level"];
		game.SoundButton = audio["button"];
		game.SoundLose = audio["lose"];
		game.SoundVictory = audio["victory"];
		return game;
	}

	/// <summary>
	/// An inactive template of a falling item.
	/// </summary>
	private static GameObject Item (string name, Dictionary<string, AudioSource> sounds, params AnimationClip[] clips) {
		// Items are 1 by 1 world unit (80 by 80 pixels), with a sprite named after the template.
		GameObject go = Sprite2D (name, Art (name, 1, 1));
		Animator animator = go.AddComponent<Animator> ();
		animator.clips.AddRange (clips);
		// Both explosion clips call Hide on the item's components after 0.5 seconds.
		animator.clips.Add (new AnimationClip ("Explosion1", 0.5f, "Hide"));
		animator.clips.Add (new AnimationClip ("FinExplosion", 0.5f, "Hide"));
		LevelItemController item = go.AddComponent<LevelItemController> ();
		item.game = item.controller = game;
		item.origSprite = go.GetComponent<SpriteRenderer> ().sprite;
		item.explosion_sound = sounds["explosion"];
		item.wheeze_sound = sounds["wheeze"];
		item.earth_explosion = sounds["earth_explosion"];
		// Kept inactive so the frame loop never wakes the template itself; Spawner copies it with
		// Instantiate.
		go.SetActive (false);
		return go;
	}

	private static GameObject Sprite2D (string name, Sprite sprite) {
		GameObject go = new GameObject (name);
		go.AddComponent<SpriteRenderer> ().sprite = sprite;
		return go;
	}

	/// <summary>
	/// Each call makes a new placeholder, 1 by 1 unless a size is given. Show tells sprites apart
	/// by name only.
	/// </summary>
	private static Sprite Art (string name, float width = 1, float height = 1) {
		return new Sprite (name, width, height);
	}

	private static byte[] Logo () {
		using (System.IO.MemoryStream bytes = new System.IO.MemoryStream ()) {
			// Reads the whole embedded logo.png into memory.
			typeof (Scene).Assembly.GetManifestResourceStream ("logo.png").CopyTo (bytes);
			return bytes.ToArray ();
		}
	}

	/// <summary>
	/// Every UI object has a RectTransform, 100 by 100 unless a size is given. A null parent makes
	/// it a root.
	/// </summary>
	private static GameObject Ui (string name, GameObject parent, float width = 100, float height = 100) {
		GameObject go = new GameObject (name, typeof (RectTransform));
		go.GetComponent<RectTransform> ().sizeDelta = new Vector2 (width, height);
		go.transform.SetParent (parent == null ? null : parent.transform);
		return go;
	}

	private static Image Img (string name, GameObject parent, Sprite sprite) {
		Image image = Ui (name, parent).AddComponent<Image> ();
		image.sprite = sprite;
		return image;
	}

	private static Text Txt (string name, GameObject parent, string text) {
		Text t = Ui (name, parent).AddComponent<Text> ();
		t.text = text;
		return t;
	}

	private static GameObject Btn (string name, GameObject parent, UnityAction click) {
		// A button is an image whose sprite has the button's name, plus a Button. A null click
		// adds no listener, as for the level icon template.
		GameObject go = Img (name, parent, Art (name)).gameObject;
		Button button = go.AddComponent<Button> ();
		if (click != null) {
			button.onClick.AddListener (click);
		}
		return go;
	}

	private static IEnumerable<GameObject> Active () {
		// Objects come in creation order, so Click and Show see earlier-made objects first.
		// activeInHierarchy also checks every parent.
		return Engine.Objects.Where (go => go.activeInHierarchy);
	}

	/// <summary>
	/// Presses the active, enabled button named name; a number names a level icon.
	/// </summary>
	public static bool Click (string name) {
		// Takes the first match in creation order. A match is either an active, enabled button
		// with exactly that name, or a level icon (a direct child of the list content) whose
		// number text, its second child, reads the name. With the pause panel and the end dialog
		// both open, "Levels" presses the pause panel's button, because it was made first.
		Button button = Active ().Select (go => go.GetComponent<Button> ()).FirstOrDefault (b => b != null && b.isActiveAndEnabled && (b.name == name || (b.transform.parent == game.levelsList.content.transform && b.transform.GetChild (1).GetComponent<Text> ().text == name)));
		if (button == null) {
			return false;
		}
		// Runs every listener; the return value only tells whether a button was found.
		button.onClick.Invoke ();
		return true;
	}

	/// <summary>
	/// What is on screen: the active panels, texts, sprites with their screen positions, the
	/// images, the level icons and the buttons.
	/// </summary>
	public static string Show () {
		List<string> panels = new List<string> (), texts = new List<string> (), sprites = new List<string> (), images = new List<string> (), icons = new List<string> (), buttons = new List<string> ();
		// Panels are reported in creation order, not in the order of this array.
		GameObject[] panelObjects = {game.menu, game.levels, game.ui, game.pause, game.endDialog.gameObject, game.tutorial.gameObject};
		foreach (GameObject go in Active ()) {
			Text text = go.GetComponent<Text> ();
			SpriteRenderer sr = go.GetComponent<SpriteRenderer> ();
			Image image = go.GetComponent<Image> ();
			Animator animator = go.GetComponent<Animator> ();
			Button button = go.GetComponent<Button> ();
			// True for the stars and number inside a level icon. Their text and image go into the
			// icon's entry, not into texts or images.
			bool inIcon = go.transform.parent != null && go.transform.parent.parent == game.levelsList.content.transform;
			if (panelObjects.Contains (go)) {
				panels.Add (go.name);
			}
			if (text != null && text.enabled && text.text != "" && !inIcon) {
				texts.Add (go.name + " \"" + text.text + "\"");
			}
			if (sr != null && sr.enabled) {
				// With the camera at (0, 0, -10), an object at world (1, 2) prints as 360 560,
				// since each unit is 80 pixels from the centre (280, 400).
				Vector3 p = Camera.main.WorldToScreenPoint (go.transform.position);
				sprites.Add (sr.sprite.name + " " + Math.Round (p.x) + " " + Math.Round (p.y) + (animator != null && animator.state != null ? "(" + animator.state + ")" : ""));
			}
			// A level icon prints "locked" when its button is disabled. Otherwise it prints its
			// number, plus the star sprite when the stars image is enabled, e.g. 4(stars2).
			if (go.transform.parent == game.levelsList.content.transform) {
				Image stars = go.transform.GetChild (0).GetComponent<Image> ();
				icons.Add (button.enabled ? go.transform.GetChild (1).GetComponent<Text> ().text + (stars.enabled ? "(" + stars.sprite.name + ")" : "") : "locked");
			} else if (button != null && button.enabled) {
				buttons.Add (go.name);
			} else if (image != null && image.enabled && image.sprite != null && !inIcon) {
				// An Animator that has never played has a null state, so a life prints as
				// life1=life().
				images.Add (go.name + "=" + image.sprite.name + (animator != null ? "(" + animator.state + ")" : ""));
			}
		}
		// The levels line appears only while level icons are active.
		return "panels: " + string.Join (", ", panels) + "\ntexts: " + string.Join (", ", texts) + "\nsprites: " + string.Join (", ", sprites)
			+ "\nimages: " + string.Join (", ", images) + (icons.Count > 0 ? "\nlevels: " + string.Join (" ", icons) : "") + "\nbuttons: " + string.Join (", ", buttons);
	}
}
