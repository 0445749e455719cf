/*
 * Keeps one instance pointing at the PlayMaker FSM; duplicates, or copies without a
 * StartScene-tagged object, destroy themselves.
 */
using UnityEngine;

public class MainFsm : MonoBehaviour {

	public static MainFsm Instance;
	
	public PlayMakerFSM fsm;



	void Awake() {
		if(Instance != null || GameObject.FindGameObjectWithTag("StartScene") == null ) {
			Destroy(gameObject);
			return;
		}
		
		Instance = this;
	}
}
