using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Starts up each keyed object through GameObjectProvider, on enter or on exit depending on
	/// actionInStateExit.
	/// </summary>
	[ActionCategory("GameObject")]	
	public class PMObjectStartup : FsmStateAction
	{		
		public bool actionInStateExit;
		[CompoundArray("Obj", "Name", "Arg")]
		public FsmString[] keys;
		public FsmString[] arg;
		public override void Reset(){
			keys = new FsmString[1];
			arg = new FsmString[1];
		}

		// Code that runs on entering the state.
		public override void OnEnter()
		{
			if(!actionInStateExit){
				for (int i = 0; i < keys.Length; i++) {
					// arg is indexed alongside keys, so it needs at least as many entries. An
					// empty arg uses the single-argument StartupObject.
					if(string.IsNullOrEmpty(arg[i].ToString())){
						GameObjectProvider.Instance.StartupObject(keys[i].ToString());
					}else{
						GameObjectProvider.Instance.StartupObject(keys[i].ToString(), arg[i].ToString());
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
				for (int i = 0; i < keys.Length; i++) {
					if(string.IsNullOrEmpty(arg[i].ToString())){
						GameObjectProvider.Instance.StartupObject(keys[i].ToString());
					}else{
						GameObjectProvider.Instance.StartupObject(keys[i].ToString(), arg[i].ToString());
					}
				}
			}
		}
	}
}
