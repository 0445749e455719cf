/*
 * Quit fires the Animator's "exitTrigger" and subscribes QuitEnd to OnActionEnd. QuitEnd then
 * despawns the object from its pool, or runs the base Quit if that pool didn't spawn it.
 */
using UnityEngine;

public class DCAnimateDespawn : DCObject {
	public Animator anim;
	public string poolName;
	
	void Awake()
	{
		if(anim == null) anim = gameObject.GetComponent<Animator>();
	}
	
	public override void Quit()
	{
		if(anim != null)
		{
			anim.SetTrigger("exitTrigger");
			OnActionEnd.OnAction+=QuitEnd;
		}else{
			QuitEnd();
		}
	}
	
	void QuitEnd()
	{
		// Unsubscribing first means one Quit leads to one QuitEnd.
		OnActionEnd.OnAction-=QuitEnd;
		if(PathologicalGames.PoolManager.Pools[poolName].IsSpawned(transform))
			PathologicalGames.PoolManager.Pools[poolName].Despawn(transform);
		else
			base.Quit();
	}
	
	
	
}
