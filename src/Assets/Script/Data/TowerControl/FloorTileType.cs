public enum FloorTileType
{
    Empty,
    Mob,
    Boss,
    DevilKing,
    Treasure,
    Recovery,
    UpStair,
    DownStair,
    TownPotal
}
