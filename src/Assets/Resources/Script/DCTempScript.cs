/*
 * Small Unity components that drive per-frame effects (particle settings, colour fades, sprite
 * sequences, texture scrolling, rotation and scale pinning, sibling order), a count-up or
 * count-down timer, an audio lookup singleton with fading audio objects, and merge rules for
 * versioned file data. The curve-driven animators record a start time in OnEnable and evaluate
 * their AnimationCurve with the seconds elapsed since then, so re-enabling an object restarts its
 * animation. AudioProvider keeps one static instance that resolves DCAudioData by name or
 * DCObjectType. DCAudioControl fades volume by letting a DCAnimation count run from 0 to 100 or
 * back. DCFileData merges a newer body into its own according to the newer file's control type:
 * overwrite, append (add missing keys) or update (add missing keys and drop keys the new data
 * lacks).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

#region 맛보기 최적화


#region 내부 최적화 스크립트

/// <summary>
/// Each Update, writes the emission rate, start speed and start size from curves keyed by seconds
/// since enable. A property is written only when its dontUse flag is cleared, and all three flags
/// default to true, so the component changes nothing until one of them is unchecked.
/// </summary>
public class DCParticleRateAnim:MonoBehaviour
{
	public ParticleSystem ptc;
	public AnimationCurve rateCrv;
	public AnimationCurve speedCrv;
	public AnimationCurve sizeCrv;

	public bool reset;
	public bool dontUseRate = true;
	public bool dontUseSpeed = true;
	public bool dontUseSize = true;

	#region Private Variable

	private float startTime;

	#endregion

	#region System Method

	void Awake()
	{
		// Falls back to the ParticleSystem on the same object when none is assigned in the
		// inspector.
		if (ptc == null)
		{
			ptc = base.gameObject.GetComponent<ParticleSystem> ();
		}
	}

	void OnEnable()
	{
		if (this.reset)
		{
			// With reset set, particles already alive are cleared, so each enable starts from an
			// empty system.
			ptc.Clear();
		}
		this.startTime = Time.time;
	}
	void Update()
	{
		if (!this.dontUseRate)
		{
			// The curve input is scaled seconds since OnEnable: enabled at 3.0 and now 4.5
			// evaluates the curve at 1.5.
			var rateAnimVar = this.rateCrv.Evaluate(Time.time - startTime);
			ptc.emissionRate = rateAnimVar;
		}
		if (!this.dontUseSpeed)
		{
			var speedAnimVar = this.speedCrv.Evaluate(Time.time - startTime);
			ptc.startSpeed = speedAnimVar;
		}
		if (!this.dontUseSize)
		{
			var sizeAnimVar = this.sizeCrv.Evaluate(Time.time - startTime);
			ptc.startSize = sizeAnimVar;
		}
	}

	#endregion
}

/// <summary>
/// Points rotAnchor along the direction of motion, using a ring buffer of the last frameCount
/// positions.
/// </summary>
public class DCRotateToForward : MonoBehaviour
{
	public int frameCount = 5;
	public Transform rotAnchor;
	public Vector3 upward;

	private Transform myTransform;
	private Vector3[] oldPos;
	private int readPoint;

	#region Monobehaviour

	public void Awake ()
	{
		myTransform = transform;
		// Seeding every slot with the current position makes the first frames measure zero
		// displacement rather than distance from the origin.
		oldPos = new Vector3[frameCount];
		for (int a = 0; a < frameCount; a++)
		{
			oldPos [a] = transform.position;
		}
	}

	void OnEnable()
	{
		readPoint = 0;
		for (int a = 0; a < frameCount; a++)
		{
			oldPos [a] = transform.position;
		}
	}

	#endregion

	#region Private Method

	private Vector3 GetOldPos(int count)
	{
		// Negative counts clamp to slot 0, so before the buffer has filled the oldest reading
		// comes from slot 0.
		if (count < 0)
		{
			count = 0;
		}
		return oldPos [count % frameCount];
	}

	private void SetOldPos(int count, Vector3 pos)
	{
		if (count < 0)
		{
			count = 0;
		}
		oldPos [count % frameCount] = pos;
	}

	#endregion

	void Update()
	{
		if (myTransform == null)
		{
			return;
		}
		// Looks at position + (position - older position), that is, along the displacement from
		// frameCount - 1 updates ago. With frameCount 5 and readPoint 7 it reads slot (7-4)%5 = 3,
		// written at readPoint 3. The read comes before the write, which fills slot 7%5 = 2.
		rotAnchor.LookAt (myTransform.position * 2.0f - GetOldPos (readPoint - frameCount + 1), upward);
		SetOldPos (readPoint, myTransform.position);
		readPoint++;
	}

}



public class DCSendMessage:MonoBehaviour
{
	public GameObject target;

	public void SendMessageToTarget(string msg)
	{
		// DontRequireReceiver means a method name that no component on target implements is
		// ignored without an error.
		target.SendMessage (msg, SendMessageOptions.DontRequireReceiver);
	}

}

/// <summary>
/// Moves this transform within its parent's child order. With fromLast the index is childCount -
/// siblingIndex: 6 children and siblingIndex 1 give index 5, the last slot. The index is applied
/// once in OnEnable (immediatly), once at end of frame, or on every Update (everyFrame).
/// </summary>
public class DCSiblingControl : MonoBehaviour
{
	public int siblingIndex;
	public bool fromLast;
	public bool everyFrame;
	public bool immediatly;

	#region MonoBehaviour

	void OnEnable()
	{
		if (immediatly)
		{
			if (fromLast)
			{
				transform.SetSiblingIndex (transform.parent.childCount - siblingIndex);
			}
			else
			{
				transform.SetSiblingIndex (siblingIndex);
			}
		}
		else
		if (!everyFrame)
		{
			// Runs only when neither immediatly nor everyFrame is set. If both are set, the index
			// is applied in OnEnable and again on every Update.
			StartCoroutine (SetSiblingIndex ());
		}
	}

	IEnumerator SetSiblingIndex()
	{
		// The index is applied after the rest of the frame has run, so childCount already includes
		// siblings added earlier in that frame.
		yield return new WaitForEndOfFrame ();
		if (fromLast)
		{
			transform.SetSiblingIndex (transform.parent.childCount - siblingIndex);
		}
		else
		{
			transform.SetSiblingIndex (siblingIndex);
		}
	}

	void Update()
	{
		if (everyFrame)
		{
			if (fromLast)
			{
				transform.SetSiblingIndex (transform.parent.childCount - siblingIndex);
			}
			else
			{
				transform.SetSiblingIndex (siblingIndex);
			}
		}
	}

	#endregion

}

/// <summary>
/// After destroyTime seconds from enable, it either deactivates the object or hands it to
/// GameObjectProvider.KillObject. With ignoreTimeScale the clock is realtimeSinceStartup, so a zero
/// timeScale does not delay it.
/// </summary>
[AddComponentMenu("ValtaLix/anim/simple Destroy")]
public class DCSimpleDestroy : MonoBehaviour
{
	public float destroyTime;
	public bool disableObject;
	public bool ignoreTimeScale;

	private float startTime;
	private bool isCompleted;

	#region My Method
	/// <summary>
	/// 실행시킵니다.
	/// </summary>
	public void Quit()
	{
		if (disableObject)
		{
			gameObject.SetActive (false);
		}
		else
		{
			GameObjectProvider.Instance.KillObject (this.gameObject);
		}
	}
	#endregion

	#region MonoBehaviour

	void OnEnable()
	{
		// Resetting on every enable lets a reused object count down again.
		isCompleted = false;
		startTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
	}

	void Update()
	{
		if (isCompleted)
		{
			return;
		}

		// The comparison is strict, so a destroyTime of 0 fires on the first Update whose elapsed
		// time is above zero.
		if(((ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) - startTime) > destroyTime)
		{
			// The flag is set before Quit, so Quit runs at most once per enable.
			isCompleted = true;
			Quit ();
		}
	}
	#endregion
}


/// <summary>
/// Sets targetObj and each entry of targetList to enableTarget when this object is enabled,
/// disabled, or both, as the two exec flags choose. Both hooks apply the same value.
/// </summary>
public class DCSimpleEnable : MonoBehaviour
{
	public GameObject targetObj;
	public GameObject[] targetList;
	public bool onDiableExec;
	public bool onEnableExec = true;
	public bool enableTarget = true;

	#region MonoBehaviour

	void OnEnable()
	{
		if (this.onEnableExec)
		{
			if (this.targetObj != null)
			{
				targetObj.SetActive (this.enableTarget);
			}
			foreach(GameObject obj in this.targetList)
			{
				obj.SetActive (this.enableTarget);
			}
		}
	}

	void OnDisable()
	{
		if (this.onDiableExec)
		{
			if (this.targetObj != null)
			{
				targetObj.SetActive (this.enableTarget);
			}
			foreach(GameObject obj in this.targetList)
			{
				obj.SetActive (this.enableTarget);
			}
		}
	}

	#endregion

}

public class DCSoundPop : MonoBehaviour
{
	public string soundName;

	#region MonoBehaviour

	void OnEnable()
	{
		// Plays the named sound through DCUtility each time the object is enabled.
		DCUtility.soundPopAtOrigin (this.soundName, false);
	}

	#endregion
}

/// <summary>
/// Blends the sprite colour from startColor to endColor by the curve value at the seconds since
/// enable. Color.Lerp clamps the curve value to 0..1.
/// </summary>
public class DCSpriteColorAnim : MonoBehaviour
{
	public SpriteRenderer img;
	public AnimationCurve animCurve;
	public Color startColor;
	public Color endColor;

	private float startTime;

	#region MonoBehaviour

	void OnEnable()
	{
		startTime = Time.time;

		if (img == null)
		{
			img = base.gameObject.GetComponent<SpriteRenderer> ();
		}
	}

	void Update()
	{
		img.color = Color.Lerp (startColor, endColor, animCurve.Evaluate(Time.time - startTime));
	}

	// flush, Start CallBack
	public void OnRefresh()
	{
		startTime = Time.time;
		img.color = Color.Lerp (startColor, endColor, animCurve.Evaluate(Time.time - startTime));
	}

	#endregion
}

/// <summary>
/// Treats the curve output as progress from 0 to 1 across spriteSeq.
/// </summary>
public class DCSpriteSeqAnim : MonoBehaviour
{
	public Sprite[] spriteSeq;
	public AnimationCurve animCurve;
	public SpriteRenderer sprite;

	#region Private Variable

	private float startTime;

	#endregion

	#region MonoBehaviour

	void OnEnable()
	{
		startTime = Time.time;
	}

	void Update()
	{
		float evaluate = this.animCurve.Evaluate (Time.time - startTime);
		// With 8 sprites, a curve value of 0.5 gives floor(4) = index 4. A value of 1.0 gives 8,
		// which is clamped to 7, and negative values clamp to 0.
		this.sprite.sprite = this.spriteSeq [Mathf.Clamp(Mathf.FloorToInt (evaluate * this.spriteSeq.Length), 0, this.spriteSeq.Length - 1)];
	}
	#endregion
}

/// <summary>
/// Same colour blend as DCSpriteColorAnim, applied to a UI Text, with an optional unscaled clock.
/// </summary>
public class DCTextColorAnim : MonoBehaviour
{
	public Text text;
	public AnimationCurve animCurve;
	public Color startColor;
	public Color endColor;
	public bool ignoreTimeScale;

	private float startTime;

	#region MonoBehaviour

	void OnEnable()
	{
		startTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;

		if (text == null)
		{
			text = base.gameObject.GetComponent<Text> ();
		}
	}

	void Update()
	{
		text.color = Color.Lerp (startColor, endColor, animCurve.Evaluate((ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) - startTime));
	}

	// flush, Start CallBack
	public void OnRefresh()
	{
		startTime = ignoreTimeScale ? Time.realtimeSinceStartup : Time.time;
		text.color = Color.Lerp (startColor, endColor, animCurve.Evaluate((ignoreTimeScale ? Time.realtimeSinceStartup : Time.time) - startTime));
	}

	#endregion
}

/// <summary>
/// Scrolls the _MainTex offset by speed texture units per second.
/// </summary>
public class DCTextureTilingAnim:MonoBehaviour
{
	public Renderer render;
	public Vector2 speed;

	#region Private Variable
	private Vector2 currentOffset;
	#endregion

	#region System Method
	void OnEnable()
	{
		this.currentOffset = Vector2.zero;
	}

	void Update()
	{
		// smoothDeltaTime is Unity's smoothed frame time, so single-frame hitches move the offset
		// less.
		this.currentOffset += this.speed * Time.smoothDeltaTime;
		// The remainder keeps each component within (-1, 1) so the offset does not grow without
		// bound. For example, 0.95 + 0.1 = 1.05 becomes 0.05, and -1.05 becomes -0.05.
		this.currentOffset = new Vector2 (this.currentOffset.x % 1, this.currentOffset.y % 1);
		// Renderer.material gives this renderer its own material instance, so other renderers
		// sharing the material are not scrolled.
		this.render.material.SetTextureOffset ("_MainTex", this.currentOffset);
	}

	#endregion
}

/// <summary>
/// Counts from startTime toward finalTime, upward or downward depending on which is larger, shows
/// the value in timeText and invokes onTimeEnd on arrival. Elapsed time is derived from the start,
/// stop and pause timestamps rather than accumulated each frame.
/// </summary>
public class DCTimerNumberAnim:MonoBehaviour
{
	public float startTime;
	public float finalTime;

	private float start;
	private float pauseStart;
	/// <summary>
	/// Zero means not stopped; any other value is the Time.time at which the timer stopped, and the
	/// displayed value freezes there.
	/// </summary>
	private float stop;
	/// <summary>
	/// Total seconds spent paused, accumulated by resumeTimer.
	/// </summary>
	private float pauseDuration;
	private bool timerRun;
	private bool pause;
	public Text timeText;

	public string formatString;

	public bool floatToFloor;
	public bool startWithEnable;

	public DCAction onTimeEnd;


	#region MonoBehaviour
	void Awake()
	{
		if (this.timeText == null)
		{
			this.timeText = base.gameObject.GetComponent<Text> ();
		}
	}

	void OnEnable()
	{
		initTimer ();
		if (startWithEnable)
		{
			startTimer ();
		}
	}

	#endregion

	#region My Method
	/*
	    getCurrentTime 
	    get current Time by stop and start calc (pause성에 대해 고려함)
	*/
	public float getCurrentTime()
	{
		// Neither started nor stopped yet: the display holds startTime.
		if (!timerRun && stop == 0)
		{
			return startTime;
		}
		else if (stop != 0)
		{
			float calcVar = stop - start - pauseDuration;
			return (startTime > finalTime) ? startTime - calcVar : startTime + calcVar;
		}
		else
		{
			// While paused, the open pause is subtracted as well, so the value holds. Example:
			// startTime 10, finalTime 0, started at 2, paused at 5, now 7: calcVar = 7-2-0-2 = 3,
			// showing 7.
			float calcVar = Time.time - start - pauseDuration - (pause ? Time.time - pauseStart : 0);
			return startTime > finalTime ? startTime - calcVar : startTime + calcVar;
		}
	}

	/*
	    updateLabel 
	    update Label, don't compare with start vasis value.
	*/
	void updateLable()
	{
		float currentTime = getCurrentTime ();

		// When the end is crossed, stop is moved back by the overshoot so the frozen value is
		// exactly finalTime. Counting 10 to 0 from t=0, an Update at 10.02 stops at 10.02 and then
		// sets stop to 10.00. If startTime equals finalTime, neither branch runs and onTimeEnd is
		// never invoked.
		if (startTime > finalTime && stop == 0)
		{
			float calcVar = currentTime - finalTime;
			if (calcVar <= 0)
			{
				stopTimer ();
				stop += calcVar;
				currentTime = finalTime;
				onTimeEnd.doAction ();
			}
		}
		else if (startTime < finalTime && stop == 0)
		{
			float calcVar = currentTime - finalTime;
			if (calcVar >= 0)
			{
				stopTimer ();
				stop -= calcVar;
				currentTime = finalTime;
				onTimeEnd.doAction ();
			}
		}





		if (floatToFloor)
		{
			if (startTime > finalTime)
			{
				// Rounding goes toward the start value. A countdown uses Ceil, so 2.3 shows 3 and
				// 0 appears only at the end; counting up uses Floor.
				currentTime = Mathf.Ceil (currentTime);
			}
			else
			{
				currentTime = Mathf.Floor (currentTime);
			}
		}
		if (this.timeText != null)
		{
			// An empty format string falls back to "0", a whole-number format.
			this.timeText.text = currentTime.ToString (string.IsNullOrEmpty(this.formatString) ?  "0" : this.formatString);
		}

	}

	/*
	    initTimer
	    init the timer
	*/
	public void initTimer()
	{
		// start is not cleared, but with timerRun false and stop 0 the display returns to
		// startTime. initTimer must run before a stopped timer can count again, because a nonzero
		// stop keeps the value frozen.
		pauseDuration = 0;
		stop = 0;
		timerRun = false;
		pause = false;
		updateLable ();
	}

	/*
	    pauseTimer 
	    pauseTimer
	*/
	public void pauseTimer()
	{
		// A repeated pause is ignored, so pauseStart keeps the time of the first pause.
		if (pause)
		{
			return;
		}
		pause = true;
		pauseStart = Time.time;
		updateLable ();
	}

	/*
	    resumeTimer 
	    resumeTimer
	*/
	public void resumeTimer()
	{
		if (!pause) // pause가 아니면 재생할 수 없다
		{
			return;
		}
		pause = false;
		pauseDuration += Time.time - pauseStart;
	}

	/*
	    startTimer
	    timer Start
	*/
	public void startTimer()
	{
		// A second start is ignored; start is set only here.
		if (timerRun)
		{
			return;
		}
		timerRun = true;
		start = Time.time;
	}

	/*
	    stopTimer
	    timer Stop
	*/
	public void stopTimer()
	{
		stop = Time.time;
		timerRun = false;
		// Folding any open pause into pauseDuration keeps paused seconds out of the frozen value.
		resumeTimer ();
	}
	#endregion

	void Update()
	{
		// The label refreshes only while running and unpaused; initTimer and pauseTimer refresh it
		// themselves.
		if (!timerRun)
		{
			return;
		}
		if (pause)
		{
			return;
		}
		updateLable ();
	}

}


public class DCWorldRotFix:MonoBehaviour
{
	public Vector3 rot;

	#region MonoBehaviour

	void OnEnable()
	{
		// Euler angles are written in world space every frame, so parent rotation has no lasting
		// effect.
		transform.eulerAngles = rot;
	}

	void Update()
	{
		transform.eulerAngles = rot;
	}

	#endregion

}

/// <summary>
/// Keeps the world scale captured in Awake by rescaling localScale whenever the parent chain
/// changes it. Example: captured (1,1,1), then the parent is scaled to 2, so lossyScale is 2 and
/// localScale becomes 1*(1/2) = 0.5.
/// </summary>
[AddComponentMenu("ValtaLix/anim/World scaleFix")]
public class DCWorldScaleFix:MonoBehaviour
{
	private Vector3 worldScale;
	private Transform myTransform;

	[Range(0.000f, 0.002f)]
	public float tolerence = 0.001f;

	void Awake()
	{
		myTransform = transform;
		worldScale = myTransform.lossyScale;
	}

	void Update()
	{
		// The tolerance on the distance between scale vectors skips corrections for tiny float
		// drift.
		if(Vector3.Distance(worldScale, myTransform.lossyScale) > tolerence)
		{
			myTransform.localScale = new Vector3 (
				myTransform.localScale.x * (worldScale.x / myTransform.lossyScale.x),
				myTransform.localScale.y * (worldScale.y / myTransform.lossyScale.y),
				myTransform.localScale.z * (worldScale.z / myTransform.lossyScale.z)
			);
		}
	}


}

/*
	test all
*/
public class OnDisableDebuger:MonoBehaviour
{
	void OnDisable()
	{
		// Logs each time the component is disabled, marking when its object goes inactive.
		Debug.Log ("break!");
	}
}







#endregion



#endregion






#region Audio


/// <summary>
/// 효과음 제어
/// </summary>
public class AudioProvider:MonoBehaviour
{
	/// <summary>
	/// The single provider set in Awake; it is never cleared here.
	/// </summary>
	public static AudioProvider Instance;

	public DCAudioData[] audioData;

	void Awake()
	{
		// Destroys itself if an instance already exists or if no object tagged StartScene is
		// present, so only a provider in the start scene becomes Instance.
		if (AudioProvider.Instance != null || GameObject.FindGameObjectWithTag ("StartScene") == null)
		{
			GameObject.Destroy (this.gameObject);
		}
		else
		{
			AudioProvider.Instance = this;
		}
	}

	// 펑션
	public DCAudioData GetAudioData(string name)
	{
		// Linear search in which the first match wins, so later entries with the same name are
		// unreachable. Returns null when nothing matches.
		for (int i = 0; i < this.audioData.Length; i++)
		{
			if (this.audioData [i].name == name)
			{
				return this.audioData [i];
			}
		}
		return null;
	}
	public DCAudioData GetAudioData(DCObjectType oType)
	{
		for (int i = 0; i < this.audioData.Length; i++)
		{
			if (this.audioData [i].oType == oType)
			{
				return this.audioData [i];
			}
		}
		return null;
	}
	public AudioClip GetAudioClip(string name)
	{
		DCAudioData data = this.GetAudioData (name);
		if (data != null)
		{
			return data.clip;
		}
		return null;
	}
	public AudioClip GetAudioClip(DCObjectType oType)
	{
		DCAudioData data = this.GetAudioData (oType);
		if (data != null)
		{
			return data.clip;
		}
		return null;
	}
	/// <summary>
	/// Copies clip, pitch and volume onto the source and plays it. Returns false and leaves the
	/// source untouched when no entry matches; range and spread are not applied.
	/// </summary>
	public bool PlayAudioSource(AudioSource audio, string name)
	{
		DCAudioData data = this.GetAudioData (name);
		if (data == null)
		{
			return false;
		}
		audio.clip = data.clip;
		audio.pitch = data.pitch;
		audio.volume = data.volume;
		audio.Play ();
		return true;
	}
	public bool PlayAudioSource(AudioSource audio, DCObjectType oType)
	{
		DCAudioData data = this.GetAudioData (oType);
		if (data == null)
		{
			return false;
		}
		audio.clip = data.clip;
		audio.pitch = data.pitch;
		audio.volume = data.volume;
		audio.Play ();
		return true;
	}
}

#region Effect
/// <summary>
/// Fading audio object with states ready, fadein, play and fadeout. Fades run as a DCAnimation
/// count from 0 to 100 or back over fadeTime, and each step is passed to audioFade.
/// </summary>
public class DCAudioControl : DCObject
{
	public enum Stat
	{
		ready,
		fadein,
		fadeout,
		play
	}

	protected AudioSource aSrc;
	protected float volume;
	protected bool isStart;
	public float fadeTime;

	public bool endWithSoundOver;

	public Stat stat;

	void Start ()
	{
		if (!this.isStart)
		{
			this.stat = Stat.ready;
			this.isStart = true;
			this.aSrc = base.gameObject.GetComponent<AudioSource> ();
			// The inspector volume is kept as the full-volume target for fades.
			this.volume = this.aSrc.volume;
			this.aSrc.enabled = false;
		}
	}

	public void init()
	{
		// Same setup as Start, guarded by isStart, so calling init before Startup (ahead of Start)
		// works and Start then skips.
		if (!this.isStart)
		{
			this.stat = Stat.ready;
			this.isStart = true;
			this.aSrc = base.gameObject.GetComponent<AudioSource> ();
			this.volume = this.aSrc.volume;
			this.aSrc.enabled = false;
		}
	}

	public override void Startup ()
	{
		// Calls while already playing or fading in are ignored; a call during fade-out restarts
		// with a fade-in.
		if (this.stat == Stat.play || this.stat == Stat.fadein)
		{
			return;
		}
		this.audioStart ();
		if (this.fadeTime > 0f)
		{
			this.stat = Stat.fadein;
			this.aSrc.volume = 0f;
			// Steps follow the frame rate: fadeTime 0.5 at 60 fps gives 30 steps.
			int fc = Mathf.FloorToInt (this.fadeTime * SettingData.Instance.fps);
			// Stops any running fade on the object, so a fade-out still in progress cannot compete
			// with this one.
			DCAnimation.Stop (base.gameObject);
			DCAnimation.AddCountAnim (base.gameObject, 0L, 100L, fc, this.fadeTime, new Action<long> (this.audioFade), new Action (this.audioFadeInEnd), true);
		} else
		{
			this.stat = Stat.play;
			this.aSrc.volume = this.volume;
		}
		// Clears the waiters from an earlier play before starting fresh ones.
		base.StopAllCoroutines ();
		if (!this.aSrc.loop)
		{
			// A non-looping clip returns stat to ready after its length, but the source is not
			// disabled.
			base.StartCoroutine (this.waitForSoundStop ());
		}
		if (this.endWithSoundOver)
		{
			base.StartCoroutine (this.waitForSoundEnd ());
		}
		base.Startup ();
	}

	public override void Quit ()
	{
		// Quit is ignored when already ready or fading out.
		if (this.stat == Stat.ready || this.stat == Stat.fadeout)
		{
			return;
		}
		if (this.fadeTime > 0f)
		{
			this.stat = Stat.fadeout;
			int fc = Mathf.FloorToInt (this.fadeTime * SettingData.Instance.fps);
			DCAnimation.Stop (base.gameObject);
			DCAnimation.AddCountAnim (base.gameObject, 100L, 0L, fc, this.fadeTime, new Action<long> (this.audioFade), new Action (this.audioEnd), true);
		} else
		{
			this.stat = Stat.ready;
			this.audioEnd ();
		}

		base.Quit ();
	}

	public void audioFade(long n)
	{
		// n runs from 0 to 100: n = 50 with a stored volume of 0.8 gives 0.4.
		this.aSrc.volume = this.volume * ((float)n / 100f);
	}

	public void audioStart()
	{
		this.aSrc.enabled = true;
		this.aSrc.Play ();
	}

	public void audioFadeInEnd()
	{
		this.stat = Stat.play;
		this.aSrc.volume = this.volume;
	}

	public void audioEnd()
	{
		this.aSrc.volume = 0f;
		this.aSrc.Stop ();
		this.aSrc.enabled = false;
		this.stat = Stat.ready;
		if(this.endWithSoundOver)
		{
			// With endWithSoundOver, the end of playback also removes the object through
			// soundOver.
			this.soundOver ();
		}
	}

	protected virtual void soundOver()
	{
		GameObject.Destroy (base.gameObject);
	}

	IEnumerator waitForSoundStop()
	{
		// WaitForSeconds uses scaled time, so a timeScale change shifts when this fires.
		yield return new WaitForSeconds (this.aSrc.clip.length);
		this.stat = Stat.ready;
	}

	public virtual IEnumerator waitForSoundEnd()
	{	
		yield return new WaitForSeconds(this.aSrc.clip.length);
		GameObject.Destroy (base.gameObject);
	}
}


/// <summary>
/// Returns the object to the "audio" pool instead of destroying it when playback ends.
/// </summary>
public class DCAudioControlPoolSpawner : DCAudioControl
{
	public override IEnumerator waitForSoundEnd ()
	{	
		yield return new WaitForSeconds(this.aSrc.clip.length);
		PoolManagerUtility.Despawn ("audio", base.transform, false);
	}

	protected override void soundOver ()
	{
		PoolManagerUtility.Despawn ("audio", base.transform, false);
	}
}
#endregion

/// <summary>
/// One sound entry, matched by name or oType. The constructor defaults to pitch 1, volume 1, range
/// 10 and spread 10, and the Range attributes bound the inspector sliders.
/// </summary>
[Serializable]
public class DCAudioData
{
	public string name;
	public DCObjectType oType;
	public AudioClip clip;

	[Range (0f, 2f)]
	public float pitch;
	[Range (0f, 1f)]
	public float volume;
	[Range (0f, 500f)]
	public float range;
	[Range (0f, 500f)]
	public float spread;

	public DCAudioData ()
	{
		this.pitch = 1f;
		this.volume = 1f;
		this.range = 10f;
		this.spread = 10f;
	}
}

#endregion









#region ValtaLix #Frame v2 File Resource Data

/// <summary>
/// Wraps a Hashtable and merges newer data into it in one of three ways.
/// </summary>
public class DCFileBodyHashtable
{
	public Hashtable fileBody;
	/// <summary>
	/// Initializes a new instance of the <see cref="DCFileBodyHashtable"/> class.
	/// </summary>
	/// <param name="body">Body.</param>
	public DCFileBodyHashtable(Hashtable body)
	{
		this.fileBody = body;
	}

	/// <summary>
	/// Versions the overwrite.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void versionOverwrite(Hashtable newData)
	{
		// The old table is cleared in place, so any other reference to it sees it emptied, and is
		// then replaced with DCUtility.DeepCopy of newData.
		this.fileBody.Clear ();
		this.fileBody = DCUtility.DeepCopy<Hashtable> (newData);
	}

	/// <summary>
	/// Versions the append.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void versionAppend(Hashtable newData)
	{
		if (this.fileBody == null || newData == null)
		{
			return;
		}
		// Append adds only keys that are missing, so existing values win even when newData
		// differs. Keys must be strings, or the foreach cast throws.
		foreach (string key in newData.Keys)
		{
			if (!this.fileBody.ContainsKey (key))
			{
				this.fileBody[key] = newData[key];
			}
		}
	}

	/// <summary>
	/// Versions the update.
	/// </summary>
	/// <param name="newData">New data.</param>
	public void versionUpdate(Hashtable newData)
	{
		// Update keeps existing values, adds new keys and drops keys absent from newData. Example:
		// old {a:1, b:2} and new {a:9, c:3} give {a:1, c:3}.
		var removeList = new List<string> ();
		if (this.fileBody == null || newData == null)
		{
			return;
		}
		foreach (string key in newData.Keys)
		{
			if (!this.fileBody.ContainsKey (key))
			{
				this.fileBody[key] = newData[key];
			}
		}
		// Removals are collected first because a Hashtable cannot be modified while its keys are
		// being enumerated.
		foreach (string key in this.fileBody.Keys)
		{
			if (!newData.ContainsKey (key))
			{
				removeList.Add (key);
			}
		}
		foreach (string key in removeList)
		{
			this.fileBody.Remove (key);
		}
		removeList.Clear ();
	}

}

/// <summary>
/// A named, versioned file container with an untyped body. Constructors that take no Version use
/// 0.0.0, and those without a control type use noControl.
/// </summary>
[Serializable]
public class DCFileData
{
	#region Data
	public Version version; 
	public string fileName; 
	public DCFileVersionControlType versionControlType; 
	public DateTime readTime; 
	public DateTime writeTime; 

	public object fileBody;
	#endregion

	#region Method
	public DCFileData(){}
	public DCFileData(Version ver, string name)
	{
		this.version = ver;
		this.fileName = name;
		this.versionControlType = DCFileVersionControlType.noControl;
	}
	public DCFileData(string name)
	{
		this.version = new Version (0, 0, 0);
		this.fileName = name;
		this.versionControlType = DCFileVersionControlType.noControl;
	}
	public DCFileData(Version ver, string name, DCFileVersionControlType cType)
	{
		this.version = ver;
		this.fileName = name;
		this.versionControlType = cType;
	}
	public DCFileData(string name, DCFileVersionControlType cType)
	{
		this.version = new Version (0, 0, 0);
		this.fileName = name;
		this.versionControlType = cType;
	}
	public DCFileData(string name, object body)
	{
		this.version = new Version (0, 0, 0);
		this.fileName = name;
		this.versionControlType = DCFileVersionControlType.noControl;
		this.fileBody = body;
	}
	public DCFileData(Version ver, string name, DCFileVersionControlType cType, object body)
	{
		this.version = ver;
		this.fileName = name;
		this.versionControlType = cType;
		this.fileBody = body;
	}
	public DCFileData(string name, DCFileVersionControlType cType, object body)
	{
		this.version = new Version (0, 0, 0);
		this.fileName = name;
		this.versionControlType = cType;
		this.fileBody = body;
	}
	#endregion

	#region Property
	public object FileBody
	{
		get { return this.fileBody; }
		set { this.fileBody = value; }
	}
	#endregion

	#region Public Method
	/// <summary>
	/// The control type of the incoming file, not this one, picks the merge. Null inputs, null
	/// bodies and differing body types leave everything unchanged, as do DCDefault and noControl,
	/// which also keep the old version.
	/// </summary>
	public virtual void versionControl(DCFileData newVersion)
	{
		if(newVersion == null)
		{
			return;
		}
		if (this.fileBody == null || newVersion.FileBody == null)
		{
			return;
		}
		// The runtime types must match exactly; a subclass of the same base does not count.
		if (this.fileBody.GetType () != newVersion.FileBody.GetType ())
		{
			return;
		}
		switch (newVersion.versionControlType)
		{
		case DCFileVersionControlType.DCDefault:
		case DCFileVersionControlType.noControl: 
			return;
		case DCFileVersionControlType.overwrite:
			this.versionControlOverwrite (newVersion.fileBody);
			break;
		case DCFileVersionControlType.append:
			this.versionControlAppend (newVersion.fileBody);
			break;
		case DCFileVersionControlType.update:
			this.versionControlUpdate (newVersion.fileBody);
			break;
		}
		// The version is adopted after overwrite, append or update, even when the body type had no
		// merge routine.
		this.version = newVersion.version;
	}

	private void versionControlOverwrite(object newBody)
	{
		// The new body is stored by reference, with no copy.
		this.fileBody = newBody;
	}

	private void versionControlAppend(object newBody)
	{
		// Only Hashtable and Dictionary<string, Hashtable> bodies are merged; a body of any other
		// type stays as it was.
		if (this.fileBody.GetType () == typeof(Hashtable))
		{
			this.hashtableVersionAppend (this.fileBody as Hashtable, newBody as Hashtable);
		}
		if (this.fileBody.GetType () == typeof(Dictionary<string, Hashtable>))
		{
			this.dicHashtableVersionAppend (this.fileBody as Dictionary<string, Hashtable>, newBody as Dictionary<string, Hashtable>);
		}
	}

	private void versionControlUpdate(object newBody)
	{
		if (this.fileBody.GetType () == typeof(Hashtable))
		{
			this.hashtableVersionUpdate (this.fileBody as Hashtable, newBody as Hashtable);
		}
		if (this.fileBody.GetType () == typeof(Dictionary<string, Hashtable>))
		{
			this.dicHashtableVersionUpdata (this.fileBody as Dictionary<string, Hashtable>, newBody as Dictionary<string, Hashtable>);
		}
	}

	private void hashtableVersionAppend(Hashtable oldData, Hashtable newData)
	{
		if (oldData == null || newData == null)
		{
			return;
		}
		foreach (string key in newData.Keys)
		{
			if (!oldData.ContainsKey (key))
			{
				oldData[key] = newData[key];
			}
		}
	}

	public void hashtableVersionUpdate(Hashtable oldData, Hashtable newData)
	{
		List<string> removeList = new List<string> ();
		if (oldData == null || newData == null)
		{
			return;
		}
		foreach (string key in newData.Keys)
		{
			if (!oldData.ContainsKey (key))
			{
				oldData[key] = newData[key];
			}
		}
		foreach (string key in oldData.Keys)
		{
			if (!newData.ContainsKey (key))
			{
				removeList.Add (key);
			}
		}
		foreach (string key in removeList)
		{
			oldData.Remove (key);
		}
		removeList.Clear ();
	}

	private void dicHashtableVersionAppend(Dictionary<string, Hashtable> oldData, Dictionary<string, Hashtable> newData)
	{
		// Inner tables that exist on both sides are merged key by key; entries missing from
		// oldData are added by reference to the new table.
		foreach (string key in newData.Keys)
		{
			if (oldData.ContainsKey (key))
			{
				hashtableVersionAppend (oldData [key], newData [key]);
			}
			else
			{
				oldData [key] = newData [key];
			}
		}
	}

	private void dicHashtableVersionUpdata(Dictionary<string, Hashtable> oldData, Dictionary<string, Hashtable> newData)
	{
		// Example: old {x:{a, b}} and new {x:{a, c}, y:{...}}. The append step adds y and gives x
		// {a, b, c}; the loop then drops b, leaving x = {a, c} with a's old value.
		this.dicHashtableVersionAppend (oldData, newData);
		var removeList = new List<string> ();
		// Only the inner tables change inside this loop; outer keys are removed afterwards,
		// outside the enumeration.
		foreach (string key in oldData.Keys)
		{
			if (!newData.ContainsKey (key))
			{
				removeList.Add (key);
			}
			else
			{
				this.hashtableVersionUpdate (oldData [key], newData [key]);
			}
		}
		foreach (string key in removeList)
		{
			oldData.Remove (key);
		}
	}
	#endregion

}
#endregion
