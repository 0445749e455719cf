using UnityEngine;
using UnityEngine.UI;

public class Mercenary : MonoBehaviour {
    public const int partyCapacity = 4;

    public CharSimpleSlot[] charSlot;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        DataClass.Instance.userData.townData.UpdateMercCharData();
        Refresh();
    }

    public void Refresh()
    {
        TownData townData = DataClass.Instance.userData.townData;
        for (int i = 0; i < charSlot.Length; ++i)
            charSlot[i].Init(i < townData.mercCharData.Count ? townData.mercCharData[i] : null);
    }

    // 용병 고용
    public void SelectChar(CharSimpleSlot slot)
    {
        UserData userData = DataClass.Instance.userData;
        if (slot.charData == null || !IsPartyJoinable())
            return;

        DCCost cost = slot.charData.GetHireCost();
        if (!userData.ConsumeCost(cost))
        {
            NotEnoughCredit.PopNotEnoughDig(cost);
            return;
        }
        DCUtility.soundPopAtOrigin("buySell", false);
        userData.townData.mercCharData.Remove(slot.charData);
        JoinParty(slot.charData);
        Refresh();
    }

    public static bool IsPartyJoinable()
    {
        if (DataClass.Instance.userData.charData.Count < partyCapacity)
            return true;
        if (ToasterMessage.Instance != null)
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("partyIsFull"), "pop");
        return false;
    }

    public static void JoinParty(CharData data)
    {
        UserData userData = DataClass.Instance.userData;
        int pos = 0;
        while (userData.charData.Exists(c => c.formationPos == pos))
            pos++;
        data.formationPos = pos;
        data.isHired = true;
        data.UpdateFinalStat();
        userData.charData.Add(data);
        GameObjectProvider.Instance.GetObject("topUI").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        DataClass.Instance.SaveUserData();
    }
}
