/*
 * Steps an intro animation forward on a timer or a button press. Once the animator is in state
 * "p4", the next step sends START to the game state machine instead of advancing.
 */
using UnityEngine;
using DarkTonic.MasterAudio;

public class Intro : MonoBehaviour 
{
	public Animator anim;
	float startTime;

	void OnEnable()
	{
		startTime = Time.time;

		// The first auto-advance waits titleDelay; each later one waits nextDelay.
		nextUpdateTime = Time.time + titleDelay;
	}
	
	public void ButtonAct_Next()
	{
		if (anim.GetCurrentAnimatorStateInfo(0).IsName("p4"))
		{
			nextUpdateTime = Time.time + nextDelay;
			GameControl.Instance.fsm.SendEvent("START");
		}
		else
		{
			// A tap also restarts the timer, so auto-advance waits a full nextDelay after it.
			nextUpdateTime = Time.time + nextDelay;
			anim.SetTrigger("nextTrigger");
		}
	}

    float nextUpdateTime;
    public float titleDelay = 3.0f;
    public float nextDelay = 3.0f;
    void Update()
    {
        if (Time.time > nextUpdateTime)
        {
            if (anim.GetCurrentAnimatorStateInfo(0).IsName("p4"))
            {
                nextUpdateTime = Time.time + nextDelay;
                GameControl.Instance.fsm.SendEvent("START");
            }
            else
            {
                nextUpdateTime = Time.time + nextDelay;
                anim.SetTrigger("nextTrigger");
            }
        }
    }
}
