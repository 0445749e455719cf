/*
 * Adds its serialized JobData to JobData.dict on Awake, but only when a StartScene-tagged object
 * exists; a repeated id makes Add throw.
 */
using UnityEngine;
using System.Collections.Generic;

public class JobDataLoader : MonoBehaviour {

	public JobData jobData;

	void Awake() {
		if(GameObject.FindGameObjectWithTag("StartScene") == null) {
			return;
		}



		if(JobData.dict == null) {
			JobData.dict = new Dictionary<string, JobData>();
		}

		if(JobData.list == null) {
			JobData.list = new List<JobData>();
		}

		JobData.dict.Add(jobData.id, jobData);
	}
}
