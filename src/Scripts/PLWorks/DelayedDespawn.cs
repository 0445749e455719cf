/*
 * Despawns its object after a delay. DelayedQuit can override the pool name and the delay, then a
 * coroutine waits delayTime seconds and hands the transform to PoolManagerUtility.Despawn.
 */
using UnityEngine;
using System.Collections;

public class DCDelayedDespawn : MonoBehaviour {
	
	public string poolName;
	public float delayTime;

	public virtual void DelayedQuit(string poolName, float time = -1){
		Quit(poolName, time);
	}

	void Quit(string poolName,float time){
		// An inactive object can't start a coroutine, so the request is dropped.
		if(!gameObject.activeSelf) return;
		if(!string.IsNullOrEmpty(poolName)){
			this.poolName = poolName;
		}
		// A negative time, such as the default -1, keeps the delayTime set in the inspector.
		if(time >= 0) delayTime = time;
		StartCoroutine(QuitDelayed());
	}
	
	IEnumerator QuitDelayed(){
		
		yield return new WaitForSeconds(delayTime);
		PoolManagerUtility.Despawn(poolName, transform);
		
	}

}
