using UnityEngine;

// A tower's entrance in the town: the floor select, or the unlock dialogue while it is locked.
public class TowerGate : MonoBehaviour {
    public string towerId;

    public void ButtonAct() {
        UserData ud = DataClass.Instance.userData;
        TowerOriginalData towerOri = TowerOriginalData.dict[towerId];

        if (towerOri.unlockCond != null && !towerOri.unlockCond.IsUnlockAvailable() && !ud.IsUnlockedObj(towerId)) {
            DialogueUnlock dlg = GameObjectProvider.Instance.InstancePrefab("dlgUnlock", null, "UIAnchor").GetComponent<DialogueUnlock>();
            dlg.Init(Localization.Get(towerOri.fullName), null, towerOri.unlockCond, ActionUnlock, null, null);
            return;
        }
        GameObjectProvider.Instance.StartupObject("floorSelect", ud.GetTowerData(towerId) ?? new TowerData(towerOri));
    }

    void ActionUnlock(int selectNum) {
        if (selectNum == 1) return;

        UserData ud = DataClass.Instance.userData;
        DCCost cost = TowerOriginalData.dict[towerId].unlockCond.unlockCost;
        if (ud.ConsumeCost(cost)) {
            ud.unlockObjID.Add(towerId);
        }
        else {
            NotEnoughCredit.PopNotEnoughDig(cost);
        }
    }
}
