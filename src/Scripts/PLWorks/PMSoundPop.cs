using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Plays soundName through DCUtility.soundPopAtOrigin on state enter, or on exit when
	/// actionInStateExit is set.
	/// </summary>
	[ActionCategory("GameObject")]	
	public class PMSoundPop : FsmStateAction
	{		
		public bool actionInStateExit;
		public string soundName;
		public override void Reset(){
			soundName = string.Empty;
		}

		// Code that runs on entering the state.
		public override void OnEnter()
		{
			if(!actionInStateExit){
				DCUtility.soundPopAtOrigin(soundName, false);
			}
			// Code that runs when the state is exited is in OnExit()

			Finish();
		}

		// Code that runs when exiting the state.
		public override void OnExit()
		{
			if(actionInStateExit){
				DCUtility.soundPopAtOrigin(soundName, false);
			}
		}
	}
}
