/*
 * Each loader adds its tower data to the shared static dictionary on Awake, skipping this when no
 * object tagged StartScene exists.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// TowerOriginalDataLoader
/// </summary>
public class TowerOriginalDataLoader : MonoBehaviour
{
    /// <summary>
    /// towerData
    /// </summary>
	public TowerOriginalData towerData;
	
    /// <summary>
    /// Awake
    /// </summary>
    void Awake(){
        if (GameObject.FindGameObjectWithTag("StartScene") == null) {
            // Startup Scene
            return;
        }
        
        if(TowerOriginalData.dict == null){
        	TowerOriginalData.dict = new Dictionary<string, TowerOriginalData>();
        }
        
        if(TowerOriginalData.list == null){
        	TowerOriginalData.list = new List<TowerOriginalData>();
        }
        
        // Add throws on a duplicate id; the list stays empty until MakeList fills it.
        TowerOriginalData.dict.Add(towerData.id, towerData);
    }
}
