/*
 * Caches prefabs loaded from Resources by path, with a life count per path. Each load or cache hit
 * sets the count to 2, and each unloadAll lowers it by one and clears the cached reference at 0. A
 * path unused for two unloadAll calls in a row is therefore released.
 */
using UnityEngine;
using System.Collections.Generic;

public static class DCResourceManager{
	static Dictionary<string, GameObject> resourceCache = new Dictionary<string, GameObject>();
	static Dictionary<string, int> lifeCount = new Dictionary<string, int>();
	public static GameObject getObject(string path)
	{
		try{
			if(resourceCache.ContainsKey(path) && resourceCache[path] != null)
			{
				lifeCount[path] = 2;
				return resourceCache[path];
			}
			
			GameObject go = (GameObject)Resources.Load(path, typeof(GameObject));
			resourceCache[path] = go;
			lifeCount[path] = 2;
			return go;
			
		}catch{
			return null;
		}
	}
	
	public static T getObject<T>(string path) where T : Component
	{
		T sc = null;
		
		GameObject go = getObject (path);
		
		if(go != null){
			sc = go.GetComponent<T> ();
		}
		
		return sc;
	}
	
	public static void unloadAll()
	{
		List<string> keys = new List<string>(lifeCount.Keys);
		foreach(string path in keys)
		{
			if(--lifeCount[path] == 0)
			{
				resourceCache[path] = null;
			}
		}
		System.GC.Collect();
	}
}
