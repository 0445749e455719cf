/*
 * These are store item records: IABItem keeps per-store product IDs and a purchase state, and
 * DiaItemData adds the diamond amount, prices and bonus percent.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class IABItem
{
	public string GPItemID;
	public string IOSItemID;
	
	[HideInNormalInspector]
	public ObscuredInt state;
}

[System.Serializable]
public class DiaItemData : IABItem
{
	public ObscuredInt dia;
	public ObscuredFloat cost;
	public ObscuredFloat costJpn;
	public ObscuredInt bonus;
}
