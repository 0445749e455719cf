using UnityEngine;

public class Shop : MonoBehaviour {
    public ItemInventory inventory;
    public ItemDetail itemDetail;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        inventory.Refresh();
        itemDetail.Init(null, 0);
    }

    public void ItemSelect(ItemSimpleSlot slot)
    {
        DCUtility.soundPopAtOrigin("click", false);
        itemDetail.Init(slot.itemData, 0);
    }
}
