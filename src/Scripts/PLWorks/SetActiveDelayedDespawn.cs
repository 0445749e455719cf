/*
 * Toggles two sets of objects around a delayed despawn. Enabling shows startObject and hides
 * endObject, and DelayedQuit swaps them before the base timer runs.
 */
using UnityEngine;

public class DCSetActiveDelayedDespawn : DCDelayedDespawn {
	
	public GameObject[] startObject;
	public GameObject[] endObject;
	
	private void OnEnable(){
		foreach(GameObject go in startObject){
			go.SetActive(true);
		}
		foreach(GameObject go in endObject){
			go.SetActive(false);
		}
	}
	
	public override void DelayedQuit(string poolName, float time)
	{
		foreach(GameObject go in startObject){
			go.SetActive(false);
		}
		foreach(GameObject go in endObject){
			go.SetActive(true);
		}
		base.DelayedQuit(poolName, time);
	}
}
