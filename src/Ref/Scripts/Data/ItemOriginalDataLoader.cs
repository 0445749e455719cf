using System.Collections.Generic;
using UnityEngine;

public class ItemOriginalDataLoader : MonoBehaviour {
    public ItemOriginalData itemData;

    void Awake() {
        if (GameObject.FindGameObjectWithTag("StartScene") == null) {
            return;
        }
        if (ItemOriginalData.dict == null) {
            ItemOriginalData.dict = new Dictionary<string, ItemOriginalData>();
        }
        ItemOriginalData.dict.Add(itemData.id, itemData);
    }
}
