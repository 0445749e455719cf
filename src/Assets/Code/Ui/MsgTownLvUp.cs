/*
 * Level-up toast: type picks the matching name and image tabs, and the level is displayed
 * one-based, so level 2 shows "Lv3". PopSound always plays "levelUp".
 */
using UnityEngine;
using UnityEngine.UI;

public class MsgTownLvUp : MonoBehaviour
{
    public DCTab nameTab;
    public DCTab imageTab;
    public Text levelupText;

    public void PopSound()
    {
        DCUtility.soundPopAtOrigin("levelUp");
    }

    public void Init(int type, int level)
    {
        nameTab.TabSelect(type);
        imageTab.TabSelect(type);
        levelupText.text = string.Format("Lv{0}", level + 1);
    }
}
