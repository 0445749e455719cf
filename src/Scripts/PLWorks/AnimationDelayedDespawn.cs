/*
 * Plays the end animation at once on the legacy Animation component, then starts the base delayed
 * despawn.
 */
using UnityEngine;

public class DCAnimationDelayedDespawn : DCDelayedDespawn {
	
	public string endAnimationName;
	
	public override void DelayedQuit(string poolName, float time){
		gameObject.animation.PlayQueued(endAnimationName, QueueMode.PlayNow);
		base.DelayedQuit(poolName, time);
	}
	
}
