/*
 * Fills a character card with portrait, name, level, a stat line and optional skill, cost and
 * hired widgets, skipping any widget left unassigned. Init stores the data and hides the card on
 * null, and OnLocalize redraws it so localized text follows the language. Stats are recomputed
 * through UpdateFinalStat, and in final-stat mode each stat shows its bonus over the base value.
 * The three button handlers pass this slot to the activator as SelectChar, SelectChar2 or
 * SelectChar3.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharSimpleSlot : MonoBehaviour {
    public GameObject activator;

    public GameObject anchor;

    public Text nameText;
    public Image charImage;

    public SpcSimpleSlot spcSlot;
    public SkillSimpleSlot skillSlot;
    public SkillPassiveSimpleSlot skillPassiveSlot;

    public Text statText;

    public Text lvText;

    public DCCostControl hireCostControl;
    public GameObject onceHiredMarkObj;

    [HideInNormalInspector]
    public CharData charData;

    /// <summary>
    /// When set, the stat line also includes HP and uses the simpleHPStat2 format instead of
    /// simpleStat2.
    /// </summary>
    public bool isShowHP;
    /// <summary>
    /// Only takes effect together with a versionNumber above zero, and makes stats show final
    /// values with their bonus.
    /// </summary>
    public bool isFinalStatDisplay;

    public void Init(CharData data)
    {
        // init member variables
        charData = data;
        // With no character the card is hidden and no other widget is touched.
        if (charData == null)
        {
            if (anchor != null)
                anchor.SetActive(false);
            return;
        }
        if (anchor != null)
            anchor.SetActive(true);
        UpdateSlot();
    }

    void OnLocalize()
    {
        if (charData == null)
        {
            if (anchor != null)
                anchor.SetActive(false);
            return;
        }
        UpdateSlot();
    }

    void UpdateSlot()
    {
        UserData userData = DataClass.Instance.userData;
        charImage.sprite = charData.GetOriginal().fullBodySprite;
        charImage.SetNativeSize();
        // Recomputed here so the finalStat values read below are current.
        charData.UpdateFinalStat();

        if (spcSlot != null)
            spcSlot.Init(charData);
        if (skillSlot != null)
            skillSlot.Init(charData);
        if (skillPassiveSlot != null)
            skillPassiveSlot.Init(charData);

        if (nameText != null)
            nameText.text = Localization.Get(charData.fullName);

        // Level counts from zero, so Level 0 shows as "LV 1".
        lvText.text = string.Format("LV {0}", charData.Level + 1);

        if (isShowHP)
        {
            // Each stat becomes its final value plus the int difference from the base, so a final
            // atk of 25 over a base of 20 gives "25(+5)". Speed always shows the base value.
            if (isFinalStatDisplay && charData.versionNumber > 0)
                statText.text = string.Format(Localization.Get("simpleHPStat2"),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.hp, (int)charData.finalStat.hp - (int)charData.stat.hp),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.atk, (int)charData.finalStat.atk - (int)charData.stat.atk),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.def, (int)charData.finalStat.def - (int)charData.stat.def),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.con, (int)charData.finalStat.con - (int)charData.stat.con),
                                              charData.stat.spd);
            else
                statText.text = string.Format(Localization.Get("simpleHPStat2"),
                                              charData.stat.hp,
                                              charData.stat.atk,
                                              charData.stat.def,
                                              charData.stat.con,
                                              charData.stat.spd);
        }
        else
        {
            // Same layout without HP.
            if (isFinalStatDisplay && charData.versionNumber > 0)
                statText.text = string.Format(Localization.Get("simpleStat2"),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.atk, (int)charData.finalStat.atk - (int)charData.stat.atk),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.def, (int)charData.finalStat.def - (int)charData.stat.def),
                                              string.Format("{0}<color=lime>(+{1})</color>", charData.finalStat.con, (int)charData.finalStat.con - (int)charData.stat.con),
                                              charData.stat.spd);
            else
                statText.text = string.Format(Localization.Get("simpleStat2"),
                                              charData.stat.atk,
                                              charData.stat.def,
                                              charData.stat.con,
                                              charData.stat.spd);
        }

        // The cost and hired mark are optional widgets, like the name and skill slots.
        if (hireCostControl != null)
            hireCostControl.Cost = charData.GetHireCost();

        if (onceHiredMarkObj != null)
            onceHiredMarkObj.SetActive(charData.isHired);
    }

    public void ButtonActSelectThis()
    {
        // Uses the default SendMessage options, so Unity logs an error if the activator has no
        // SelectChar method.
        activator.SendMessage("SelectChar", this);
    }

    public void ButtonActSelect2This()
    {
        activator.SendMessage("SelectChar2", this);
    }

    public void ButtonActSelect3This()
    {
        activator.SendMessage("SelectChar3", this);
    }
}
