using UnityEngine;
using HutongGames.PlayMaker;


namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Plays musicSource through MusicManager with the given fades and sets the master volume. This
	/// runs on enter, or on exit when actionInStateExit is set.
	/// </summary>
	[ActionCategory("GameObject")]	
	public class PMMusicPlay : FsmStateAction
	{		
		public bool actionInStateExit;
		public AudioClip musicSource;
		public FsmFloat volume;
		public float fadeOut;
		public float fadeIn;
		public override void Reset(){
			actionInStateExit = false;
			musicSource = null;
		}

		// Code that runs on entering the state.
		public override void OnEnter()
		{
			if(!actionInStateExit){
				MusicManager.play(musicSource, fadeOut, fadeIn);
				MusicManager.masterVolume = volume.Value;
			}
			// Code that runs when the state is exited is in OnExit()

			Finish();
		}

		// Code that runs when exiting the state.
		public override void OnExit()
		{
			if(actionInStateExit){
				MusicManager.play(musicSource, fadeOut, fadeIn);
				MusicManager.masterVolume = volume.Value;
			}
		}
	}
}
