/*
 * Converts a floor tile between FloorTileData and a [Serializable] copy of its tile type, mob ID
 * and mob count, so it can be saved and restored.
 */
using System;

[Serializable]
public class InnerFloorTileData
{
    public FloorTileType tileType;
    public string mobID;
    public int mobNum;

    public InnerFloorTileData(FloorTileData data)
    {
        // A null source leaves the defaults: the default tileType, a null mobID and a mobNum of 0.
        if (data == null)
        {
            return;
        }

        tileType = data.tileType;
        mobID = data.mobID;
        mobNum = data.mobNum;
    }

    public FloorTileData Synchronization()
    {
        FloorTileData floorTileData = new FloorTileData();

        floorTileData.tileType = tileType;
        floorTileData.mobID = mobID;
        floorTileData.mobNum = mobNum;

        return floorTileData;
    }
}
