/*
 * Serializable lifetime counters: four kill tallies, the jobs played, rebirths and deaths.
 */
using UnityEngine;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class GameRecord {
	public ObscuredInt totalKillNum0;
	public ObscuredInt totalKillNum1;
	public ObscuredInt totalKillNum2;
	public ObscuredInt totalKillNum3;
	public List<string> playerJob;
	public ObscuredInt rebornNum;
	public ObscuredInt deathNum;	

	/// <summary>
	/// The four separate kill buckets summed into one all-time total.
	/// </summary>
	public int GetAllTimeTotalKillNum() {
		return totalKillNum0 + totalKillNum1 + totalKillNum2 + totalKillNum3;
	}
}
