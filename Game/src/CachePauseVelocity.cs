/*
 * Adds this object's Rigidbody to the LevelManager list on enable and removes it on disable, doing
 * nothing when no LevelManager-tagged object exists.
 */
using UnityEngine;

public class CachePauseVelocity : MonoBehaviour 
{
	void OnEnable () {
		if (GameObject.FindGameObjectWithTag ("LevelManager")) {
			GameObject.FindGameObjectWithTag ("LevelManager").GetComponent<LevelManager> ().AddRigidbodyToList(GetComponent<Rigidbody>());
		}
	}

	void OnDisable () {
		// 로딩화면 같은 비활성화시에는 오류 남. 
		if(this.gameObject.scene.isLoaded){
			if (GameObject.FindGameObjectWithTag ("LevelManager")) {
				GameObject.FindGameObjectWithTag ("LevelManager").GetComponent<LevelManager> ().RemoveRigidbodyFromList(GetComponent<Rigidbody>());
			}
		}
	}
}
