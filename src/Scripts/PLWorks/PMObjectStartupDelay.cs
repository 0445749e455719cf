/*
 * PlayMaker action that waits time seconds, in scaled or real time, then finishes the state and
 * starts up each object named in keys through GameObjectProvider. A time of zero or less starts
 * them at once on entry.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.StateMachine)]
	[Tooltip("Delays a State from finishing by the specified time. NOTE: Other actions continue, but FINISHED can't happen before Time.")]
	public class PMObjectStartupDelay : FsmStateAction
	{
		[RequiredField]
		public FsmFloat time;
		public bool realTime;
		private float startTime;
		private float timer;
		[CompoundArray("Obj", "Name", "Arg")]
		public FsmString[] keys;
		public FsmString[] arg;

		public override void Reset()
		{
			time = 1f;
			realTime = false;
			keys = new FsmString[1];
			arg = new FsmString[1];
		}

		public override void OnEnter()
		{
			if(time.Value <= 0f)
			{
				startup();
				Finish();
			}else{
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
			startup();
		}

		private void startup()
		{
			for (int i = 0; i < keys.Length; i++) {
					// keys and arg are read with the same index, so arg needs at least as many
					// entries as keys. An empty arg starts the object with no argument.
					if(string.IsNullOrEmpty(arg[i].ToString())){
						GameObjectProvider.Instance.StartupObject(keys[i].ToString());
					}else{
						GameObjectProvider.Instance.StartupObject(keys[i].ToString(), arg[i].ToString());
					}
			}
		}
	}
}
