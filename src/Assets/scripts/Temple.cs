/*
 * Temple screens. TempleBlessing sells timed stat blessings for gold and special reward blessings
 * at a fixed cost. TempleInvest pays into the temple's level, and TempleReborn gates and starts
 * rebirth. TempleBlessing and TempleInvest redraw on TownData's OnTempleLevelChange, subscribing
 * in OnEnable and unsubscribing in OnDisable; TempleReborn follows the first character's
 * OnLevelChange instead. Purchases pay through UserData.ConsumeCost and show the not-enough-credit
 * popup when that fails. Paid blessings and investments also count towards an achievement until it
 * is complete.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class TempleBlessing : MonoBehaviour
{
    public Text atkBlessingText;
    public Text defBlessingText;
    public Text conBlessingText;

    public DCCostControl atkBlessingCost;
    public DCCostControl defBlessingCost;
    public DCCostControl conBlessingCost;

    public Text expBlessingText;
    public Text goldBlessingText;

    public DCCostControl expBlessingCost;
    public DCCostControl goldBlessingCost;

    public GameObject rebornReqObj;

    /// <summary>
    /// These are filled in OnEnable and read by every other method, so those methods rely on
    /// OnEnable having run while DataClass.Instance existed.
    /// </summary>
    private TownData td;
    private AppData ad;
    private UserData ud;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        td = DataClass.Instance.userData.townData;
        ad = DataClass.Instance.appData;
        ud = DataClass.Instance.userData;
        ud.townData.OnTempleLevelChange.OnAction += UpdatePage;

        UpdatePage();
    }

    void OnLocalize()
    {
        UpdatePage();
    }

    void OnDisable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        ud.townData.OnTempleLevelChange.OnAction -= UpdatePage;
    }

    /// <summary>
    /// The unused int parameter with a default lets this method act both as the temple-level event
    /// handler and as a plain call. The blessing value and gold cost come from app data evaluated
    /// at the temple level and floored. ActionBlessingNormalAdjust uses the same formula, so the
    /// shown price matches the charged one.
    /// </summary>
    void UpdatePage(int level = 0)
    {
        ObscuredInt templeLevel = td.TempleLevel;
        ObscuredInt val = Mathf.FloorToInt(ad.blessingValAtLevel.Evaluate(templeLevel));

        atkBlessingText.text = string.Format("<color=white>{0}, </color>{1}+{2}", Localization.Get("during20battle"), Localization.Get("ATK"), val);
        defBlessingText.text = string.Format("<color=white>{0}, </color>{1}+{2}", Localization.Get("during20battle"), Localization.Get("DEF"), val);
        conBlessingText.text = string.Format("<color=white>{0}, </color>{1}+{2}", Localization.Get("during20battle"), Localization.Get("CON"), val);

        expBlessingText.text = string.Format("<color=white>{0}, </color>{1} x {2}", Localization.Get("during20battle"), Localization.Get("EXP"), 2);
        goldBlessingText.text = string.Format("<color=white>{0}, </color>{1} x {2}", Localization.Get("during20battle"), Localization.Get("gold"), 2);

        DCCost atkDefCost = new DCCost(DCCostType.gold, Mathf.FloorToInt(ad.blessingCostAtLevel.Evaluate(templeLevel)));
        // ATK, DEF and CON blessings share one price at a given temple level.
        atkBlessingCost.Cost = conBlessingCost.Cost = defBlessingCost.Cost = atkDefCost;

        // EXP and gold blessings always show the fixed specialBlessingCost, whatever the temple
        // level.
        expBlessingCost.Cost = goldBlessingCost.Cost = ad.specialBlessingCost;

        // The rebirth requirement note shows when there is more than one charData entry and the
        // first character is below level 49. That is the same level at which TempleReborn enables
        // its button.
        if (ud.charData != null && ud.charData.Count > 1)
        {
            rebornReqObj.SetActive(ud.charData[0].Level < 49);
        }
        else
        {
            rebornReqObj.SetActive(false);
        }
    }

    void BlessingNormalAdjust(BlessingType bType)
    {
        // If a normal blessing is already active, a confirmation dialogue asks before replacing it
        // and passes the choice on; otherwise the purchase goes ahead with choice 0.
        if (ud.blessingNormal != null && ud.blessingNormal.type != BlessingType.None)
        {
            Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
            dlg.Init(Localization.Get("blessing"), null, Localization.Get("blessingOverrap"), Localization.Get("yes"), Localization.Get("cancel"), delegate(int num) {
                ActionBlessingNormalAdjust(bType, num);
            }, null, null);
        }
        else
        {
            ActionBlessingNormalAdjust(bType, 0);
        }
    }

    void ActionBlessingNormalAdjust(BlessingType bType, int selectNum)
    {
        // Choice 1 declines and nothing is charged.
        if (selectNum == 1)
        {
            return;
        }

        // Value and cost are worked out again at purchase time from the current temple level.
        ObscuredInt val = Mathf.FloorToInt(ad.blessingValAtLevel.Evaluate(td.TempleLevel));
        DCCost cost = new DCCost(DCCostType.gold, Mathf.FloorToInt(ad.blessingCostAtLevel.Evaluate(td.TempleLevel)));

        if (ud.ConsumeCost(cost))
        {
            DCUtility.soundPopAtOrigin("recovery", false);

            if (ud.blessingNormal == null)
            {
                // A blessing object is created on first purchase; after that the existing one is
                // overwritten.
                ud.blessingNormal = new BlessingData();
            }

            ud.blessingNormal.type = bType;
            ud.blessingNormal.val = val;
            // A new normal blessing replaces type and value entirely and lasts 20 turns.
            ud.blessingNormal.remainTurn = 20;
            
            // The gold paid is also invested into the temple.
            ud.townData.InvestTemple(cost);
            
            DialogueBlessing dlg = GameObjectProvider.Instance.InstancePrefab("dlgBlessing", null, "UIAnchor").GetComponent<DialogueBlessing>();
            dlg.Init(bType, val);
            // Listeners are notified only after type, value and turns are all set.
            ud.OnBlessingChange.doAction();
            
            // Achievement progress only increases while the achievement is incomplete.
            if (!DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").isComplete)
            {
                DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").Increase();
            }
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(cost);
        }
    }

    void BlessingSpecialAdjust(BlessingType bType)
    {
        // Same confirm-before-replace flow as the normal blessing, applied to the special slot.
        if (ud.blessingSpecial != null && ud.blessingSpecial.type != BlessingType.None)
        {
            Dialogue dlg = GameObjectProvider.Instance.InstancePrefab("dlg", null, "UIAnchor").GetComponent<Dialogue>();
            dlg.Init(Localization.Get("blessing"), null, Localization.Get("blessingOverrap"), Localization.Get("yes"), Localization.Get("cancel"), delegate(int num) {
                ActionBlessingSpecialAdjust(bType, num);
            }, null, null);
        }
        else
        {
            ActionBlessingSpecialAdjust(bType, 0);
        }
    }

    void ActionBlessingSpecialAdjust(BlessingType bType, int selectNum)
    {
        if (selectNum == 1)
        {
            return;
        }

        if (ud.ConsumeCost(ad.specialBlessingCost))
        {
            DCUtility.soundPopAtOrigin("recovery", false);

            if (ud.blessingSpecial == null)
            {
                ud.blessingSpecial = new BlessingData();
            }

            ud.blessingSpecial.type = bType;
            // Defaults to 1; GoldCollect and EXP are set to 2, which matches the "x 2" text in
            // UpdatePage.
            ud.blessingSpecial.val = 1;

            switch (bType)
            {
                case BlessingType.GoldCollect:
                    ud.blessingSpecial.val = 2;
                    break;
                case BlessingType.EXP:
                    ud.blessingSpecial.val = 2;
                    break;
            }

            ud.blessingSpecial.remainTurn = 20;

            // The temple investment is recorded as a fixed 1 dia, whatever specialBlessingCost is.
            ud.townData.InvestTemple(new DCCost(DCCostType.dia, 1));

            DialogueBlessing dlg = GameObjectProvider.Instance.InstancePrefab("dlgBlessing", null, "UIAnchor").GetComponent<DialogueBlessing>();
            dlg.Init(bType, ud.blessingSpecial.val);
            ud.OnBlessingChange.doAction();
            if (!DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").isComplete)
            {
                DCAchievementManager.Instance.GetAchieveEntityByName("getBlessing").Increase();
            }
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(ad.specialBlessingCost);
        }
    }

    //--------------------------------------------------------------------
    /// UI
    public void ButtonActATK()
    {
        BlessingNormalAdjust(BlessingType.ATK);
    }

    public void ButtonActDEF()
    {
        BlessingNormalAdjust(BlessingType.DEF);
    }

    public void ButtonActCON()
    {
        BlessingNormalAdjust(BlessingType.CON);
    }

    //-------------------------------------------------------------------
    public void ButtonActGold()
    {
        BlessingSpecialAdjust(BlessingType.GoldCollect);
    }

    public void ButtonActExp()
    {
        BlessingSpecialAdjust(BlessingType.EXP);
    }
}

public class TempleBuySlot : MonoBehaviour
{
    void Start()
    {
        
    }

    
    void Update()
    {
        
    }
}

/// <summary>
/// Shows the current temple investment cost and lets the player pay it.
/// </summary>
public class TempleInvest : MonoBehaviour
{
    public DCCostControl investCost;
    
    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        TownData td = DataClass.Instance.userData.townData;

        td.OnTempleLevelChange.OnAction += UpdateCost;
        UpdateCost(td.TempleLevel);
    }

    void OnDisable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        TownData td = DataClass.Instance.userData.townData;

        td.OnTempleLevelChange.OnAction -= UpdateCost;
    }

    void UpdateCost(int lv)
    {
        TownData td = DataClass.Instance.userData.townData;

        // The shown cost is read from TownData again on each level change, so it follows the new
        // level.
        investCost.Cost = td.GetCurrentTempleInvestCost();
    }

    public void ButtonAct_Invest()
    {
        TownData td = DataClass.Instance.userData.townData;
        if (DataClass.Instance.userData.ConsumeCost(td.GetCurrentTempleInvestCost()))
        {
            DCUtility.soundPopAtOrigin("statUp", false);
            
            // The cost is read again after payment and handed to InvestTemple along with 2.0f.
            td.InvestTemple(td.GetCurrentTempleInvestCost(), 2.0f);

            // Any result dialogues that are already open are destroyed before a new one is
            // created, so only one shows at a time.
            DialogueInvestResult[] dlgs = FindObjectsOfType<DialogueInvestResult>();
            for (int i = 0; i < dlgs.Length; i++)
            {
                GameObjectProvider.Instance.KillObject(dlgs[i].gameObject);
            }

            GameObjectProvider.Instance.InstancePrefab("dlgInvestResult", 0, "UIAnchor");

            if (!DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").isComplete)
            {
                DCAchievementManager.Instance.GetAchieveEntityByName("investTemple").Increase();
            }
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(td.GetCurrentTempleInvestCost());
        }
    }
}

public class TempleReborn : MonoBehaviour
{
    public Button rebirthButton;
    public DCCostControl rebornCost;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        UserData ud = DataClass.Instance.userData;
        AppData ad = DataClass.Instance.appData;

        // The rebirth cost display is set once for each enable.
        rebornCost.Cost = ad.rebornCost;

        // Relies on charData having at least one entry; the button follows that character's level.
        ud.charData[0].OnLevelChange.OnAction += UpdateButton;
        UpdateButton(ud.charData[0].Level);
    }

    void OnDisable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        UserData ud = DataClass.Instance.userData;

        ud.charData[0].OnLevelChange.OnAction -= UpdateButton;
    }

    void UpdateButton(int lv)
    {
        // Enabled from level 49 up: 49 + 1 = 50 passes, while 48 gives 49 and fails.
        rebirthButton.interactable = (lv + 1) >= 50;
    }

    public void ButtonAct_Rebirth()
    {
        AppData ad = DataClass.Instance.appData;
        UserData ud = DataClass.Instance.userData;

        // IsExistCost only checks the balance; payment happens in ActionRebirth after
        // confirmation, where ConsumeCost checks again.
        if (ud.IsExistCost(ad.rebornCost))
        {
            DialogueReborn dlg = GameObjectProvider.Instance.InstancePrefab("dlgReborn", null, "UIAnchor").GetComponent<DialogueReborn>();
            dlg.Init(ActionRebirth);
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(ad.rebornCost);
        }
    }

    void ActionRebirth(int selectNum)
    {
        AppData ad = DataClass.Instance.appData;
        UserData ud = DataClass.Instance.userData;

        // Only choice 0 pays and sends REBIRTH to the game state machine; other choices do
        // nothing.
        if (selectNum == 0)
        {
            if (ud.ConsumeCost(ad.rebornCost))
            {
                GameControl.Instance.fsm.SendEvent("REBIRTH");
            }
            else
            {
                NotEnoughCredit.PopNotEnoughDig(ad.rebornCost);
            }
        }
    }
}
