/*
 * Enables level buttons from the saved unlock count. A pressed button stores its level number,
 * shows the Android busy indicator and loads the Loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelSelection : MonoBehaviour {
	public Sprite lockSprite;	
	public List<Button> selectionButtons = new List<Button>();
	public GoogleAnalyticsV4 GAV4;
	
	// Use this for initialization
	void Start () {
		for(int i=0; i < selectionButtons.Count; i++) {
			// Buttons below LevelUnlock stay usable. With LevelUnlock 3 the first three work, and
			// the rest are disabled with their Lock child image shown.
			if(i < Preferences.Instance.LevelUnlock){
				selectionButtons[i].enabled = true;
			} else {
				selectionButtons[i].enabled = false;
				selectionButtons[i].gameObject.transform.FindChild("Lock").GetComponent<Image>().sprite = lockSprite;
				selectionButtons[i].gameObject.transform.FindChild("Lock").GetComponent<Image>().enabled = true;
			}
		}
	}

	public void LevelsCommon(int LevelNumber){
		Preferences.Instance.Level = LevelNumber;
		startDialog();
		Application.LoadLevel("Loading");
		GAV4.LogEvent(new EventHitBuilder().SetEventCategory("Button Hit").SetEventAction("Level "+LevelNumber));
	}

	public static void startDialog() {
		Handheld.SetActivityIndicatorStyle(AndroidActivityIndicatorStyle.InversedLarge);
		Handheld.StartActivityIndicator();
	}
}
