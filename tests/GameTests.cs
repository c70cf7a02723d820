/*
 * Runs the game through Host.Do command lines just as typed input would, then checks what Find
 * returns, component values, PlayerPrefs and how often text appears in the captured console
 * output. Each test starts from the constructor, which redirects output, clears PlayerPrefs,
 * resets time scale and audio pause and restarts the host, so each test begins on the main menu.
 * Timings are counted in 1/32 s frames: a wait of S seconds runs S × 32 frames, and any other
 * command adds one frame.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time over the engine's static state.
public class GameTests {
	/// <summary>
	/// Collects everything from the constructor on, so counts include the messages of startup.
	/// </summary>
	StringWriter output = new StringWriter();

	public GameTests() {
		Console.SetOut(output);
		PlayerPrefs.DeleteAll();
		Time.timeScale = 1;
		AudioListener.pause = false;
		Host.Start();
	}

	static void Do(params string[] lines) {
		foreach (var line in lines)
			Host.Do(line);
	}

	static bool Shown(string name) => GameObject.Find(name) != null;
	static LevelManager Manager => GameObject.Find("GameController").GetComponent<LevelManager>();
	static float Forks => GameObject.Find("Forks").transform.localPosition.y;
	/// <summary>
	/// Escaped, so the text counts literally, and dots and question marks in URLs match only
	/// themselves.
	/// </summary>
	int Count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

	// Loads mission n as OnNextLevel does.
	static void Mission(int n) {
		Preferences.Instance.Level = n;
		Application.LoadLevel("Loading");
		// This one frame builds the Loading scene and runs only Awake on it; Start and Update come
		// with the next command.
		Engine.Frame();
	}

	[Fact]
	public void StartForwardsFromSplashToMainMenu() {
		Assert.Equal("MainMenu", Application.loadedLevelName);
		// The constructor's Host.Start already ran the three frames, logging the splash screen
		// once.
		Assert.Equal(1, Count("GA screen: Splash"));
	}

	[Fact]
	public void MainMenuOpensOnItsPanelAndPlayShowsLevelSelect() {
		Preferences.Instance.RateUs = 2;
		Time.timeScale = 0;
		AudioListener.pause = true;
		Screen.sleepTimeout = 0;
		// Odd values are left behind and the host restarted, so the menu's start-up is seen
		// putting back time scale 1, no audio pause, RateUs 0 and no screen sleep.
		Host.Start();
		Assert.True(Shown("MainPanel") && !Shown("LevelSelect") && !Shown("ExitDialog"));
		Assert.Equal((1f, false, 0, SleepTimeout.NeverSleep), (Time.timeScale, AudioListener.pause, Preferences.Instance.RateUs, Screen.sleepTimeout));
		Do("Canvas Play");
		Assert.True(Shown("LevelSelect") && !Shown("MainPanel"));
		Assert.Equal(1, Count("GA event: Button Hit / Play"));
		Do("Canvas Back");
		Assert.True(Shown("MainPanel") && !Shown("LevelSelect"));
		// btnBackToMenu is a second way back from level select.
		Do("Canvas Play", "Canvas btnBackToMenu");
		Assert.True(Shown("MainPanel") && !Shown("LevelSelect"));
	}

	[Fact]
	public void ExitDialogOpensOnExitOrEscapeAndYesQuits() {
		// The key is down only for the frame that this command runs.
		Do("key Escape");
		Assert.True(Shown("ExitDialog"));
		Do("Canvas NoExit");
		Assert.False(Shown("ExitDialog"));
		Do("Canvas Exit");
		Assert.True(Shown("ExitDialog"));
		Do("Canvas YesExit");
		Assert.True(Engine.quit);
	}

	[Fact]
	public void StoreLinksOpenTheirPagesAndLog() {
		Do("Canvas MoreFun", "Canvas Rate");
		Mission(1);
		Do("GameController MoreFun");
		// The developer page opens twice, once from the menu and once from the mission's
		// GameController; the details page opens once.
		Assert.Equal(2, Count("OpenURL https://play.google.com/store/apps/developer?id="));
		Assert.Equal(1, Count("OpenURL https://play.google.com/store/apps/details?id="));
		Assert.Equal((2, 1), (Count("GA event: Button Hit / More Fun"), Count("GA event: Button Hit / Rate Us")));
	}

	[Fact]
	public void LevelSelectLocksLevelsFromLevelUnlockAndStartsTheChosenOne() {
		Preferences.Instance.LevelUnlock = 3;
		// Restarts because the constructor built the menu while LevelUnlock was 1; with 3, buttons
		// 1 to 3 stay enabled and buttons 4 to 8 show the lock sprite.
		Host.Start();
		var selection = GameObject.Find("Canvas").GetComponent<LevelSelection>();
		for (int i = 0; i < 8; i++) {
			var image = selection.selectionButtons[i].transform.FindChild("Lock").GetComponent<Image>();
			Assert.Equal(i < 3, selection.selectionButtons[i].enabled);
			Assert.Equal(i >= 3, image.enabled && image.sprite == selection.lockSprite);
		}
		// Arg converts "3" to the parameter type of LevelsCommon.
		Do("Canvas Play", "Canvas LevelsCommon 3");
		Assert.Equal((3, "Loading"), (Preferences.Instance.Level, Application.loadedLevelName));
		Assert.True(Shown("Level3"));
		Assert.Equal(1, Count("Activity indicator on"));
		Assert.Equal(1, Count("GA event: Button Hit / Level 3"));
	}

	[Fact]
	public void MissionSetUpPlacesTheCraneForLevelFive() {
		Mission(5);
		var camera = GameObject.Find("Camera");
		Assert.True(Shown("CraneControls") && Shown("Crane") && Shown("Level5") && !Shown("Level1"));
		Assert.False(Shown("LifterControls") || Shown("Lifter") || Shown("ShipControls"));
		Assert.True(camera.GetComponent<RCCCameraOrbit>().enabled && !camera.GetComponent<RCCCarCamera>().enabled);
		Assert.Same(GameObject.Find("CamPoint").transform, camera.GetComponent<RCCCameraOrbit>().target);
		Assert.Equal(GameObject.Find("Spawn5").transform.position, GameObject.Find("Crane").transform.position);
		Assert.Equal(GameObject.Find("Spawn5").transform.rotation, GameObject.Find("Crane").transform.rotation);
		Assert.Equal((1, 300), (GameManager.Instance.Objectives, Manager.levelTime));
		Assert.False(Shown("PauseDialog") || Shown("GameOverDialog") || Shown("LevelCompleteDialog") || Shown("FinalDialog"));
	}

	[Fact]
	public void LevelsOneTwoAndFourTakeTheLifterAndLevelsOneToSixTheirTimes() {
		// Indexed by level minus one; levels 7 and 8 keep the host's starting 400.
		int[] times = { 100, 180, 220, 160, 300, 350, 400, 400 };
		for (int n = 1; n <= 8; n++) {
			Mission(n);
			var camera = GameObject.Find("Camera");
			bool lifter = n == 1 || n == 2 || n == 4;
			Assert.Equal((lifter, lifter, !lifter), (Shown("Lifter"), Shown("ShipControls"), Shown("CraneControls")));
			Assert.Equal(lifter, camera.GetComponent<RCCCarCamera>().enabled);
			if (lifter)
				Assert.Same(GameObject.Find("Lifter").transform, camera.GetComponent<RCCCarCamera>().playerCar);
			Assert.Equal((times[n - 1], n == 2 ? 2 : 1), (Manager.levelTime, GameManager.Instance.Objectives));
		}
	}

	[Fact]
	public void BriefingShowsForFourSecondsAndOnRequest() {
		Mission(1);
		// 3.9 s rounds to 125 frames (3.906 s) and 0.1 s adds 3 more, 128 frames or exactly 4 s,
		// so the briefing goes between the two checks.
		Do("wait 3.9");
		Assert.True(Shown("Briefing1"));
		Do("wait 0.1");
		Assert.False(Shown("Briefing1"));
		Do("GameController showStory");
		Assert.True(Shown("Briefing1"));
		// With time stopped, closing the briefing must still put timeScale back to 1.
		Time.timeScale = 0;
		Do("GameController closeObjective");
		Assert.False(Shown("Briefing1"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void TimerCountsDownEverySecondAndTheTickAfterZeroEndsTheGame() {
		Mission(1);
		// 32 frames take the timer from 100 to 99; after 99 more seconds it reads 0, but the game
		// only ends on the next tick.
		Do("wait 1");
		Assert.Equal("99", Manager.timerText.text);
		Do("wait 99");
		Assert.Equal("0", Manager.timerText.text);
		Assert.False(Shown("GameOverDialog"));
		Do("wait 1");
		Assert.True(Shown("GameOverDialog"));
		Do("wait 1");
		// Time runs again for two seconds, so a repeated failure event would show in the count.
		Time.timeScale = 1;
		Do("wait 2");
		Assert.Equal(1, Count("GA event: Mission Status / Mission 1 Fail"));
	}

	[Fact]
	public void PauseFreezesAfterOneSecondHaltingTimerAndBriefingAndResumeRestores() {
		Mission(1);
		// Pausing at 1 s plus this frame and 29 more reaches 1.9375 s, still at scale 1. The timer
		// then ticks at 2 s to 98 before time freezes, so the 4-second briefing is still up.
		Do("wait 1", "GameController OnGamePause", "wait 0.9");
		Assert.True(Shown("PauseDialog"));
		Assert.Equal(1, Time.timeScale);
		Do("wait 10");
		Assert.Equal((0f, true, "98"), (Time.timeScale, AudioListener.pause, Manager.timerText.text));
		Assert.True(Shown("Briefing1"));
		// Resume, pause and resume in a row still end unpaused a second later.
		Do("GameController OnGameResume", "GameController OnGamePause", "GameController OnGameResume", "wait 1");
		Assert.False(Shown("PauseDialog"));
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
	}

	[Fact]
	public void LastDeliveryCompletesTheLevelTwoSecondsLaterAndUnlocksTheNext() {
		Preferences.Instance.LevelUnlock = 2;
		Mission(2);
		// The first of level 2's two deliveries removes its marker and leaves one objective, with
		// no completion after 2.1 s.
		Do("Cargo2-1 OnTriggerEnter Finish2-1", "wait 2.1");
		Assert.False(Shown("Finish2-1") || Shown("LevelCompleteDialog"));
		Assert.Equal(1, GameManager.Instance.Objectives);
		// This command's frame plus 61 frames is 1.9375 s, and 3 more reach 2.03 s, so completion
		// lands two seconds after the last delivery.
		Do("Cargo2-2 OnTriggerEnter Finish2-2", "wait 1.9");
		Assert.False(Shown("LevelCompleteDialog"));
		Do("wait 0.1");
		Assert.True(Shown("LevelCompleteDialog"));
		Assert.Equal(1, Count("GA event: Mission Status / Mission 2 Complete"));
		Assert.Equal(3, Preferences.Instance.LevelUnlock);
		// Two seconds after completion time stops, and OnNextLevel starts it again.
		Do("wait 2");
		Assert.Equal(0, Time.timeScale);
		Do("GameController OnNextLevel");
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void OnlyTheHighestUnlockedLevelBelowSixUnlocksAndLevelEightEnds() {
		// Each case is (LevelUnlock, level played, LevelUnlock after). Finishing the highest open
		// level 3 opens 4, finishing level 1 leaves 3, finishing 6 stays at 6, and level 8 leaves
		// 6. Every level here has one objective, so Cargo{level}-1 is its only delivery.
		foreach (var (unlock, level, after) in new[] { (3, 3, 4), (3, 1, 3), (6, 6, 6), (6, 8, 6) }) {
			Preferences.Instance.LevelUnlock = unlock;
			Mission(level);
			Do($"Cargo{level}-1 OnTriggerEnter Finish{level}-1", "wait 2.1");
			Assert.Equal(after, Preferences.Instance.LevelUnlock);
		}
		// Checked after the last case, level 8.
		Assert.True(Shown("FinalDialog") && !Shown("LevelCompleteDialog"));
	}

	[Fact]
	public void FloorContactsFailTheMission() {
		// A cargo hitting the floor and the lifter entering it both fail the mission. timeScale is
		// reset by hand because the constructor does not run between cases.
		foreach (var contact in new[] { "Cargo1-1 OnCollisionEnter Floor", "Lifter OnTriggerEnter Floor" }) {
			Mission(1);
			Do(contact);
			Assert.True(Shown("GameOverDialog"));
			Do("wait 1");
			Assert.Equal(0, Time.timeScale);
			Time.timeScale = 1;
		}
		Assert.Equal(2, Count("GA event: Mission Status / Mission 1 Fail"));
	}

	[Fact]
	public void AfterAMissionReplayNextLevelAndMainMenuLoadAsTheySay() {
		Mission(1);
		Do("Cargo1-1 OnCollisionEnter Floor", "wait 1", "GameController OnGameReplay", "wait 1");
		Assert.True(Shown("Level1") && !Shown("GameOverDialog"));
		// One second after replay the timer reads 99, so it restarted from 100.
		Assert.Equal("99", Manager.timerText.text);
		Do("GameController OnNextLevel");
		Assert.Equal(2, Preferences.Instance.Level);
		Assert.True(Shown("Level2"));
		// 0.0625 s is two frames.
		Do("Cargo2-1 OnCollisionEnter Floor", "wait 1", "GameController MainMenu", "wait 0.0625");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal((1f, false), (Time.timeScale, AudioListener.pause));
	}

	[Fact]
	public void ForksFollowTheSliderUntilReleased() {
		// Each command runs one frame more than its wait: 33 frames of 1/16 up from 1, 17 down.
		Mission(1);
		Do("ForkSlider value 1", "wait 1");
		Assert.Equal(3.0625f, Forks);
		Do("ForkSlider value 0", "wait 0.5");
		Assert.Equal(2, Forks);
		// With ObjectResseter false the slider snaps back to 0.5, and the forks hold at 2 even
		// with the slider at 1. Set true, 17 frames lift them to 2 + 17/16 = 3.0625.
		Do("Lifter ObjectResseter false");
		Assert.Equal(.5f, GameObject.Find("ForkSlider").GetComponent<Slider>().value);
		Do("ForkSlider value 1", "wait 1");
		Assert.Equal(2, Forks);
		Do("Lifter ObjectResseter true", "wait 0.5");
		Assert.Equal(3.0625f, Forks);
	}

	[Fact]
	public void ForksStopAtSixAndPointTwo() {
		Mission(1);
		// Five seconds far exceeds the 80 frames needed to climb from 1 to 6, so only the stop is
		// seen. Going down, the range accepts landing at or just under 0.2.
		Do("ForkSlider value 1", "wait 5");
		Assert.Equal(6, Forks);
		Do("ForkSlider value 0", "wait 5");
		Assert.InRange(Forks, 0.14f, 0.2f);
	}

	[Fact]
	public void AdRequestsOnStartAndShowRequestsTheNext() {
		// The interstitial is static and outlives the constructor, so it is cleared and the host
		// restarted to see a fresh request.
		Ad.interstitial = null;
		Host.Start();
		var first = Ad.interstitial;
		Assert.True(first.IsLoaded());
		Do("Canvas ShowInterstitial");
		Assert.Equal(1, Count("Interstitial ad shows for placeholder-ad-unit"));
		// Showing requests a new ad, which the stub loads at once.
		Assert.NotSame(first, Ad.interstitial);
		Assert.True(Ad.interstitial.IsLoaded());
	}

	[Fact]
	public void AnalyticsLogsEachLoadedScreen() {
		Mission(1);
		// The extra frame runs Start on the Loading scene, which Mission left after Awake.
		Engine.Frame();
		Assert.True(output.ToString().IndexOf("GA screen: MainMenu") < output.ToString().IndexOf("GA screen: Loading"));
	}

	[Fact]
	public void ProgressStartsAtLevelOneAndLivesInPlayerPrefs() {
		// Fresh PlayerPrefs give 1 for both, so the first level button is enabled; Preferences
		// writes straight through to PlayerPrefs.
		Assert.Equal((1, 1), (Preferences.Instance.Level, Preferences.Instance.LevelUnlock));
		Assert.True(GameObject.Find("Canvas").GetComponent<LevelSelection>().selectionButtons[0].enabled);
		Preferences.Instance.LevelUnlock = 4;
		Assert.Equal(4, PlayerPrefs.GetInt("LevelUnlock", 0));
	}
}
