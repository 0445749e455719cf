/*
 * Despawns a transform into a pool when that pool spawned it, and otherwise just deactivates it.
 * DelayedDespawn defers to a DCDelayedDespawn component when one is present.
 */
using UnityEngine;

public class PoolManagerUtility : MonoBehaviour {
	
	public static void Despawn(string poolName, Transform obj, bool dontTriggerNoSpawned = false){
		if(obj == null || string.IsNullOrEmpty(poolName)) return;
		if(PathologicalGames.PoolManager.Pools.ContainsKey(poolName) && PathologicalGames.PoolManager.Pools[poolName].IsSpawned(obj)){
			PathologicalGames.PoolManager.Pools[poolName].Despawn(obj);
		}else if(!dontTriggerNoSpawned && obj.gameObject.activeSelf){
			obj.gameObject.SetActive(false);
		}
	}
	
	public static void DelayedDespawn(string poolName, Transform obj, float time){
		DCDelayedDespawn dd = obj.GetComponent<DCDelayedDespawn>();
		if(dd != null){
			dd.DelayedQuit(poolName, time);
		}else{
			Despawn(poolName, obj);
		}
	}
}
