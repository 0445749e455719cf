/*
 * Holds a tower's progress (current floor, player position, record, max floor and boss-defeat
 * floor) and its per-floor tiles in [Serializable] form, and rebuilds a TowerData from it. Tiles
 * pass through InnerFloorTileData in list order, so tile i of the save stays tile i of the tower.
 */
using System.Collections.Generic;
using UnityEngine;
using System;

[Serializable]
public class InnerTowerData
{
    public string id;
    public int currentFloorNum;
    public int playerPos;
    public TowerRecord towerRecord;
    public int maxFloor;

    public int bossDefeatFloor;
    public List<InnerFloorTileData> tileData;

    public InnerTowerData(TowerData data)
    {
        if(data == null)
        {
            return;
        }

        id = data.id;
        currentFloorNum = data.currentFloorNum;
        playerPos = data.playerPos;
        // towerRecord is assigned as is, with no Inner wrapper, both here and in Synchronization.
        towerRecord = data.towerRecord;
        maxFloor = data.maxFloor;
        bossDefeatFloor = data.bossDefeatFloor;

        tileData = new List<InnerFloorTileData>();
        // Requires data.tileData to be non-null.
        for (int i = 0; i < data.tileData.Count; i++)
        {
            tileData.Add(new InnerFloorTileData(data.tileData[i]));
        }
    }

    public TowerData Synchronization()
    {
        TowerData towerData = new TowerData();

        towerData.id = id;
        towerData.currentFloorNum = currentFloorNum;
        towerData.playerPos = playerPos;
        towerData.towerRecord = towerRecord;
        towerData.maxFloor = maxFloor;
        towerData.bossDefeatFloor = bossDefeatFloor;

        towerData.tileData = new List<FloorTileData>();
        // The restored tower always gets a tile list, which is empty when this object was built
        // from null data.
        if (tileData != null)
        {
            for (int i = 0; i < tileData.Count; i++)
            {
                towerData.tileData.Add(tileData[i].Synchronization());
            }
        }

        return towerData;
    }
}
