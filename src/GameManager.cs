/*
 * Holds the count of objectives left through a lazily created static instance. LevelComplete
 * forwards to the LevelManager on the object tagged GameController only when that count is zero,
 * while GameOver always forwards.
 */
using UnityEngine;

public class GameManager : MonoBehaviour {
	public int Objectives;

	private static GameManager instance;
	private GameManager(){}

	public static GameManager Instance {
		get {
			if (object.ReferenceEquals(instance, null)) {
				instance = new GameManager();
			}
			return instance;
		}
	}

	public void LevelComplete(){
		if(Objectives == 0)
			GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().OnLevelComplete();
	}
	
	public void GameOver(){
		GameObject.FindGameObjectWithTag("GameController").GetComponent<LevelManager>().OnGameOver();
	}
}
