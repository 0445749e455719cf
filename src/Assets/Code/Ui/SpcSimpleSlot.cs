/*
 * Slot for a live character's special type. It shows an icon and, when present, the name, a
 * one-based level, an experience gauge and text, an upgrade mark and a fit mark. Each optional
 * part is null-checked, so one prefab layout can omit any of them. ButtonAct_Self plays a click
 * and opens the SpcDesc panel with the same character.
 */
using UnityEngine;
using System;
using UnityEngine.UI;
using BasicExtension;

public class SpcSimpleSlot : MonoBehaviour
{
    public Image spcImage;
    public Text spcNameText;
    public Text spcLevelText;
    public Text expText;
    public Transform spcExpGauge;
    public GameObject upgradeMarkObject;
    public GameObject spcFitObject;
    [HideInNormalInspector]
    public CharData charData;


    public void Init(CharData data)
    {
        charData = data;
        UpdateSlot();
    }

    void UpdateSlot()
    {
        spcImage.sprite = SpriteProvider.Instance.GetSprite(charData.stat.spc.ToString().ToLower());
        if (spcNameText != null)
        {
            spcNameText.text = Localization.Get(charData.stat.spc.ToString().ToLower());
        }
        if (spcLevelText != null)
        {
            // SpcLevel is zero-based, so level 0 displays as "1"; a type of none shows no level.
            spcLevelText.text = charData.stat.spc == ItemType.none ? string.Empty : (charData.SpcLevel + 1).ToString();
        }
        if (spcExpGauge != null)
        {
            // The gauge width is experience divided by the curve's requirement at the current
            // level, so 30 of 120 gives 0.25.
            spcExpGauge.localScale = new Vector3(charData.SpcExp / DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate(charData.SpcLevel), 1, 1);
        }
        if (expText != null)
        {
            expText.text = string.Format("{0}/{1}", charData.SpcExp, (int)DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate(charData.SpcLevel));
        }
        if (upgradeMarkObject != null)
        {
            // The upgrade mark appears once experience reaches the truncated requirement, so 120
            // of 120.7 already shows it.
            upgradeMarkObject.SetActive(charData.SpcExp >= (int)DataClass.Instance.appData.reqExpAtSpcLevel.Evaluate(charData.SpcLevel));
        }
        if (spcFitObject != null)
        {
            // && binds tighter than ||, so the fit mark shows when either the attack item or the
            // defence item is present and matches the special type.
            if (!ItemData.IsNullOrEmpty(charData.atkItem) && charData.atkItem.itemType == charData.stat.spc
                || !ItemData.IsNullOrEmpty(charData.defItem) && charData.defItem.itemType == charData.stat.spc)
            {
                spcFitObject.SetActive(true);
            }
            else
            {
                spcFitObject.SetActive(false);
            }
        }
    }

    public void ButtonAct_Self()
    {
        DCUtility.soundPopAtOrigin("click");

        SpcDesc act = GameObjectProvider.Instance.InstancePrefab("spcDesc", null, "UIAnchor").GetComponent<SpcDesc>();
        act.Init(charData);
    }
}
