using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// TowerOriginalData
/// </summary>
[Serializable]
public class TowerOriginalData
{
	/// <summary>
	/// dict
	/// </summary>
	public static Dictionary<string, TowerOriginalData> dict;
	
	/// <summary>
	/// list
	/// </summary>
	public static List<TowerOriginalData> list;

	/// <summary>
	/// id
	/// </summary>
	public string id;
	
	/// <summary>
	/// 표시되는 이름
	/// </summary>
	public string fullName;
	
	/// <summary>
	/// 최대 층수 (Ex: 30, 50)
	/// </summary>
	public ObscuredInt maxFloor;

	/// <summary>
	/// mobList
	/// </summary>
	public string[] mobList;
	
	/// <summary>
	/// bossMobList
	/// </summary>
	public string[] bossMobList;
	
	/// <summary>
	/// mobLevelCurve
	/// </summary>
	public RangeCurve mobLevelCurve;
	
	/// <summary>
	/// itemLevelCurve
	/// </summary>
	public RangeCurve itemLevelCurve;

	/// <summary>
	/// monNumCurve
	/// </summary>
	public RangeCurve monNumCurve;
	
	/// <summary>
	/// unlockCond
	/// </summary>
	public UnlockCondition unlockCond;
    
    /// <summary>
    /// 타워 아이콘 레퍼런스
    /// </summary>
    public Sprite towerSprite;

    /// <summary>
    /// 각 층에 생성될 배경 오브젝트의 이름
    /// </summary>
    public string floorBGObjName;
    
    /// <summary>
    /// 전장에서의 배경 오브젝트 이름
    /// </summary>
    public string fieldBGName;

    /// <summary>
    /// portalObjName
    /// </summary>
    public string portalObjName;
	
    /// <summary>
    /// MakeList
    /// </summary>
    public static void MakeList(){
        // Rebuilds list from dict, sorted by id as plain strings rather than numbers, so "t10"
        // comes before "t2". dict must already exist, which happens only after a loader's Awake
        // has run. Call this after all loaders have added their entries.
        list = dict.OrderBy(kp => kp.Key).Select(kp => kp.Value).ToList();
    }
}
