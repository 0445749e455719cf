using System;
using UnityEngine;

[Serializable]
public class FloorTileData
{
    public FloorTileType tileType;
    public string mobID;
    public int mobNum;

    public FloorTileType RandomChangeOfMobTile()
    {
        int r = UnityEngine.Random.Range(0, 100);
        if (r >= 95)
        {
            tileType = FloorTileType.Recovery;
        }
        else if (r >= 88)
        {
            tileType = FloorTileType.Treasure;
        }
        else if (r >= 70)
        {
            tileType = FloorTileType.Empty;
        }
        return tileType;
    }
}
