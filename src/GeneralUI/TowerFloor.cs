using UnityEngine;
using System.Collections.Generic;

// The floor map of a tower: taps chain reachable tiles, a tap on the last one sends NEXT with them.
public class TowerFloor : MonoBehaviour {
    public static TowerFloor Instance;
    TileSlot[] tiles;

    List<TileSlot> selected = new List<TileSlot>();
    bool[] reachable;

    void OnEnable() {
        if (DataClass.Instance == null) return;
        Refresh();
    }

    public void Refresh() {
        if (tiles == null) tiles = GetComponentsInChildren<TileSlot>(true);
        TowerData td = DataClass.Instance.userData.GetTowerDataPlayerPos();
        if (td == null) return;

        for (int i = 0; i < tiles.Length && i < td.tileData.Count; i++) {
            tiles[i].activator = gameObject;
            tiles[i].Init(td.tileData[i], i);
        }
        selected.Clear();
        MarkReachable(td);
    }

    public void EffectClear(int tileNum) {
        TowerData td = DataClass.Instance.userData.GetTowerDataPlayerPos();
        tiles[tileNum].Init(td.tileData[tileNum], tileNum);
        MarkReachable(td);
    }

    public void TileSelect(TileSlot slot) {
        if (reachable == null) return;
        TileSlot last = selected.Count > 0 ? selected[selected.Count - 1] : null;

        if (slot == last) {
            GameData gd = DataClass.Instance.gameData;
            gd.selectedTileList = new List<TileSlot>(selected);
            gd.playerPosInSelectedTile = 0;
            selected.Clear();
            GameControl.Instance.fsm.SendEvent("NEXT");
            return;
        }

        if (last != null && !selected.Contains(slot) && Neighbours(last.tileNum).Contains(slot.tileNum)
            && (last.tileData.tileType == FloorTileType.Mob || last.tileData.tileType == FloorTileType.Empty)) {
            selected.Add(slot);
            slot.TileSelected();
            return;
        }

        if (!reachable[slot.tileNum]) return;
        foreach (TileSlot s in selected) {
            s.isSelectedShade.gameObject.SetActive(false);
        }
        selected.Clear();
        selected.Add(slot);
        slot.TileSelected();
    }

    void MarkReachable(TowerData td) {
        int count = Mathf.Min(tiles.Length, td.tileData.Count);
        int playerPos = td.playerPos;
        reachable = new bool[count];
        bool[] region = new bool[count];
        Queue<int> open = new Queue<int>();
        region[playerPos] = true;
        open.Enqueue(playerPos);

        while (open.Count > 0) {
            int pos = open.Dequeue();
            reachable[pos] = true;
            foreach (int next in Neighbours(pos)) {
                if (next >= count) continue;
                reachable[next] = true;
                if (!region[next] && td.tileData[next].tileType == FloorTileType.Empty) {
                    region[next] = true;
                    open.Enqueue(next);
                }
            }
        }

        for (int i = 0; i < count; i++) {
            tiles[i].SetReachableShade(reachable[i]);
        }
    }

    static List<int> Neighbours(int pos) {
        List<int> result = new List<int>();
        int x = pos % TowerData.floorWidth, y = pos / TowerData.floorWidth;
        if (x > 0) result.Add(pos - 1);
        if (x < TowerData.floorWidth - 1) result.Add(pos + 1);
        if (y > 0) result.Add(pos - TowerData.floorWidth);
        if (y < TowerData.floorHeight - 1) result.Add(pos + TowerData.floorWidth);
        return result;
    }
}
