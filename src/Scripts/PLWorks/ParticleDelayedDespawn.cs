/*
 * Swaps particle groups around a delayed despawn. Each enable shows the startRate objects and
 * hides the quitRate ones, and DelayedQuit reverses this before the base timer starts, so reused
 * pooled instances begin in the start state.
 */
using UnityEngine;

public class DCParticleDelayedDespawn : DCDelayedDespawn {
	
	public DCParticleRateAnim[] startRate;
	public DCParticleRateAnim[] quitRate;
	
	private void OnEnable(){
		foreach(DCParticleRateAnim dc in startRate){
			dc.gameObject.SetActive(true);
		}
		foreach(DCParticleRateAnim dc in quitRate){
			dc.gameObject.SetActive(false);
		}
	}
	
	public override void DelayedQuit(string poolName, float time)
	{
		foreach(DCParticleRateAnim dc in startRate){
			dc.gameObject.SetActive(false);
		}
		foreach(DCParticleRateAnim dc in quitRate){
			dc.gameObject.SetActive(true);
		}
		base.DelayedQuit(poolName, time);
	}
}
