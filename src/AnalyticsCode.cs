/*
 * Logs the loaded scene's name as an analytics screen view and to the console when the object
 * starts.
 */
using UnityEngine;

public class AnalyticsCode : MonoBehaviour {
	public GoogleAnalyticsV4 GAV4;
	// Use this for initialization
	void Start () {
		GAV4.LogScreen (Application.loadedLevelName);
        Debug.Log(Application.loadedLevelName);
    }
}
