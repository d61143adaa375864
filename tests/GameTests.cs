/*
 * These xUnit tests drive GameController through a scripted Engine and Scene. Each test's
 * constructor points PlayerPrefs at a temp file and clears it, sends Console output into a
 * StringWriter, and loads a fresh scene. Tests click named buttons, tap world positions converted
 * to screen pixels, and advance single frames or whole seconds. They then assert on active
 * objects, animator states and counts of logged lines. Parallel runs are disabled because Console
 * output, environment variables and PlayerPrefs are shared by the whole process.
 */
using System;
using System.IO;
using System.Linq;
using Soomla.Store;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One test a job of ../shared/jobs.md, through GameController in the example's scene, then the
/// rules they rest on. Each starts from empty PlayerPrefs and a fresh scene.
/// </summary>
public class GameTests : IDisposable {
	/// <summary>
	/// Replaced on every Restart, so a reference to the old controller must not be kept across one.
	/// </summary>
	private GameController game;
	/// <summary>
	/// Never reset within a test, so Logged counts lines from every start and restart the test
	/// made.
	/// </summary>
	private StringWriter log = new StringWriter();

	public GameTests() {
		// Job14 switches LANG to Russian and restarts, so every test first resets both variables
		// before any scene loads.
		Environment.SetEnvironmentVariable("PLAYERPREFS", Path.Combine(Path.GetTempPath(), "tests-playerprefs.txt"));
		Environment.SetEnvironmentVariable("LANG", "en_US.UTF-8");
		// Ends any scene still running before its preferences are cleared.
		Engine.Quit();
		PlayerPrefs.DeleteAll();
		// Console.SetOut is process-wide; with parallel runs disabled, each test reads only its
		// own writer.
		Console.SetOut(log);
		Restart();
	}

	public void Dispose() {
		Engine.Quit();
	}

	/// <summary>
	/// Keeps PlayerPrefs, so tests call it to check that stars, sound and hints persist across a
	/// fresh scene.
	/// </summary>
	private void Restart() {
		Engine.Quit();
		game = Scene.Load();
		// One frame lets start-up work run before the first assertion.
		Engine.Frame();
	}

	private bool Active(string name) {
		// Any object with the name counts, and only if it and every parent are active.
		return Engine.Objects.Any(go => go.name == name && go.activeInHierarchy);
	}

	private void Click(string name) {
		// Fails the test instead of silently doing nothing when the button is missing, inactive or
		// disabled.
		Assert.True(Scene.Click(name), "no active, enabled button " + name);
		Engine.Frame();
	}

	private int Logged(string text) {
		// Splitting on the text counts non-overlapping hits: "a x b x" split on "x" gives 3
		// pieces, so 2.
		return log.ToString().Split(text).Length - 1;
	}

	private LevelItemController[] Items() {
		// Hidden items stay under the spawner for reuse, so only active ones are counted.
		return game.spawner.gameObject.GetComponentsInChildren<LevelItemController>().Where(i => i.gameObject.activeSelf).ToArray();
	}

	/// <summary>
	/// Runs until an item has fallen below the top-left corner that ignores taps.
	/// </summary>
	private LevelItemController Falling() {
		// Steps one frame at a time with no limit until some active item is below world y 3.
		while (!Items().Any(i => i.transform.position.y < 3)) {
			Engine.Frame();
		}
		return Items().First(i => i.transform.position.y < 3);
	}

	private void Tap(Vector3 world) {
		// Tap takes screen pixels, so the world position goes through the main camera first.
		Vector3 p = Camera.main.WorldToScreenPoint(world);
		Engine.Tap(p.x, p.y);
		Engine.Frame();
	}

	private string[] Lives() {
		// One animator state name per life icon, in child order, such as "LiveHas" or "LiveGone".
		return game.lives.GetComponentsInChildren<Animator>().Select(a => a.state).ToArray();
	}

	private void NoHints() {
		// Marking both hints as already shown keeps tutorial pauses out of tests that don't check
		// them.
		PlayerPrefs.SetInt("isShowedHint1", 1);
		PlayerPrefs.SetInt("isShowedHint2", 1);
	}

	/// <summary>
	/// Plays level 1 from the menu with no items, so it is won with 3 stars after its 10 s.
	/// </summary>
	private void WinLevel1() {
		// A 100 s interval lets nothing spawn before the 10 s run ends, so no life is lost.
		game.levelsInfo.GetLevel(0).interval = 100;
		Click("Play");
		Click("1");
		Engine.Run(11);
	}

	[Fact]
	public void Job1_StartOpensMenuWithAdsAnalyticsMusicAndSoundIcons() {
		Assert.True(Active("menu") && !Active("levels") && !Active("ui"));
		Assert.True(game.adBtn.activeSelf && game.adBtn2.activeSelf);
		// Each count of 1 shows the request happened exactly once at start.
		Assert.Equal(1, Logged("[ads] banner banner-unit requested"));
		Assert.Equal(1, Logged("[ads] interstitial interstitial-unit requested"));
		Assert.Equal(1, Logged("[analytics] session started"));
		Assert.True(game.musicMenu.isPlaying && !game.musicLevel.isPlaying);
		Assert.True(Active("sound_on") && !Active("sound_off"));
	}

	[Fact]
	public void Job2_PlayOpensLevelListBackReturnsAndEveryThirdOpeningShowsSelfAd() {
		Click("Play");
		Assert.True(Active("levels") && !Active("menu"));
		Click("Back");
		Assert.True(Active("menu") && !Active("levels"));
		Click("Play");
		Engine.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.True(Active("menu"));
		// Openings so far came from the Play clicks on the two lines above; the third opening
		// below is the one that shows the ad.
		Assert.Equal(0, Logged("[self ad] shown"));
		Click("Play");
		Assert.Equal(1, Logged("[self ad] shown"));
	}

	[Fact]
	public void Job3_LevelListShowsUnlockedAndLockedIcons() {
		Click("Play");
		Transform[] icons = game.levelsList.content.transform.Cast<Transform>().ToArray();
		Assert.Equal(30, icons.Length);
		Assert.Contains("levels: 1 locked locked", Scene.Show());
		// All but level 1 show the closed sprite and an empty label, and clicking level 2 stays on
		// the list.
		Assert.Equal(29, icons.Count(i => i.GetComponent<Image>().sprite.name == "level_closed" && i.GetChild(1).GetComponent<Text>().text == ""));
		icons[1].GetComponent<Button>().onClick.Invoke();
		Engine.Frame();
		Assert.True(Active("levels") && !Active("ui"));
		Click("1");
		Assert.True(Active("ui") && !Active("levels"));
	}

	[Fact]
	public void Job4_LevelFadesInShowsDifficultyFillsProgressLaunchesItemsAndTapExplodesOne() {
		NoHints();
		game.progress.icons = new Sprite[0];
		Click("Play");
		Click("1");
		// With no icon to set only the icon hides, not the bar.
		Assert.True(Active("progress") && !Active("progress_icon"));
		Text speed = game.speedText.GetComponent<Text>();
		Assert.True(Active("fader") && speed.enabled && speed.text == "Difficulty 2%");
		// Timing trace: no item at 0.6 s, one by 0.8 s, three by 2.3 s, when the difficulty text
		// and fader are off.
		Engine.Run(0.6f);
		Assert.Empty(Items());
		Engine.Run(0.2f);
		Assert.Single(Items());
		Engine.Run(1.5f);
		Assert.Equal(3, Items().Length);
		Assert.False(speed.enabled);
		Assert.False(game.fader.GetComponent<SpriteRenderer>().enabled);
		Image fill = game.progress.transform.GetChild(1).GetComponent<Image>();
		// Checked after about 2.3 s of level 1.
		Assert.InRange(fill.fillAmount, 0.2f, 0.25f);
		LevelItemController first = Items().OrderBy(i => i.transform.position.y).First();
		Tap(first.transform.position);
		Engine.Run(0.3f);
		Assert.Equal("Explosion1", first.GetComponent<Animator>().state);
		Assert.Equal(1, Logged("[sound] explosion"));
		Engine.Run(0.5f);
		Assert.False(first.gameObject.activeSelf);
		Assert.Equal(new[] {"LiveHas", "LiveHas", "LiveHas"}, Lives());
	}

	[Fact]
	public void Job5_LandedMeteorAndShotAstronautCostLivesAndTheLastOpensLoseDialog() {
		NoHints();
		// At 100, the item that falls is an astronaut, so shooting it costs the third life.
		game.levelsInfo.GetLevel(0).spaceman = 100;
		Click("Play");
		Click("1");
		Tap(Falling().transform.position);
		Engine.Run(0.7f);
		Assert.Equal(new[] {"LiveHas", "LiveHas", "LiveGone"}, Lives());
		game.levelsInfo.GetLevel(0).spaceman = 0;
		Click("Pause");
		Click("Levels");
		Click("1");
		// With no astronauts, 20 s lets meteors land until all three lives are gone.
		Engine.Run(20);
		Assert.True(game.endDialog.gameObject.activeSelf);
		Assert.True(game.endDialog.repeatBtn.activeSelf && !game.endDialog.nextBtn.activeSelf);
		Assert.Equal(1, Logged("[sound] lose"));
		Assert.Equal(new[] {"LiveGone", "LiveGone", "LiveGone"}, Lives());
	}

	[Fact]
	public void Job6_WinOpensDialogWithStarsUnlocksNextAndKeepsItAfterRestart() {
		NoHints();
		// The dialog opens a further second after the tap, not at the tap itself.
		game.levelsInfo.GetLevel(0).interval = 9;
		Click("Play");
		Click("1");
		Tap(Falling().transform.position);
		Assert.False(game.endDialog.gameObject.activeSelf);
		Engine.Run(1);
		Assert.True(game.endDialog.gameObject.activeSelf && game.endDialog.nextBtn.activeSelf && game.endDialog.shareBtn.activeSelf);
		Assert.Equal("stars3", game.endDialog.starsImg.sprite.name);
		Assert.Equal(1, Logged("[sound] victory"));
		Restart();
		Click("Play");
		// After Restart the list still shows three stars and level 2 open, so both are read from
		// PlayerPrefs.
		Assert.Contains("levels: 1(stars3) 2 locked", Scene.Show());
	}

	[Fact]
	public void Job7_NextRepeatAndLevelsAfterTheDialogAndInterstitialOnEveryThirdFromTheFifth() {
		WinLevel1();
		Click("Next");
		Assert.Equal(1, Logged("[analytics] event Level/Start//1"));
		Click("Pause");
		Click("Levels");
		Assert.True(Active("levels"));
		Click("1");
		// Each pass loses three lives, waits 0.6 s for the lose dialog, records whether an
		// interstitial appeared, then repeats. Pass n is dialog n+1.
		int[] shownAt = Enumerable.Range(1, 11).Where(dialog => {
			game.LostLive();
			game.LostLive();
			game.LostLive();
			int before = Logged("interstitial-unit shown");
			Engine.Run(0.6f);
			bool shown = Logged("interstitial-unit shown") > before;
			Click("Repeat");
			return shown;
		}).ToArray();
		// The won dialog of WinLevel1 was the first.
		Assert.Equal(new[] {4, 7, 10}, shownAt);
		// 13 starts of level index 0: one in WinLevel1, one after Levels, and eleven repeats.
		Assert.Equal(13, Logged("[analytics] event Level/Start//0"));
		Assert.True(Active("ui") && !game.endDialog.gameObject.activeSelf);
	}

	[Fact]
	public void Job8_PauseStopsTimeAndItemsContinueResumesAndBackKeyContinuesOrLeaves() {
		NoHints();
		Click("Play");
		Click("1");
		Engine.Run(1);
		Click("Pause");
		Vector3 at = Items()[0].transform.position;
		Engine.Run(1);
		// timeScale 0 freezes items: the position sampled after pausing is unchanged a second
		// later.
		Assert.True(Active("pause") && Time.timeScale == 0 && Items()[0].transform.position == at);
		Click("Continue");
		Engine.Run(0.1f);
		Assert.True(!Active("pause") && Items()[0].transform.position != at);
		Click("Pause");
		// Escape while paused continues the level; a second Escape after one more frame leaves it
		// for the level list.
		Engine.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.True(!game.isPaused && Time.timeScale == 1 && Active("ui"));
		Engine.Frame();
		Engine.Press(KeyCode.Escape);
		Engine.Frame();
		Assert.True(Active("levels") && !Active("ui"));
	}

	[Fact]
	public void Job9_FirstMeteorAndFirstAstronautShowHintsAndTheMeteorHintFires() {
		Click("Play");
		Click("1");
		// 3.5 s brings the first meteor low enough for its hint, which pauses the game.
		Engine.Run(3.5f);
		Assert.True(Active("tutorial") && game.isPaused);
		Assert.Equal("Shot in meteors to defeat the planet!", game.tutorial.hintText.text);
		LevelItemController meteor = Items().OrderBy(i => i.transform.position.y).First();
		Click("Hint");
		Engine.Run(0.3f);
		Assert.Equal("Explosion1", meteor.GetComponent<Animator>().state);
		// Zero astronauts at the start, then 100 after 0.7 s, so the first astronaut comes later
		// and gets its own hint without the hand.
		game.levelsInfo.GetLevel(1).spaceman = 0;
		game.StartGame(1);
		Engine.Run(0.7f);
		game.levelsInfo.GetLevel(1).spaceman = 100;
		Engine.Run(3.5f);
		Assert.True(Active("tutorial") && game.isPaused && !Active("hand"));
		Assert.Equal("Don't shot in spaceman!", game.tutorial.hintText.text);
	}

	[Fact]
	public void Job10_SoundButtonMutesEverySoundSwapsIconsAndIsKept() {
		Click("Sound");
		Assert.True(Active("sound_off") && !Active("sound_on"));
		Assert.All(game.sounds.GetComponentsInChildren<AudioSource>(), s => Assert.True(s.mute));
		Restart();
		// Mute state comes back from PlayerPrefs after Restart.
		Assert.True(Active("sound_off") && game.SoundButton.mute);
		Click("Sound");
		Assert.True(Active("sound_on") && !Active("sound_off"));
		Assert.All(game.sounds.GetComponentsInChildren<AudioSource>(), s => Assert.False(s.mute));
	}

	[Fact]
	public void Job11_NoAdsIsAskedUnpaidRestoredAndOnlyACompletedOrOwnedPurchaseRemovesAds() {
		Click("NoAds");
		Click("Restore");
		Assert.Equal(1, Logged("[store] purchase of no_ads asked"));
		Assert.Equal(1, Logged("[store] restore asked"));
		Assert.True(game.adBtn.activeSelf && game.adBtn2.activeSelf);
		// A completed purchase removes ads even with an empty payload.
		game.OnItemPurchased(InApps.NO_ADS_LTVG, "");
		Assert.True(!game.adBtn.activeSelf && !game.adBtn2.activeSelf);
		Assert.Equal(1, Logged("[ads] banner banner-unit hidden"));
		// Owning the item hides ads at start, and the banner count stays at the 1 logged by the
		// first start; finally takes the item back so later tests start without it.
		StoreInventory.GiveItem("no_ads", 1);
		try {
			Restart();
			Assert.False(game.adBtn.activeSelf || game.adBtn2.activeSelf);
			Assert.Equal(1, Logged("[ads] banner banner-unit requested"));
		} finally {
			StoreInventory.TakeItem("no_ads", 1);
		}
	}

	[Fact]
	public void Job12_ShareHandsTheLogoPngWithLocalisedTitleAndText() {
		WinLevel1();
		Click("Share");
		string path = Path.Combine(Path.GetTempPath(), "share.png");
		Assert.Equal(1, Logged("[share] " + path + " \"Star Attack. Planet Defence\" \"Help to defend Earth form space attack!\""));
		// The first four bytes are the standard PNG signature.
		Assert.Equal(new byte[] {0x89, (byte)'P', (byte)'N', (byte)'G'}, File.ReadAllBytes(path).Take(4));
	}

	[Fact]
	public void Job13_MoreGamesOpensTheStorePage() {
		Click("MoreGames");
		Assert.Equal(1, Logged("[browser] opens https://play.google.com/store/apps/developer?id=Selrarel"));
	}

	[Fact]
	public void Job14_RussianSystemLanguageGivesRussianTextsAndArt() {
		// Set before Restart so the new scene picks the Russian texts.
		Environment.SetEnvironmentVariable("LANG", "ru_RU.UTF-8");
		Restart();
		NoHints();
		Click("Play");
		Click("1");
		Assert.Equal("logo_ru", Engine.Objects.First(go => go.name == "logo").GetComponent<Image>().sprite.name);
		Assert.Equal("Уровни", game.levels.GetComponentsInChildren<Text>()[0].text);
		Assert.Equal("Сложность 2%", game.speedText.GetComponent<Text>().text);
	}

	[Fact]
	public void Job15_QuitStopsTheStoreServiceAndClosingEndsTheSession() {
		Click("Quit");
		Assert.Equal(1, Logged("[store] billing service stopped"));
		Engine.Quit();
		Assert.Equal(1, Logged("[analytics] session stopped"));
	}

	[Fact]
	public void OpenLevelUnlocksTheNextAndKeepsTheBestStarsUpToThree() {
		// Trace: level 0 with 5 stars keeps 3, a later 1 doesn't lower it, and level 4 with 2
		// opens up to 6 levels.
		game.openLevel(0, 5);
		game.openLevel(0, 1);
		game.openLevel(4, 2);
		game.openLevel(1, 1);
		Assert.Equal(6, game.openedLevel());
		Assert.Equal(3, game.openedLevelStatus(0));
		Assert.Equal(1, game.openedLevelStatus(1));
		Assert.Equal(2, game.openedLevelStatus(4));
	}

	[Fact]
	public void StarsAreTheLivesLeftAndLossesAfterDefeatAreIgnored() {
		game.levelsInfo.GetLevel(0).interval = 100;
		Click("Play");
		Click("1");
		// Losing one life before the 10 s run ends gives 2 stars.
		game.LostLive();
		Engine.Run(10.5f);
		Assert.Equal(2, game.openedLevelStatus(0));
		Click("Levels");
		Click("1");
		// Five losses log only one lose sound, so losses after defeat change nothing.
		for (int i = 0; i < 5; i++) {
			game.LostLive();
		}
		Assert.Equal(1, Logged("[sound] lose"));
	}

	[Fact]
	public void TapsInTheTopLeftCornerFireNothing() {
		NoHints();
		Click("Play");
		Click("1");
		Engine.Run(0.8f);
		LevelItemController item = Items()[0];
		// At z 10 the item sits under screen pixel (30, 780) in the ignored corner; at x 60 the
		// same tap fires one rocket.
		item.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(30, 780, 10));
		Engine.Tap(30, 780);
		Engine.Frame();
		Assert.DoesNotContain(game.rockets.gameObject.GetComponentsInChildren<Rocket>(), r => r.gameObject.activeSelf);
		item.transform.position = Camera.main.ScreenToWorldPoint(new Vector3(60, 780, 10));
		Engine.Tap(60, 780);
		Engine.Frame();
		Assert.Single(game.rockets.gameObject.GetComponentsInChildren<Rocket>(), r => r.gameObject.activeSelf);
	}

	[Fact]
	public void SpawnerAimsOneRocketAnItemAndReusesHiddenItems() {
		NoHints();
		Click("Play");
		Click("1");
		LevelItemController item = Falling();
		Tap(item.transform.position);
		Assert.Single(game.rockets.gameObject.GetComponentsInChildren<Rocket>(), r => r.gameObject.activeSelf);
		// The targeted item is no longer returned as nearest, so a second tap can't aim at it.
		Assert.NotSame(item.gameObject, game.spawner.FindNearest(item.transform.position));
		Engine.Run(0.7f);
		Assert.False(item.gameObject.activeSelf);
		// The hidden item comes back within 0.7 s with no new children, so items are reused.
		int made = game.spawner.transform.childCount;
		Engine.Run(0.7f);
		Assert.True(item.gameObject.activeSelf);
		Assert.Equal(made, game.spawner.transform.childCount);
	}

	[Fact]
	public void NextAfterTheLastLevelGoesToTheMenu() {
		// Index 29 is the last of the 30 levels.
		game.StartGame(29);
		game.GoNextLevel();
		Assert.True(Active("menu") && !Active("ui"));
	}

	[Fact]
	public void HintsShowOncePerInstall() {
		Click("Play");
		Click("1");
		Engine.Run(3.5f);
		Click("Hint");
		// Hints already shown are stored in PlayerPrefs, so after Restart neither the tutorial nor
		// the pause returns.
		Restart();
		Click("Play");
		Click("1");
		Engine.Run(3.5f);
		Assert.False(Active("tutorial") || game.isPaused);
	}
}
