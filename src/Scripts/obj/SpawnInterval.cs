/*
 * On each enable, waits one frame plus startDelay, then runs repeatCount rounds. Each round spawns
 * numOfItem random entities at random points in spawnArea, intervalOfSpawn seconds apart, with
 * repeatInterval between rounds.
 */
using UnityEngine;
using System.Collections;

public class SpawnInterval : MonoBehaviour {

	public int numOfItem;
	public float startDelay;
	public float intervalOfSpawn;
	public int repeatCount;
	public float repeatInterval;

	public BoxCollider spawnArea;

	public GameObject[] spawnEntity;
	public string spawnPoolName;
	
	private void OnEnable()
	{
		// Enables in the first half second of play are ignored, so an object active at scene start
		// spawns nothing.
		if(Time.time < 0.5f)
			return;
		StopAllCoroutines();
		StartCoroutine(SpawnUpdate());
	}

	private void OnDisable(){
		StopAllCoroutines();
	}
	

	private IEnumerator SpawnUpdate() {
		yield return  null;
		yield return  new WaitForSeconds(startDelay);
		for (int i = 0; i < repeatCount; i++){
			for (int j = 0; j < numOfItem; j++) {
				Vector3 spawnPos = DCUtility.getRandomPosFromCollider(spawnArea);
				PathologicalGames.PoolManager.Pools[spawnPoolName].Spawn(spawnEntity[Random.Range(0,spawnEntity.Length)], spawnPos, Quaternion.identity);
				yield return new WaitForSeconds(intervalOfSpawn);
			}
			// For example, repeatCount 2 and numOfItem 3 give six spawns, with one repeatInterval
			// wait and none after the final round.
			if(i < repeatCount - 1) yield return new WaitForSeconds(repeatInterval);			
		}
	
	}


}
