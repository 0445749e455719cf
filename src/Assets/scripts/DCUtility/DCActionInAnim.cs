/*
 * Provides public hooks, each taking at most one int or string, that play a sound, start a legacy
 * animation or particle system picked by array index, or forward a message or a start, impact or
 * end action to a DCObject on the same GameObject. The index-based hooks return quietly when their
 * array is null or the index is at or past its end.
 */
using UnityEngine;

[AddComponentMenu("ValtaLix/anim/Action in animation")]
public class DCActionInAnim : MonoBehaviour {
	[System.Serializable]
	public class ObjectToAnimation {
		public GameObject obj;
		public string animName;
		public void play() {
			// A null or empty animName plays the object's default clip; otherwise the named clip
			// plays.
			if (string.IsNullOrEmpty(animName)) obj.animation.Play();
			else obj.animation.Play(animName);
		}
		public void stop() {
			obj.animation.Stop();
		}
	}
	public ObjectToAnimation[] objAnim;
	public ParticleSystem[] particleObj;

	public void SoundPop(string sound) {
        DCUtility.soundPopAtOrigin(sound, false);
	}

	public void playAnimOfObject(int num) {
		if (objAnim == null) {
			return;
		}
		if(num >= objAnim.Length) return;
		objAnim [num].play ();
	}

	public void particlePlay(int num) {
		if (particleObj == null) {
			return;
		}
		if(num >= particleObj.Length) return;
		particleObj [num].Play ();
	}

	public void particleStop(int num) {
		if (particleObj == null) {
			return;
		}
		if(num >= particleObj.Length) return;
		particleObj [num].Stop ();
		// Clear after Stop removes particles already emitted, so they vanish at once instead of
		// living out their lifetime.
		particleObj [num].Clear ();
	}

	public void mesageToObject(string msg) {
		// The DCObject is looked up on every call rather than cached, and the hook does nothing
		// when none is attached.
		DCObject dc = gameObject.GetComponent<DCObject> ();
		if (dc == null) {
			return;
		}
		dc.Message (msg);
	}

	public void sendActionStart() {
		DCObject dc = gameObject.GetComponent<DCObject> ();
		if (dc == null) {
			return;
		}
        dc.OnActionStart.doAction();
	}
	public void sendActionImpact() {
		DCObject dc = gameObject.GetComponent<DCObject> ();
		if (dc == null) {
			return;
		}
        dc.OnActionImpact.doAction();
	}
	public void sendActionEnd() {
		DCObject dc = gameObject.GetComponent<DCObject> ();
		if (dc == null) {
			return;
		}
        // On a DCAnimateClose, OnActionEnd is where Kill and Quit hook KillEnd and QuitEnd, so
        // calling this finishes a pending exit before its quitDuration timeout.
        dc.OnActionEnd.doAction();
	}
}
