/*
 * Each Finish-tagged collider entering this trigger is destroyed and lowers the shared objective
 * count, with completion checked two seconds later. Touching the Floor fails the level.
 */
using UnityEngine;
using System.Collections;

public class Objective : MonoBehaviour {
	void OnTriggerEnter(Collider col) {
		if(col.tag=="Finish") {
			Destroy(col.gameObject);
			GameManager.Instance.Objectives--;
			StartCoroutine(LevelCheck());
		}
	}

	void OnCollisionEnter(Collision col) {
		if(col.gameObject.tag == "Floor") {
			GameManager.Instance.GameOver();
		}
	}

	IEnumerator LevelCheck(){
		yield return new WaitForSeconds(2);
		GameManager.Instance.LevelComplete();
	}
}
