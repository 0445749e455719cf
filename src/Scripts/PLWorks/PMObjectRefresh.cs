using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Sends Refresh to each keyed object, on enter or on exit depending on actionInStateExit.
	/// </summary>
	[ActionCategory("GameObject")]	
	public class PMObjectRefresh : FsmStateAction
	{		
		public bool actionInStateExit;
		public FsmString[] keys;
		public override void Reset(){
			keys = new FsmString[1];
		}

		// Code that runs on entering the state.
		public override void OnEnter()
		{	
			if(!actionInStateExit){
				for (int i = 0; i < keys.Length; i++) {
					GameObject go = GameObjectProvider.Instance.GetObject(keys[i].ToString());
					// Keys with no object are skipped. DontRequireReceiver stops objects without a
					// Refresh method from raising an error.
					if(go != null){
						go.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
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
					GameObject go = GameObjectProvider.Instance.GetObject(keys[i].ToString());
					if(go != null){
						go.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
}
