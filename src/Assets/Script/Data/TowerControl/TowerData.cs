using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[Serializable]
public class TowerData
{
    public const int floorWidth = 9, floorHeight = 5;
    public const int downStairPos = 18, upStairPos = 26, bossPos = 25;

    public string id;
    public ObscuredInt currentFloorNum;
    public ObscuredInt playerPos;
    public ObscuredInt maxFloor;
    public ObscuredInt bossDefeatFloor;
    public TowerRecord towerRecord = new TowerRecord();
    public List<FloorTileData> tileData = new List<FloorTileData>();

    public TowerData() { }

    public TowerData(TowerOriginalData original)
    {
        id = original.id;
        TowerRebuild();
    }

    public static int GetPosIndex(int x, int y)
    {
        return y * floorWidth + x;
    }

    public TowerOriginalData GetOriginal()
    {
        return TowerOriginalData.dict[id];
    }

    public void TowerRebuild()
    {
        currentFloorNum = maxFloor = bossDefeatFloor = 0;
        playerPos = downStairPos;
        BuildNewFloor(0);
    }

    public int GetMobLevelAtFloor(int floorNum)
    {
        return Mathf.Max(0, Mathf.FloorToInt(GetOriginal().mobLevelCurve.RangeEvaluate(floorNum)));
    }

    // floorNum is 0-based: a boss on every fifth floor, a devil king on every hundredth and on the last one
    public void BuildNewFloor(int floorNum)
    {
        TowerOriginalData original = GetOriginal();
        tileData.Clear();
        for (int i = 0; i < floorWidth * floorHeight; i++)
        {
            FloorTileData tile = new FloorTileData();
            tile.tileType = FloorTileType.Mob;
            tile.mobID = original.mobList[UnityEngine.Random.Range(0, original.mobList.Length)];
            tile.mobNum = Mathf.Clamp(Mathf.FloorToInt(original.monNumCurve.RangeEvaluate(floorNum)), 1, 5);
            tileData.Add(tile);
        }

        tileData[downStairPos].tileType = FloorTileType.DownStair;
        if (floorNum + 1 < original.maxFloor)
        {
            tileData[upStairPos].tileType = FloorTileType.UpStair;
        }

        int portalPos = UnityEngine.Random.Range(0, tileData.Count);
        while (portalPos == downStairPos || portalPos == upStairPos || portalPos == bossPos || portalPos == downStairPos + 1)
        {
            portalPos = UnityEngine.Random.Range(0, tileData.Count);
        }
        tileData[portalPos].tileType = FloorTileType.TownPotal;

        if ((floorNum + 1) % 100 == 0 || floorNum + 1 == original.maxFloor)
        {
            tileData[bossPos].tileType = FloorTileType.DevilKing;
            tileData[bossPos].mobID = MobOriginalData.GetMobData(MobGradeType.DevilKing, id, floorNum).id;
            tileData[bossPos].mobNum = 1;
        }
        else if ((floorNum + 1) % 5 == 0)
        {
            tileData[bossPos].tileType = FloorTileType.Boss;
            tileData[bossPos].mobID = original.bossMobList[UnityEngine.Random.Range(0, original.bossMobList.Length)];
            tileData[bossPos].mobNum = 1;
        }
    }

    public bool IsBossExist()
    {
        return tileData.Exists(t => t.tileType == FloorTileType.Boss);
    }

    public bool IsDevilKingExist()
    {
        return tileData.Exists(t => t.tileType == FloorTileType.DevilKing);
    }
}
