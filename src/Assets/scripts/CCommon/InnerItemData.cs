/*
 * Mirrors an item, its sprite path and its options as [Serializable] classes so they can be saved,
 * and turns them back into ItemData, SSprite and ItemOptionData. Each Inner constructor copies
 * fields from its live object and builds nested Inner objects for the sprite and for each option.
 * Each Synchronization does the reverse and creates fresh live objects. A null source leaves every
 * field at its default, and the Synchronization methods handle the null lists and sprite this
 * leaves.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class InnerItemData
{
    public string id;                               //아이템 풀을 구분하기 위한 id
    public string instanceId;                       //DateTime을 기준으로 생성된 고유 Id, 이것을 기준으로 구분
    public InnerSSprite itemSprite;                 //아이템 이미지 정보
    public string itemName;                         //아이템 이름
    public ItemType itemType;                       //아이템타입 <- EX) 무기, 갑옷, 장신구
    public ItemGradeType gradeType;
    public int val;
    public int overlapCount;
    public List<InnerItemOptionData> optionList;

    public InnerItemData(ItemData data)
    {
        if (data == null)
        {
            return;
        }

        id = data.id;
        instanceId = data.instanceId;
        itemSprite = new InnerSSprite(data.itemSprite);
        itemName = data.itemName;
        itemType = data.itemType;
        gradeType = data.gradeType;
        val = data.val;
        overlapCount = data.overlapCount;

        optionList = new List<InnerItemOptionData>();
        // Expects data.optionList to be non-null; an empty list gives an empty optionList, and
        // options keep their order.
        for (int i = 0; i < data.optionList.Count; i++)
        {
            optionList.Add(new InnerItemOptionData(data.optionList[i]));
        }
    }

    public ItemData Synchronization()
    {
        ItemData itemData = new ItemData();
        
        itemData.id = id;
        itemData.instanceId = instanceId;

        // itemSprite is null when, for example, the object was built from null data; the live
        // item's sprite is then left unset.
        if (itemSprite != null)
        {
            itemData.itemSprite = itemSprite.Synchronization();
        }

        itemData.itemName = itemName;
        itemData.itemType = itemType;
        itemData.gradeType = gradeType;
        itemData.val = val;
        itemData.overlapCount = overlapCount;
        // The result always gets a list, which is empty when optionList is null.
        itemData.optionList = new List<ItemOptionData>();
        if (optionList != null)
        {
            for (int i = 0; i < optionList.Count; i++)
            {
                itemData.optionList.Add(optionList[i].Synchronization());
            }
        }

        return itemData;
    }

}
[Serializable]
public class InnerSSprite
{
    public string spriteAssetPath;

    public InnerSSprite(SSprite data)
    {
        if (data == null)
        {
            return;
        }

        spriteAssetPath = data.spriteAssetPath;
    }

    public SSprite Synchronization()
    {
        // The SSprite is built even when spriteAssetPath is null, so the SSprite constructor
        // decides how that path is handled.
        SSprite sprite = new SSprite(spriteAssetPath);
        return sprite;
    }
}
[Serializable]
public class InnerItemOptionData
{
    public ItemOptionType optionType;
    public float val;
    public InnerItemOptionData(ItemOptionData data)
    {
        if (data == null)
        {
            return;
        }

        optionType = data.optionType;
        val = data.val;
    }

    public ItemOptionData Synchronization()
    {
        ItemOptionData itemOptionData = new ItemOptionData(optionType, val);

        return itemOptionData;
    }
}
