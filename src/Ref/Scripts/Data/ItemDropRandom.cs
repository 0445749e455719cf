using System.Collections.Generic;
using UnityEngine;

public static class ItemDropRandom {
    // a weapon or an armor; rarer lists less likely, an empty list falls back to a more common one
    public static ItemOriginalData GetBossItem() {
        bool isWeapon = Random.Range(0, 2) == 0;
        List<ItemOriginalData>[] lists = isWeapon
            ? new[] { ItemOriginalData.itemList, ItemOriginalData.itemRareList, ItemOriginalData.itemUniqueList, ItemOriginalData.itemLegendList, ItemOriginalData.itemAncientList }
            : new[] { ItemOriginalData.itemArmorList, ItemOriginalData.itemArmorRareList, ItemOriginalData.itemArmorUniqueList, ItemOriginalData.itemArmorLegendList, ItemOriginalData.itemArmorAncientList };
        int rate = Random.Range(0, 100);
        int rank = rate < 40 ? 0 : rate < 70 ? 1 : rate < 90 ? 2 : rate < 98 ? 3 : 4;
        while (rank > 0 && lists[rank].Count == 0) {
            rank--;
        }
        return lists[rank][Random.Range(0, lists[rank].Count)];
    }
}
