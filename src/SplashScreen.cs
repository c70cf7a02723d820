using UnityEngine;

public class SplashScreen : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// This scene only forwards to MainMenu. LevelManager.MainMenu loads this scene, and it
		// goes on from here.
		Application.LoadLevel("MainMenu");
	}
}
