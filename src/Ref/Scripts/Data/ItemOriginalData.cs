/*
 * Builds sorted, filtered item lists from a shared table of item definitions. The static dict
 * holds every definition, and MakeList turns it into fourteen static lists. Those lists cover all
 * items, the potion, weapon and armor categories, and weapon and armor subsets for each appearRate
 * tier. dict must be filled before MakeList runs, and the lists only reflect dict as it was at
 * that call.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;


[System.Serializable]
public class ItemOriginalData {
    /// <summary>
    /// Sole source for every list below; MakeList reads it and never writes it, and a null dict
    /// makes the first query throw ArgumentNullException.
    /// </summary>
    public static Dictionary<string, ItemOriginalData> dict;
    /// <summary>
    /// Every entry, ordered by dictionary key rather than by the id field; for keys "b" and "a" the
    /// order is a, b.
    /// </summary>
    public static List<ItemOriginalData> list;
    /// <summary>
    /// The category lists use ItemData.WhichCategory on itemType, so an item outside Potion, Weapon
    /// and Armor appears only in list.
    /// </summary>
    public static List<ItemOriginalData> potionList;
    public static List<ItemOriginalData> weaponList;
    public static List<ItemOriginalData> armorList;
    /// <summary>
    /// Weapons whose appearRate is Often; the next four lists hold the Rare, Unique, Legend and
    /// Ancient weapons, and a weapon with any other appearRate is only in weaponList.
    /// </summary>
    public static List<ItemOriginalData> itemList;
    public static List<ItemOriginalData> itemRareList;
    public static List<ItemOriginalData> itemUniqueList;
    public static List<ItemOriginalData> itemLegendList;
    public static List<ItemOriginalData> itemAncientList;
    /// <summary>
    /// Armor counterpart of the weapon tier lists, filtered by the same five appearRate values.
    /// </summary>
    public static List<ItemOriginalData> itemArmorList;
    public static List<ItemOriginalData> itemArmorRareList;
    public static List<ItemOriginalData> itemArmorUniqueList;
    public static List<ItemOriginalData> itemArmorLegendList;
    public static List<ItemOriginalData> itemArmorAncientList;

    public string id;
    public bool isOverlappable;
    public SSpritedNameVal[] sNameVal;
    /// <summary>
    /// Together with itemType, picks which tier list an entry lands in.
    /// </summary>
    public AppearRate appearRate;
    public ItemType itemType;
    public RangeCurve valUpLevel;
    public DCCost standardCost;

    /// <summary>
    /// Each call assigns new lists to all fourteen fields, so references taken before the call keep
    /// their old contents. Each query sorts dict separately by key before filtering, so every list
    /// keeps key order.
    /// </summary>
    public static void MakeList() {
        //全アイテム
        list = dict.OrderBy(kp => kp.Key).Select(kp => kp.Value).ToList();
        //薬瓶だけ
        potionList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Potion).Select(pair => pair.Value).ToList();
        //武器だけリスト
        weaponList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Select(pair => pair.Value).ToList();
        //防具だけリスト
        armorList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Select(pair => pair.Value).ToList();

        //武器のよくでるリスト
        itemList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Where(pair => pair.Value.appearRate == AppearRate.Often).Select(pair => pair.Value).ToList();
        //武器のレアリスト
        itemRareList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Where(pair => pair.Value.appearRate == AppearRate.Rare).Select(pair => pair.Value).ToList();
        //武器のユニークリスト
        itemUniqueList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Where(pair => pair.Value.appearRate == AppearRate.Unique).Select(pair => pair.Value).ToList();
        //武器のレジェンドリスト
        itemLegendList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Where(pair => pair.Value.appearRate == AppearRate.Legend).Select(pair => pair.Value).ToList();
        //武器のアンシェントリスト
        itemAncientList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Weapon).Where(pair => pair.Value.appearRate == AppearRate.Ancient).Select(pair => pair.Value).ToList();

        //防具のよくでるリスト
        itemArmorList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Where(pair => pair.Value.appearRate == AppearRate.Often).Select(pair => pair.Value).ToList();
        //防具のレアリスト
        itemArmorRareList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Where(pair => pair.Value.appearRate == AppearRate.Rare).Select(pair => pair.Value).ToList();
        //防具のユニークリスト
        itemArmorUniqueList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Where(pair => pair.Value.appearRate == AppearRate.Unique).Select(pair => pair.Value).ToList();
        //防具のレジェンドリスト
        itemArmorLegendList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Where(pair => pair.Value.appearRate == AppearRate.Legend).Select(pair => pair.Value).ToList();
        //防具のアンシェントリスト
        itemArmorAncientList = dict.OrderBy(pair => pair.Key).Where(pair => ItemData.WhichCategory(pair.Value.itemType) == ItemCategory.Armor).Where(pair => pair.Value.appearRate == AppearRate.Ancient).Select(pair => pair.Value).ToList();
    }
}
