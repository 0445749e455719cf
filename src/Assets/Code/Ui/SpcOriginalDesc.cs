/*
 * Detail panel for a character's base special item type. It selects tab 1 when the stat's type is
 * none. Otherwise it selects tab 0, fills the icon slot from the same data, and writes the
 * localized type name and a description. The description is an attack or defence text filled with
 * the name and a bonus from the app data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BasicExtension;

public class SpcOriginalDesc : MonoBehaviour
{
    public DCTab spcTypeTab;
    public SpcOriginalSimpleSlot spcSlot;
    public Text spcNameText;
    public Text descText;

    CharOriginalData charData;


    public void Init(CharOriginalData data)
    {
        charData = data;
        // A type of none has no icon, name or bonus to show, so UpdateSlot is skipped entirely.
        if (charData.stat.spc == ItemType.none)
        {
            spcTypeTab.TabSelect(1);
        }
        else
        {
            spcTypeTab.TabSelect(0);
            UpdateSlot();
        }
    }

    void UpdateSlot()
    {
        spcSlot.Init(charData);

        string spcName = Localization.Get(charData.stat.spc.ToString().ToLower());
        spcNameText.text = spcName;
        // The bonus read with argument 0 is the number inserted as the second format argument of
        // the description.
        float bonus = DataClass.Instance.appData.GetSpcBonus(0);
        // Only armor uses the defence description; every other type, including weapons of any
        // kind, uses the attack description.
        switch (charData.stat.spc)
        {
            case ItemType.armor:
                descText.text = string.Format(Localization.Get("spcDetailDef"), spcName, bonus);
                break;
            default:
                descText.text = string.Format(Localization.Get("spcDetailAtk"), spcName, bonus);
                break;
        }
        
    }
}
