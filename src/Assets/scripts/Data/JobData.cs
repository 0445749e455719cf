/*
 * Serializable job definition with a static registry: dict is filled by id through JobDataLoader,
 * and list is rebuilt from dict.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

[System.Serializable]
public class JobData {

	public static Dictionary<string, JobData> dict;
	public static List<JobData> list;

	public string id;
	public string fullName;

	public ObscuredInt jobChallangeLevel;

	public UnlockCondition unlockCond;

	public DCCost interviewCost;

	public DCCost salary;
	public ObscuredInt statBonus;

	public static void MakeList() {
		// Sorting by key gives a stable order whatever the insertion order; this needs dict to be
		// filled first.
		list = dict.OrderBy(kp => kp.Key).Select(kp => kp.Value).ToList();
	}
}
