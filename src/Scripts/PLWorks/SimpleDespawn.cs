/*
 * Puts its object back into the named pool, or just deactivates it if that pool didn't spawn it.
 * This happens on a Quit call, or destroyTime seconds after each enable when destroyTime is
 * nonzero. With disableToDespawn set, disabling the object also despawns it.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("ValtaLix/anim/simple Despawn")]
public class DCSimpleDespawn : MonoBehaviour {
	
	public float destroyTime;
	public string poolName;
	public bool disableToDespawn;
	/// <summary>
	/// Stops the object from being despawned twice in one enable cycle, whether by Quit or by
	/// OnDisable; it is cleared on each enable.
	/// </summary>
	bool isDespawned;
	
	public void Quit()
	{
		if(PathologicalGames.PoolManager.Pools[poolName].IsSpawned(transform))
		{
			if(!isDespawned)
			{
				isDespawned = true;
				PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
			}
		}else{
			gameObject.SetActive(false);
		}
	}
	
	public void OnEnable()
	{
		isDespawned = false;
		StopAllCoroutines();
		if(destroyTime != 0)
		{
			StartCoroutine("DisableObjectCoroutine");
		}
	}
	
	IEnumerator DisableObjectCoroutine()
	{
		yield return new WaitForSeconds(destroyTime);
		Quit();
	}
	
	void OnDisable()
	{
		StopAllCoroutines();
		
		if(disableToDespawn && !isDespawned && PathologicalGames.PoolManager.Pools[poolName].IsSpawned(transform))
		{
			isDespawned = true;
			PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
		}
	}
}
