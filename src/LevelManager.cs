/*
 * Runs one level, with the level number read from Preferences. Awake picks lifter or crane
 * controls and camera, places the player, shows the briefing, seeds the shared objective count and
 * starts a per-second countdown. Pausing, failing and winning each open a dialog and then freeze
 * time and audio after a delay, while resume, replay and next level undo that or reload through
 * the Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	public Transform[] spownPlayer;
	public Transform[] player;
	public GameObject[] storyBoard;
	public GameObject pauseDial, gameOverDial, levelCompleteDial, finalDial;
	[HideInInspector]public bool isToComplete, isGameOver, isLevelComplete;
	public List<GameObject> Levels = new List<GameObject>();
	public Text timerText;
	public int[] objectives;
	public int levelTime=100;
	public GameObject lifterControlls, shipControlls, craneControlls;
	public GameObject playerLifter, playerShip, playerCrane;
	public GameObject camPoint;
	public GameObject rccCamera;
	public GoogleAnalyticsV4 GAV4;

	void Awake() {
		// Levels 1, 2 and 4 use the lifter, with a chase camera following it and the orbit camera
		// off. Every other level uses the crane, with the orbit camera aimed at camPoint.
		if (Preferences.Instance.Level == 1 || Preferences.Instance.Level == 2 || Preferences.Instance.Level == 4) {
			lifterControlls.SetActive(true);
			craneControlls.SetActive(false);
			shipControlls.SetActive(true);
			playerLifter.SetActive(true);
			rccCamera.GetComponent<RCCCarCamera>().enabled = true;
			rccCamera.GetComponent<RCCCarCamera>().playerCar = playerLifter.transform;
			rccCamera.GetComponent<RCCCameraOrbit>().enabled = false;
		} else {
			lifterControlls.SetActive(false);
			craneControlls.SetActive(true);
			shipControlls.SetActive(false);
			playerCrane.SetActive(true);
			rccCamera.GetComponent<RCCCarCamera>().enabled = false;
			rccCamera.GetComponent<RCCCameraOrbit>().enabled = true;
			rccCamera.GetComponent<RCCCameraOrbit>().target = camPoint.transform;
		}

		// Level numbers are 1-based, so level 3 uses element 2 of Levels, player, spownPlayer and
		// storyBoard. Past the end of the list only the last level object is activated, and
		// placement and the briefing are skipped.
		if (Preferences.Instance.Level <= Levels.Count) {
			Levels [Preferences.Instance.Level-1].gameObject.SetActive (true);
			player [Preferences.Instance.Level-1].transform.position = spownPlayer [Preferences.Instance.Level-1].transform.position;
			player [Preferences.Instance.Level-1].transform.rotation = spownPlayer [Preferences.Instance.Level-1].transform.rotation;
			storyBoard [Preferences.Instance.Level-1].SetActive (true);
			StartCoroutine(CloseObjective());
		}
		else
			Levels[Levels.Count-1].gameObject.SetActive(true);
		// Objective decrements this count, and GameManager.LevelComplete acts only once it reaches
		// zero.
		GameManager.Instance.Objectives = objectives[Preferences.Instance.Level-1];
		switch(Preferences.Instance.Level) {
			case 1: levelTime = 100; break;
			case 2: levelTime = 180; break;
			case 3: levelTime = 220; break;
			case 4: levelTime = 160; break;
			case 5: levelTime = 300; break;
			case 6: levelTime = 350; break;
		}
		finalDial.SetActive (false);
		Preferences.Instance.RateUs = 0;
		AudioListener.pause=false;
		pauseDial.SetActive(false);
		levelCompleteDial.SetActive(false);
		gameOverDial.SetActive(false);
		InvokeRepeating("timerMinus",1,1);
	}

	/// <summary>
	/// Counts down one per call and shows the value. Level 2 starts at 180, shows 179 after the
	/// first second and 0 after 180 calls. The next call fails the level and cancels every Invoke
	/// on this component.
	/// </summary>
	void timerMinus(){
		if (levelTime > 0) {
			levelTime -= 1;
			timerText.text = levelTime.ToString ();
		} else if (levelTime <= 0) {
			OnGameOver ();
			CancelInvoke ();
		}
	}

	IEnumerator CloseObjective(){
		yield return new WaitForSeconds(4);
		storyBoard[Preferences.Instance.Level-1].SetActive(false);
	}

	public void closeObjective(){
		storyBoard[Preferences.Instance.Level-1].SetActive(false);
		Time.timeScale=1;
	}

	public void showStory(){
		storyBoard[Preferences.Instance.Level-1].SetActive(true);
		StartCoroutine(CloseObjective());
	}

	public void OnGamePause(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Pause"));
		pauseDial.SetActive(true);
		StartCoroutine(OnLateGamePause(1));
	}
	
	public void OnGameOver(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Mission Status").SetEventAction("Mission "+Preferences.Instance.Level+" Fail"));
		print("GA Tracking : Mission "+Preferences.Instance.Level+" Fail");
		// The flag lets OnLateGamePause freeze the game even though no pause dialog is open.
		isGameOver = true;
		gameOverDial.SetActive(true);
		StartCoroutine(OnLateGamePause(1));
	}
	
	public void OnLevelComplete(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Mission Status").SetEventAction("Mission "+Preferences.Instance.Level+" Complete"));
		print("GA Tracking : Mission "+Preferences.Instance.Level+" Complete");
		isLevelComplete=true;
		// Level 8 shows the final dialog instead. Other levels raise the unlock count only when
		// the highest unlocked level is finished and it is below 6; completing level 3 with
		// LevelUnlock 3 makes it 4.
		if(Preferences.Instance.Level==8){
			finalDial.SetActive(true);
			StartCoroutine(OnLateGamePause(2));
		} else {
			if(Preferences.Instance.Level == Preferences.Instance.LevelUnlock && Preferences.Instance.Level<6)
				Preferences.Instance.LevelUnlock=Preferences.Instance.LevelUnlock+1;
			levelCompleteDial.SetActive(true);
			StartCoroutine(OnLateGamePause(2));
		}
	}

	public void OnGameResume(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Resume"));
		pauseDial.SetActive(false);
		Time.timeScale=1;
		AudioListener.pause=false;
	}
	
	public void OnGameReplay(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Restart"));
		Time.timeScale=1;
		Application.LoadLevel("Loading");
	}
	
	public void OnNextLevel(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Next Mission"));
		Preferences.Instance.Level=Preferences.Instance.Level+1;
		// Time is reset before loading, since a completed level has left timeScale at 0.
		Time.timeScale=1;
		Application.LoadLevel("Loading");
	}
	
	public void MainMenu(){
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Main Menu From Game"));
		Application.LoadLevel("Splash");
	}

	public void MoreFun(){
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("More Fun"));
	}
	
	/// <summary>
	/// Waits t seconds of game time, then freezes time and mutes audio only if a pause, loss or win
	/// still holds. Resuming within that delay leaves the game running.
	/// </summary>
	IEnumerator OnLateGamePause(int t) {
		yield return new WaitForSeconds(t);
		if (pauseDial.activeSelf || isGameOver || isLevelComplete) {
			Time.timeScale = 0;
			AudioListener.pause = true;
		}
	}
}
