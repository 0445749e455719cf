/*
 * Holds a toaster message's text and an optional sound name; PopSound plays that sound only when
 * Init was given a non-empty name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgSimpleText : MonoBehaviour
{
    public Text msgText;
    string popSound;

    public void PopSound()
    {
        if (!string.IsNullOrEmpty(popSound))
        {
            DCUtility.soundPopAtOrigin(popSound);
        }
    }

    public void Init(string msg, string soundName = "")
    {
        msgText.text = msg;
        popSound = soundName;
    }
}
