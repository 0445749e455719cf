/*
 * Shows the remaining turns of one blessing slot, normal or special as chosen by blessingMode,
 * through a two-tab display. Tab 0 appears when the slot is empty or has zero turns, and tab 1
 * with the count otherwise. While enabled, it listens to the user data's blessing-change event and
 * to the current blessing's remaining-turn event. OnDisable removes both handlers, the turn
 * handler only from the blessing held at that moment.
 */
using UnityEngine;
using UnityEngine.UI;

public class BlessingMark : MonoBehaviour
{
    /// <summary>
    /// Normal reads userData.blessingNormal and Special reads userData.blessingSpecial, in every
    /// method of this class.
    /// </summary>
    public enum BlessingMode { Normal, Special }
    public BlessingMode blessingMode;
    public Text blessingCountText;
    public DCTabSelect displayTab;

    void OnEnable ()
	{
        if(DataClass.Instance == null)
        {
            return;
        }

        UserData userData = DataClass.Instance.userData;

        // Added on each enable; OnDisable removes it.
        userData.OnBlessingChange.OnAction += UpdatePage;

        if(blessingMode == BlessingMode.Normal)
        {
            if(userData.blessingNormal == null)
            {
                // With no blessing in the slot there is no turn count to follow, so the empty tab
                // is shown.
                displayTab.TabSelect(0);
            }
            else
            {
                userData.blessingNormal.OnRemainTurnChange.OnAction += UpdateBlessing;
                UpdateBlessing(userData.blessingNormal.RemainTurn);
            }
        }
        else
        {
            if (userData.blessingSpecial == null)
            {
                displayTab.TabSelect(0);
            }
            else
            {
                userData.blessingSpecial.OnRemainTurnChange.OnAction += UpdateBlessing;
                UpdateBlessing(userData.blessingSpecial.RemainTurn);
            }
        }
	}

    /// <summary>
    /// Runs on blessing change and repeats the slot lookup from OnEnable. It subscribes to the turn
    /// event of whichever blessing the slot now holds and shows its current count.
    /// </summary>
    void UpdatePage()
    {
        UserData userData = DataClass.Instance.userData;

        if(blessingMode == BlessingMode.Normal)
        {
            if(userData.blessingNormal == null)
            {
                displayTab.TabSelect(0);
            }
            else
            {
                userData.blessingNormal.OnRemainTurnChange.OnAction += UpdateBlessing;
                UpdateBlessing(userData.blessingNormal.RemainTurn);
            }
        }
        else
        {
            if(userData.blessingSpecial == null)
            {
                displayTab.TabSelect(0);
            }
            else
            {
                userData.blessingSpecial.OnRemainTurnChange.OnAction += UpdateBlessing;
                UpdateBlessing(userData.blessingSpecial.RemainTurn);
            }
        }
    }

    void OnDisable ()
	{
        if(DataClass.Instance == null)
        {
            return;
        }

        UserData userData = DataClass.Instance.userData;

        if(blessingMode == BlessingMode.Normal)
        {
            if(userData.blessingNormal != null)
            {
                userData.blessingNormal.OnRemainTurnChange.OnAction -= UpdateBlessing;
            }
        }
        else
        {
            if(userData.blessingSpecial != null)
            {
                userData.blessingSpecial.OnRemainTurnChange.OnAction -= UpdateBlessing;
            }
        }

        userData.OnBlessingChange.OnAction -= UpdatePage;
    }

    /// <summary>
    /// A count of 3 selects tab 1 and writes "3"; a count of 0 selects tab 0 and leaves the text as
    /// it was.
    /// </summary>
    void UpdateBlessing (int blessing)
    {
        if (blessing == 0)
        {
            displayTab.TabSelect(0);
        }
        else
        {
            displayTab.TabSelect(1);
            blessingCountText.text = blessing.ToString();
        }
    }
}
