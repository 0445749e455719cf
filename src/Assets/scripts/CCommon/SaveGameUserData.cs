/*
 * Captures the whole player state from DataClass.Instance.userData into a [Serializable] snapshot
 * at construction, and Synchronization builds a new UserData from that snapshot. Currencies, food,
 * hunger, job, rebirth bonuses, blessings, position, and salary and ad-reward times are copied as
 * values. Towers, town, characters, inventory and game record go through their Inner classes,
 * whose own Synchronization methods rebuild the live objects. Construction needs
 * DataClass.Instance and its userData lists to be ready. Synchronization touches no global state
 * and returns an object that the caller must install itself.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using System;

[Serializable]
public class SaveGameUserData
{
    public Dictionary<string, int> flag;
    public int GoldNum;
    public int DiaNum;

    public int FoodNum;
    public int HungerDay;

    public string currentJob;

    public int rebirthAtkBonus;
    public int rebirthDefBonus;
    public int rebirthConBonus;
    public BlessingData blessingNormal;
    public BlessingData blessingSpecial;

    public List<InnerTowerData> towerData;
    public InnerTownData townData;

    public List<InnerCharData> charData;
    public List<InnerItemData> inventory;

    public List<string> unlockObjID;

    public InnerGameRecord gameRecord;

    public string playerPos;

    public double lastSalaryTime, nexSalaryTime;
    public double lastADFreeDiaTime;
    public double nextADFreeDiaTime;

    public SaveGameUserData()
    {
        // The snapshot is taken only at construction; later changes to the live data are not seen
        // unless a new SaveGameUserData is made.
        UserData userData = DataClass.Instance.userData;

        // flag is copied into a new dictionary, so changing the live flags afterwards does not
        // alter this snapshot.
        flag = new Dictionary<string, int>();
        foreach (string key in userData.flag.Keys)
        {
            flag.Add(key, userData.flag[key]);
        }

        GoldNum = userData.GoldNum;
        DiaNum = userData.DiaNum;

        FoodNum = userData.FoodNum;
        HungerDay = userData.HungerDay;

        currentJob = userData.currentJob;

        rebirthAtkBonus = userData.rebirthAtkBonus;
        rebirthDefBonus = userData.rebirthDefBonus;
        rebirthConBonus = userData.rebirthConBonus;
        // Blessings are stored as the same BlessingData values the live data holds, without an
        // Inner wrapper.
        blessingNormal = userData.blessingNormal;
        blessingSpecial = userData.blessingSpecial;

        towerData = new List<InnerTowerData>();
        for (int i = 0; i < userData.towerData.Count; i++)
        {
            towerData.Add(new InnerTowerData(userData.towerData[i]));
        }
        townData = new InnerTownData(userData.townData);
        charData = new List<InnerCharData>();
        for (int i = 0; i < userData.charData.Count; i++)
        {
            charData.Add(new InnerCharData(userData.charData[i]));
        }
        inventory = new List<InnerItemData>();
        for (int i = 0; i < userData.inventory.Count; i++)
        {
            inventory.Add(new InnerItemData(userData.inventory[i]));
        }
        // unlockObjID shares the live List instance instead of copying it, so unlocks made after
        // construction also appear in this snapshot.
        unlockObjID = userData.unlockObjID;
        gameRecord = new InnerGameRecord(userData.gameRecord);
        playerPos = userData.playerPos;
        lastSalaryTime = userData.lastSalaryTime;
        nexSalaryTime = userData.nexSalaryTime;
        lastADFreeDiaTime = userData.lastADFreeDiaTime;
        nextADFreeDiaTime = userData.nextADFreeDiaTime;
    }

    public UserData Synchronization()
    {
        UserData userData = new UserData();
        // Flags go through SetFlag one key at a time instead of replacing the dictionary, so
        // whatever SetFlag does for each key applies.
        if (flag != null)
        {
            foreach (string key in flag.Keys)
            {
                userData.SetFlag(key, flag[key]);
            }
        }

        userData.GoldNum = GoldNum;
        userData.DiaNum = DiaNum;

        userData.FoodNum = FoodNum;
        userData.HungerDay = HungerDay;

        userData.currentJob = currentJob;

        userData.rebirthAtkBonus = rebirthAtkBonus;
        userData.rebirthDefBonus = rebirthDefBonus;
        userData.rebirthConBonus = rebirthConBonus;
        userData.blessingNormal = blessingNormal;
        userData.blessingSpecial = blessingSpecial;
        Debug.Log("blessingSpecial<-------");

        userData.towerData = new List<TowerData>();
        if (towerData != null)
        {
            for (int i = 0; i < towerData.Count; i++)
            {
                userData.towerData.Add(towerData[i].Synchronization());
            }
        }
        Debug.Log("towerData<-------");

        // When townData or gameRecord is null, the new UserData keeps whatever its constructor set
        // for them; list fields instead always get a new, possibly empty, list.
        if (townData != null)
        {
            userData.townData = townData.Synchronization();
        }

        userData.charData = new List<CharData>();
        if (charData != null)
        {
            for (int i = 0; i < charData.Count; i++)
            {
                userData.charData.Add(charData[i].Synchronization());
            }
        }
        Debug.Log("charData<-------");

        userData.inventory = new List<ItemData>();
        if (inventory != null)
        {
            for (int i = 0; i < inventory.Count; i++)
            {
                userData.inventory.Add(inventory[i].Synchronization());
            }
        }
        Debug.Log("inventory<-------");

        userData.unlockObjID = unlockObjID;

        if (gameRecord != null)
        {
            userData.gameRecord = gameRecord.Synchronization();
        }
        Debug.Log("gameRecord<-------");

        userData.playerPos = playerPos;

        userData.lastSalaryTime = lastSalaryTime;
        userData.nexSalaryTime = nexSalaryTime;
        userData.lastADFreeDiaTime = lastADFreeDiaTime;
        userData.nextADFreeDiaTime = nextADFreeDiaTime;


        return userData;
    }
}
