/*
 * Drives the main menu canvas by switching between three panels: the main menu, the level list and
 * an exit confirmation. Start puts them into a known state. The buttons switch panels and log
 * analytics events. The exit panel opens from a button or the Escape key, and YesExit then quits.
 */
using UnityEngine;

public class CanvasMenu : MonoBehaviour
{
	public GameObject mainMenu;
	public GameObject levelSelect;
	public GameObject exitDial;

	public GoogleAnalyticsV4 googleAnalytics;
	
	// Use this for initialization
	void Start ()
	{
		Preferences.Instance.RateUs =0;
		// Restores normal time and sound, because a level's MainMenu button loads the menu without
		// undoing the frozen timeScale and paused audio its dialogs leave.
		Time.timeScale=1;
		AudioListener.pause=false;
		mainMenu.SetActive(true);
		levelSelect.SetActive(false);
		exitDial.SetActive(false);
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
	}
	
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
			exitDial.SetActive(true);
	}

	public void btnBackToMenu(){
		levelSelect.SetActive(false);
		mainMenu.SetActive(true);
	}
	
	public void Play(){
		levelSelect.SetActive(true);
		mainMenu.SetActive(false);
		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Play"));
	}

	public void Back(){
		levelSelect.SetActive(false);
		mainMenu.SetActive(true);
	}

	public void MoreFun(){
		Application.OpenURL("https://play.google.com/store/apps/developer?id=Sample+Studio");
		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("More Fun"));
	}

	public void Rate(){
		Application.OpenURL("https://play.google.com/store/apps/details?id=com.zentavio.extreme.forklift.simulator");	
		googleAnalytics.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Rate Us"));
	}

	public void Exit(){
		exitDial.SetActive(true);
	}

	public void YesExit(){
		Application.Quit();
	}

	public void NoExit(){
		exitDial.SetActive(false);
	}
}
