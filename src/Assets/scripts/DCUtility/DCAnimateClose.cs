/*
 * Extends DCObject so that Kill and Quit fire the Animator's exitTrigger and then finish either
 * when OnActionEnd runs or when quitDuration seconds pass, whichever comes first. Without an
 * Animator they finish at once. Kill ends by destroying the GameObject, and Quit ends by calling
 * the base Quit. The isQuit and isKill flags tell Update which ending to run.
 */
using UnityEngine;



public class DCAnimateClose : DCObject
{
    /// <summary>
    /// Shared by all instances; 0 means the hash has not been computed yet.
    /// </summary>
    static public int exitTriggerHash = 0;
    Animator anim;
    protected bool isQuit = false;
    protected bool isKill = false;

    float quitStartTime;
    public float quitDuration = 0.5f;
    
    void Awake()
    {
        anim = gameObject.GetComponent<Animator>();

        if (exitTriggerHash == 0)
        {
            exitTriggerHash = Animator.StringToHash("exitTrigger");
        }
    }

    void Start()
    {
        isQuit = false;
        isKill = false;
    }

    public override void Kill() {
        isKill = true;
        quitStartTime = Time.time;
        if (anim != null) {
            anim.SetTrigger( exitTriggerHash );
            // KillEnd unsubscribes itself, so this subscription lasts for one exit only.
            OnActionEnd.OnAction += KillEnd;
        } else KillEnd();
    }

    public override void Quit()
    {
        isQuit = true;
        quitStartTime = Time.time;
        if (anim != null)
        {
            anim.SetTrigger(exitTriggerHash);
            OnActionEnd.OnAction += QuitEnd;
        } else QuitEnd();
    }

    protected void KillEnd() {
        isQuit = false;
        isKill = false;
        OnActionEnd.OnAction -= KillEnd;
        // Above zero timeScale a tiny delay is used; at timeScale 0 the object is destroyed
        // immediately.
        if(Time.timeScale > 0) Destroy(gameObject, 0.001f);
		else Destroy(gameObject);
    }
    protected void QuitEnd()
    {
        isQuit = false;
        isKill = false;
        OnActionEnd.OnAction -= QuitEnd;
        base.Quit();
    }


    void Update()
    {
        if( !isQuit && !isKill) return;

        if (Time.time > quitStartTime + quitDuration)
        {
            // The flag is read before both are cleared, because clearing first would always select
            // KillEnd; if both were set, the Quit ending wins.
            bool k = isQuit;
            isQuit = false;
            isKill = false;
            if (k) QuitEnd();
            else KillEnd();
        }
    }
}
