/*
 * Saves and restores the town: the levels and experience of the shop, mercenary camp and temple,
 * the shop's stock, the mercenary list, and the shop and mercenary refresh times. The constructor
 * reads a TownData through its capitalised members, and Synchronization writes the lowercase
 * members of a new TownData. Stock and mercenaries pass one by one through InnerItemData and
 * InnerCharData and keep their list order. When built from null, all fields stay at their defaults
 * and Synchronization yields empty lists and zero times.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class InnerTownData
{
    public int ShopLevel;                  //상점 레벨
    public int ShopExp;                    //상점 Exp
    public int MercLevel;                  //용병캠프 레벨
    public int MercExp;                    //용병캠프 Exp
    public int TempleLevel;                //구휼소 레벨
    public int TempleExp;                  //구휼소 Exp

    public List<InnerItemData> shopInventory;
    public List<InnerCharData> mercCharData;
    
    /// <summary>
    /// The four times are stored as doubles and copied unchanged in both directions; nothing here
    /// converts or checks them.
    /// </summary>
    public double lastShopUpdateTime;
    public double nextShopUpdateTime;
    public double lastMercUpdateTime;
    public double nextMercUpdateTime;

    public InnerTownData(TownData data)
    {
        if(data == null)
        {
            return;
        }

        ShopLevel = data.ShopLevel;
        ShopExp = data.ShopExp;
        MercLevel = data.MercLevel;
        MercExp = data.MercExp;
        TempleLevel = data.TempleLevel;
        TempleExp = data.TempleExp;

        shopInventory = new List<InnerItemData>();
        // Both source lists must be non-null; an empty list gives an empty saved list.
        for (int i = 0; i < data.shopInventory.Count; i++)
        {
            shopInventory.Add(new InnerItemData(data.shopInventory[i]));
        }

        mercCharData = new List<InnerCharData>();
        for (int i = 0; i < data.mercCharData.Count; i++)
        {
            mercCharData.Add(new InnerCharData(data.mercCharData[i]));
        }

        lastShopUpdateTime = data.lastShopUpdateTime;
        nextShopUpdateTime = data.nextShopUpdateTime;
        lastMercUpdateTime = data.lastMercUpdateTime;
        nextMercUpdateTime = data.nextMercUpdateTime;
    }

    public TownData Synchronization()
    {
        TownData townData = new TownData();

        townData.shopLevel = ShopLevel;
        townData.shopExp = ShopExp;
        townData.mercLevel = MercLevel;
        townData.mercExp = MercExp;
        townData.templeLevel = TempleLevel;
        townData.templeExp = TempleExp;

        // Fresh lists are always assigned, so the restored town never has null stock or mercenary
        // lists, even when this object holds none.
        townData.shopInventory = new List<ItemData>();
        if (shopInventory != null)
        {
            for (int i = 0; i < shopInventory.Count; i++)
            {
                townData.shopInventory.Add(shopInventory[i].Synchronization());
            }
        }

        townData.mercCharData = new List<CharData>();
        if (mercCharData != null)
        {
            for (int i = 0; i < mercCharData.Count; i++)
            {
                townData.mercCharData.Add(mercCharData[i].Synchronization());
            }
        }

        townData.lastShopUpdateTime = lastShopUpdateTime;
        townData.nextShopUpdateTime = nextShopUpdateTime;
        townData.lastMercUpdateTime = lastMercUpdateTime;
        townData.nextMercUpdateTime = nextMercUpdateTime;

        return townData;
    }
}
