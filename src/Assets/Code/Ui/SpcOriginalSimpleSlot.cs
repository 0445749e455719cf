/*
 * Icon slot for a character's base special type. The sprite name is the type's lowercase enum
 * name, and the level text is "1", or empty when the type is none. ButtonAct_Self opens the
 * spcOriginalDesc panel under UIAnchor and passes it the same data.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using BasicExtension;

public class SpcOriginalSimpleSlot : MonoBehaviour
{
    public Image spcImage;
    public Text spcLevelText;

    [HideInNormalInspector]
    public CharOriginalData charData;


    public void Init(CharOriginalData data)
    {
        charData = data;
        UpdateSlot();
    }

    void UpdateSlot()
    {
        spcImage.sprite = SpriteProvider.Instance.GetSprite(charData.stat.spc.ToString().ToLower());
        // The level text is optional, so prefabs without it show only the icon.
        if (spcLevelText != null)
        {
            spcLevelText.text = charData.stat.spc == ItemType.none ? string.Empty : "1";
        }
    }

    public void ButtonAct_Self()
    {
        SpcOriginalDesc act = GameObjectProvider.Instance.InstancePrefab("spcOriginalDesc", null, "UIAnchor").GetComponent<SpcOriginalDesc>();
        act.Init(charData);
    }
}
