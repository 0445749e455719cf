using UnityEngine;
using UnityEngine.UI;

public class MercenaryWaitRoom : MonoBehaviour {
    public CharSimpleSlot[] charSlot;
    public Text capacityText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        Refresh();
    }

    public void Refresh()
    {
        TownData townData = DataClass.Instance.userData.townData;
        if (townData.mercWaitCharData == null)
            townData.mercWaitCharData = new System.Collections.Generic.List<CharData>();
        for (int i = 0; i < charSlot.Length; ++i)
            charSlot[i].Init(i < townData.mercWaitCharData.Count ? townData.mercWaitCharData[i] : null);
        if (capacityText != null)
            capacityText.text = string.Format("{0}/{1}", townData.mercWaitCharData.Count, townData.GetMercWaitRoomCapacity());
    }

    // 대기실에서 파티로 복귀
    public void SelectChar(CharSimpleSlot slot)
    {
        if (slot.charData == null || !Mercenary.IsPartyJoinable())
            return;
        DCUtility.soundPopAtOrigin("click", false);
        DataClass.Instance.userData.townData.mercWaitCharData.Remove(slot.charData);
        Mercenary.JoinParty(slot.charData);
        Refresh();
    }

    // 대기실에서 용병 캠프로 돌려보냄
    public void SelectChar2(CharSimpleSlot slot)
    {
        if (slot.charData == null)
            return;
        TownData townData = DataClass.Instance.userData.townData;
        townData.mercWaitCharData.Remove(slot.charData);
        townData.mercCharData.Insert(0, slot.charData);
        Refresh();
        Mercenary mercenary = FindObjectOfType<Mercenary>();
        if (mercenary != null)
            mercenary.Refresh();
        DataClass.Instance.SaveUserData();
    }
}
