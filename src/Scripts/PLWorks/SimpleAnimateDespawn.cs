/*
 * Calls the animated Quit once, destroyTime seconds after each enable; a destroyTime of zero turns
 * the timer off.
 */
using UnityEngine;

public class DCSimpleAnimateDespawn : DCAnimateDespawn {
	public float destroyTime;
	private float endTime;
	private bool isQuit;
	public void OnEnable()
	{
		if(destroyTime != 0)
		{
			endTime = Time.time + destroyTime;
			isQuit = false;
		}else{
			isQuit = true;
		}
	}
	
	void Update () {
		if(Time.time > endTime && !isQuit)
		{
			isQuit = true;
			Quit();
		}
	}
	
}
