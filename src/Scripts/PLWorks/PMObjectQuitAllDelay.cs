/*
 * PlayMaker action that waits time seconds, counted in scaled frame time or in real time. It then
 * finishes the state and asks GameObjectProvider to quit every active object except those named in
 * exceptObj. A time of zero or less does this at once on entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Delays a State from finishing by the specified time. NOTE: Other actions continue, but FINISHED can't happen before Time.")]
	public class PMObjectQuitAllDelay : FsmStateAction
	{
		[RequiredField]
		public FsmFloat time;
		public bool realTime;
		private float startTime;
		private float timer;
		public string[] exceptObj;

		public override void Reset()
		{
			time = 1f;
			realTime = false;
			exceptObj = new string[1];
		}

		public override void OnEnter()
		{
			if(time.Value <= 0f)
			{
				quit();
				Finish();
			}else{
				// The start stamp matters only in realTime mode; the scaled timer starts from
				// zero.
				startTime = FsmTime.RealtimeSinceStartup;
				timer = 0.0f;
			}
		}

		public override void OnUpdate()
		{
			if(realTime)
				timer = FsmTime.RealtimeSinceStartup - startTime;
			else
				timer += Time.deltaTime;
			if(timer < time.Value)
				return;
			Finish();
			quit();
		}

		private void quit()
		{
			GameObjectProvider.Instance.QuitAllActivedObject(exceptObj);
		}
	}
}
