using System;
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One class, so the tests run one at a time over the engine's static state.
public class GameTests {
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
	int Count(string text) => Regex.Matches(output.ToString(), Regex.Escape(text)).Count;

	// Loads mission n as OnNextLevel does.
	static void Mission(int n) {
		Preferences.Instance.Level = n;
		Application.LoadLevel("Loading");
		Engine.Frame();
	}

	[Fact]
	public void StartForwardsFromSplashToMainMenu() {
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Assert.Equal(1, Count("GA screen: Splash"));
	}
}
