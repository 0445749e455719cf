/*
 * Tells the user they lack gold or dia for a cost, through a dialogue whose first button opens the
 * "credit" object.
 */
using UnityEngine;

public static class NotEnoughCredit {

    public static void PopNotEnoughDig(DCCost cost)
    {
        // Without the object provider, no dialogue is shown.
        if (GameObjectProvider.Instance == null)
            return;
        Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
        if (cost.type == DCCostType.gold)
        {
            dlg.Init(Localization.Get("notEnoughGold"), null, Localization.Get("notEnoughGoldDesc"), Localization.Get("buy"), Localization.Get("ok"), (int num) => 
            {
                // Choice 0 is the "buy" button.
                if (num == 0)
                    GameObjectProvider.Instance.StartupObject("credit");
            });
        }
        else
        {
            // Any cost type other than gold gets the dia text.
            dlg.Init(Localization.Get("notEnoughDia"), null, Localization.Get("notEnoughDiaDesc"), Localization.Get("buy"), Localization.Get("ok"), (int num) => 
            {
                if (num == 0)
                    GameObjectProvider.Instance.StartupObject("credit");
            });
        }
    }
}
