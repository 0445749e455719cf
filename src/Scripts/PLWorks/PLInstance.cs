/*
 * PlayMaker action that spawns each named object from its paired pool, on state entry or on state
 * exit depending on actionInStateExit. Entries whose index also exists in the parent array may be
 * spawned under the first object with the given tag and stored in the paired FSM variable. Later
 * entries are spawned with no parent and are not stored. On entry, parented spawns get zero local
 * position, zero rotation and unit scale; on exit they keep the transform they were spawned with.
 */
using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("GameObject")]	
	public class PLInstance : FsmStateAction
	{		
		public bool actionInStateExit;
		[CompoundArray("instance", "pool", "Obj")]
		public FsmString[] poolName;
		public FsmString[] objs;
		[CompoundArray("varriable", "parent", "var")]
		public FsmString[] parent;
		public FsmGameObject[] variable;
		public override void Reset(){
			// Only the pool and object arrays get a fresh slot here; parent and variable are left
			// as they were.
			poolName = new FsmString[1];
			objs = new FsmString[1];
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{	
			if(!actionInStateExit){
				for (int i = 0; i < objs.Length; i++) {
					// parent and variable are read with the same index, so variable must be at
					// least as long as parent.
					if(i < parent.Length){
						Transform trans = null;
						
						// An empty tag spawns the object without a parent transform.
						if(!string.IsNullOrEmpty(parent[i].ToString())){
							trans = PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString(), GameObject.FindGameObjectWithTag(parent[i].ToString()).transform);
							trans.localScale = Vector3.one;
							trans.localEulerAngles = Vector3.zero;
							trans.localPosition = Vector3.zero;
						}else{
							trans = PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
						}
						
						if(!string.IsNullOrEmpty(variable[i].ToString())){
							variable[i].Value = trans.gameObject;
						}
					}else{
						PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
					}
				
				}
				
			}
			// Code that runs when the state is exited is in OnExit()
			
			Finish();
		}
		
		// Code that runs when exiting the state.
		public override void OnExit()
		{
			if(actionInStateExit){
				for (int i = 0; i < objs.Length; i++) {
					if(i < parent.Length){
						Transform trans = null;
						
						if(!string.IsNullOrEmpty(parent[i].ToString())){
							trans = PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString(), GameObject.FindGameObjectWithTag(parent[i].ToString()).transform);
						}else{
							trans = PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
						}
						
						if(!string.IsNullOrEmpty(variable[i].ToString())){
							variable[i].Value = trans.gameObject;
						}
					}else{
						PathologicalGames.PoolManager.Pools[poolName[i].ToString()].Spawn(objs[i].ToString());
					}
					
				}
			}
		}
	}
}
