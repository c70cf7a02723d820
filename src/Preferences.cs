using UnityEngine;

public class Preferences {
	private static Preferences instance;
	private Preferences(){}

	public static Preferences Instance {
		get {
			if (instance == null)
				instance = new Preferences();
			return instance;
		}
	}

	// Kept in PlayerPrefs so progress lasts. Level and LevelUnlock start at 1, so level 1 is open.
	public int Level {
		get { return PlayerPrefs.GetInt("Level", 1); }
		set { PlayerPrefs.SetInt("Level", value); }
	}

	public int LevelUnlock {
		get { return PlayerPrefs.GetInt("LevelUnlock", 1); }
		set { PlayerPrefs.SetInt("LevelUnlock", value); }
	}

	public int RateUs {
		get { return PlayerPrefs.GetInt("RateUs", 0); }
		set { PlayerPrefs.SetInt("RateUs", value); }
	}
}
