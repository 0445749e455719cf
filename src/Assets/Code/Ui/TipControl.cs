/*
 * Tip popup that pauses the game while it is shown. With delay 0 it pauses and plays "pop" at
 * once. Otherwise it hides its anchor and waits delay before showing, pausing and playing the
 * sound. Closing resumes the game, spawns the chained tip if one is named, and destroys this
 * object.
 */
using UnityEngine;

public class TipControl : MonoBehaviour
{
    public string chainTip;
    public float delay;
    public GameObject anchor;
    
    void OnEnable()
    {
        if (delay == 0)
        {
            GameControl.PauseGame();
            DCUtility.soundPopAtOrigin("pop");
        }
        else
        {
            anchor.SetActive(false);
            // WaitForTip is the callback run once the wait of delay finishes.
            DCAnimation.AddWaitAnim(gameObject, delay, WaitForTip, true, true);
        }
    }

    public void ButtonAct_Close()
    {
        GameControl.ResumeGame();
        if (!string.IsNullOrEmpty(chainTip))
        {
            // The chained tip is spawned before this one is destroyed, so a series of tips follow
            // one another.
            GameObjectProvider.Instance.InstancePrefab(chainTip, null, "UIAnchor");
        }
        Destroy(gameObject);        
    }

    void WaitForTip()
    {
        anchor.SetActive(true);
        GameControl.PauseGame();
        DCUtility.soundPopAtOrigin("pop");
    }
    
}
