using UnityEngine;

public class ItemInventory : MonoBehaviour {
    public ItemSimpleSlot[] itemSlot;
    public UnityEngine.UI.Text countText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        Refresh();
    }

    public void Refresh()
    {
        UserData userData = DataClass.Instance.userData;
        for (int i = 0; i < itemSlot.Length; ++i)
            itemSlot[i].Init(i < userData.inventory.Count ? userData.inventory[i] : null);
        if (countText != null && userData.charData.Count > 0)
            countText.text = string.Format("{0}/{1}", userData.inventory.Count, userData.charData[0].GetBurdenLimit());
    }
}
