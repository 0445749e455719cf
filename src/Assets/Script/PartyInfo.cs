/*
 * Shows one party member at a time as a page with HP and EXP gauges, final stats with equipment
 * bonuses, two equipment slots and a list of bonus effects. It also lets the player page through
 * the party, equip or unequip items and send members away. SelectPage picks and wraps the index,
 * refreshes currentChar's final stats and redraws everything through UpdatePage. Item actions
 * change the character's equipment and then call Refresh, which also tells the inventory and topUI
 * objects to refresh. Removing a member goes through a dialogue whose callback edits the party and
 * town lists.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class PartyInfo : MonoBehaviour {

    public Image hpGaugeImage; // 체력 게이지.
    public Text hpGaugeText;

    public Image expGaugeImage; // 경험치 게이지.
    public Text expGaugeText;

    public CharSimpleSlot charInfo; // 캐릭터 이름, 초상화, 레벨 등.

    public Text atkFinalText; // 공격력 치
    public Text atkBonusText; // 공격력 장비 보너스

    public Text defFinalText; // 방어력 치
    public Text defBonusText; // 방어력 장비 보너스

    public Text conFinalText; // 제어 치
    public Text conBonusText; // 제어 장비 보너스

    public ItemSimpleSlot atkItemSlot;
    public ItemSimpleSlot defItemSlot;

    public Text bonusEffectText; 

    public GameObject dismissBtn; // 캐릭터 마을로 돌리기 버튼

    public GameObject partyLeaderMark;

    public Button prevBtn;
    public Button nextBtn;

    public GameObject inventory;

    public GameObject bonusInfoObj;

    /// <summary>
    /// The character on the current page, set only by SelectPage.
    /// </summary>
    private CharData currentChar;

    [HideInNormalInspector]
    public int startPage = 0;

    public Animator pageAnim;
    public Text pageText;


    void OnEnable()
    {
        // Skips the first page draw while the data singleton is not there yet.
        if (DataClass.Instance == null)
            return;
        SelectPage(0);
    }


    void OnDisable()
    {
        // 캐릭터 정보창 업데이트.
        Shop shop = FindObjectOfType<Shop>();
        if (shop != null)
        {
            shop.inventory.Refresh();
            shop.itemDetail.Init(null, 0);
        }
    }


    public void SelectPage(int num)
    {
        UserData userData = DataClass.Instance.userData;
        startPage = num;
        // Indices wrap both ways: with 3 members, 3 becomes 0 and -1 becomes 2.
        if (startPage >= userData.charData.Count)
            startPage = 0;
        if (startPage < 0)
            startPage = userData.charData.Count - 1;

        // update page text
        if (pageText != null)
            pageText.text = string.Format("{0}/{1}", startPage + 1, userData.charData.Count);

        // update button enable/disable state
        prevBtn.interactable = nextBtn.interactable = userData.charData.Count > 1;

        // Requires at least one member in the list.
        currentChar = userData.charData[startPage];
        currentChar.UpdateFinalStat();
        UpdatePage();
    }

    void UpdatePage()
    {
        // init things
        bonusInfoObj.SetActive(false);

        // update simple info
        dismissBtn.SetActive(startPage != 0);
        // The leader on page 0 gets the mark, and the dismiss button above is shown only for other
        // members.
        partyLeaderMark.SetActive(startPage == 0);

        AppData appData = DataClass.Instance.appData;
        UserData userData = DataClass.Instance.userData;
        charInfo.Init(currentChar);

        // update hp
        hpGaugeImage.transform.localScale = new Vector3(Mathf.Min(1, (float)currentChar.CurrentHp / (int)currentChar.finalStat.hp), 1, 1);
        // The HP gauge above scales by current HP over final max HP, capped at 1, so 30 of 120
        // gives 0.25.
        hpGaugeText.text = string.Format("{0} {1:N0}/{2:N0}", Localization.Get("HP"), currentChar.CurrentHp, currentChar.finalStat.hp);


        // update exp
        expGaugeImage.transform.localScale = new Vector3(Mathf.Min(1, currentChar.Exp / appData.reqExpAtLevel.Evaluate(currentChar.Level)), 1, 1);
        // The EXP gauge above works the same way against the experience needed at the current
        // level, read from reqExpAtLevel; the text shows that requirement cast to int.
        expGaugeText.text = string.Format("{0} {1:N0}/{2:N0}", Localization.Get("EXP"), currentChar.Exp, (int)appData.reqExpAtLevel.Evaluate(currentChar.Level));

        // Potions are not kept in equipment slots. Any potion found there goes back to the
        // inventory and the slot is emptied before the slots are drawn.
        if (currentChar.atkItem != null && ItemData.IsPotion(currentChar.atkItem.itemType))
        {
            AddPotion(currentChar.atkItem);
            currentChar.atkItem = null;
        }
        if (currentChar.defItem != null && ItemData.IsPotion(currentChar.defItem.itemType))
        {
            AddPotion(currentChar.defItem);
            currentChar.defItem = null;
        }

        // update attack item slot
        atkItemSlot.Init(currentChar.atkItem);

        // update def item slot
        defItemSlot.Init(currentChar.defItem);

        // update equip bonus
        UpdateBonusStat();


        // update final stat
        atkFinalText.text = currentChar.finalStat.atk.ToString();
        defFinalText.text = currentChar.finalStat.def.ToString();
        conFinalText.text = currentChar.finalStat.con.ToString();

        // update stat equip bonus
        if ((int)currentChar.finalStat.atk - (int)currentChar.stat.atk > 0)
        {
            // Final and base values are truncated to int before subtracting, and the label stays
            // hidden unless the result is positive.
            atkBonusText.gameObject.SetActive(true);
            atkBonusText.text = string.Format("(+{0})", (int)currentChar.finalStat.atk - (int)currentChar.stat.atk);
        }
        else
        {
            atkBonusText.gameObject.SetActive(false);
        }

        // Same rule for def and, below, con.
        if ((int)currentChar.finalStat.def - (int)currentChar.stat.def > 0)
        {
            defBonusText.gameObject.SetActive(true);
            defBonusText.text = string.Format("(+{0})", (int)currentChar.finalStat.def - (int)currentChar.stat.def);
        }
        else
        {
            defBonusText.gameObject.SetActive(false);
        }

        if ((int)currentChar.finalStat.con - (int)currentChar.stat.con > 0)
        {
            conBonusText.gameObject.SetActive(true);
            conBonusText.text = string.Format("(+{0})", (int)currentChar.finalStat.con - (int)currentChar.stat.con);
        }
        else
        {
            conBonusText.gameObject.SetActive(false);
        }
    }

    //--인벤토리와 아이템 슬롯에
    void AddPotion(ItemData pItem)
    {
        // Potions are merged by id. If the user data already holds an item with that id, its
        // overlapCount grows by one; otherwise the item itself is added. The inventory object is
        // then asked to refresh.
        UserData userData = DataClass.Instance.userData;
        var sameItem = userData.GetItemDataById(pItem.id);

        if (sameItem == null)
        {
            userData.inventory.Add(pItem);
        }
        else
        {
            sameItem.overlapCount++;
        }

        inventory.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
    }

    void UpdateBonusStat()
    {
        UserData userData = DataClass.Instance.userData;
        AppData appData = DataClass.Instance.appData;

        //--유저 장비아이템 옵션 정보를 출력한다.
        string str = string.Empty;

        // Each equipment option line is added only when its value is positive. Flat stats print as
        // whole numbers and the ratio options with a percent sign.
        float val = currentChar.GetItemOptionVal(ItemOptionType.Hp, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}</color>\n", Localization.Get("HP"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.Atk, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}</color>\n", Localization.Get("ATK"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.Def, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}</color>\n", Localization.Get("DEF"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.Con, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}</color>\n", Localization.Get("CON"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.CriRatio, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}%</color>\n", Localization.Get("criRatio"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.CriDamage, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}%</color>\n", Localization.Get("criDmg"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.AvoidRatio, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}%</color>\n", Localization.Get("avoidRatio"), val);

        val = currentChar.GetItemOptionVal(ItemOptionType.GoldRatio, 0);
        if (val > 0)
            str += string.Format("{0} <color=yellow>+ {1:0}%</color>\n", Localization.Get("goldRatio"), val);

        // The job bonus line is for the leader only, and only when a job is set.
        if (userData.charData[0] == currentChar && !string.IsNullOrEmpty(userData.currentJob))
            str += string.Format("{0} : <color=yellow>{1}</color>\n", Localization.Get("jobBonus"),
                                  string.Format(Localization.Get("jobBonus2"), JobData.dict[userData.currentJob].statBonus));

        // The merc bonus line is for non-leaders with versionNumber above zero once the town's
        // mercLevel is above zero; it shows mercLevel through the jobBonus2 text.
        if (userData.charData[0] != currentChar && currentChar.versionNumber > 0 && userData.townData.mercLevel > 0u)
            str += string.Format("{0} : <color=yellow>{1}</color>\n", Localization.Get("mercBonus"),
                                 string.Format(Localization.Get("jobBonus2"), userData.townData.mercLevel));

        // Hunger lowers atk and def by 10% per day, so 3 hunger days show 30%.
        if (userData.HungerDay > 0)
            str += string.Format("{0} : <color=red>{1}/{2} {3}% {4}</color>\n", Localization.Get("hungerState"),
                                 Localization.Get("atk"), Localization.Get("def"), userData.HungerDay * 10, Localization.Get("decrease"));

        val = 0;
        // The weight penalty uses the leader's burden limits. With limits 20 and 30, 25 items give
        // 50% and 31 items give 100%, while 20 or fewer add no line.
        if (userData.inventory.Count > userData.charData[0].GetBurdenLimit()
            && userData.inventory.Count <= userData.charData[0].GetBurdenHighLimit())
            val = 50;
        else if (userData.inventory.Count > userData.charData[0].GetBurdenHighLimit())
            val = 100;
        if (val > 0)
            str += string.Format("{0} : <color=red>{1}/{2} {3}% {4}</color>\n", Localization.Get("heaviness"),
                                 Localization.Get("atk"), Localization.Get("def"), val, Localization.Get("decrease"));

        // The normal blessing line is skipped when the blessing is null or of type None.
        if (userData.blessingNormal != null && userData.blessingNormal.type != BlessingType.None)
            str += string.Format("({0}){1} <color=lime>+ {2:0}</color>\n", Localization.Get("blessing"), Localization.Get(userData.blessingNormal.type.ToString()), userData.blessingNormal.val);

        // A specialty multiplier is shown when the equipped item's type matches the character's
        // spc stat. The spc bonus b is raised by the Specialist passive ratio r as b + (b - 1) ×
        // r, so b = 1.5 and r = 0.2 give 1.6.
        if (!ItemData.IsNullOrEmpty(currentChar.atkItem) && currentChar.atkItem.itemType == currentChar.stat.spc)
        {
            float spcPassiveRatio = currentChar.GetSkillPassiveMagnitude(SKillEffect.Specialist) / 100;
            str += string.Format("({0}){1} <color=lime>x {2:0.0}</color>\n",
                                 Localization.Get("SPC"),
                                 Localization.Get("ATK"),
                                 appData.GetSpcBonus(currentChar.SpcLevel) + (appData.GetSpcBonus(currentChar.SpcLevel) - 1f) * spcPassiveRatio);
        }

        // Same for the defence item; this last line has no trailing newline.
        if (!ItemData.IsNullOrEmpty(currentChar.defItem) && currentChar.defItem.itemType == currentChar.stat.spc)
        {
            float spcPassiveRatio = currentChar.GetSkillPassiveMagnitude(SKillEffect.Specialist) / 100;
            str += string.Format("({0}){1} <color=lime>x {2:0.0}</color>",
                                 Localization.Get("SPC"),
                                 Localization.Get("DEF"),
                                 appData.GetSpcBonus(currentChar.SpcLevel) + (appData.GetSpcBonus(currentChar.SpcLevel) - 1f) * spcPassiveRatio);
        }

        // With no entries the text reads a newline followed by the localized "none".
        bonusEffectText.text = string.IsNullOrEmpty(str) ? string.Format("\n{0}", Localization.Get("none")) : str;

    }

    public void ButtonActNext()
    {
        // Cancels any item drag before the page changes.
        ItemSimpleSlot.DragCacel();
        SelectPage(startPage + 1);
        // Restarts the pop state from time 0 so every page change replays it.
        pageAnim.Play("pop", -1, 0);
    }

    public void ButtonActPrev()
    {
        ItemSimpleSlot.DragCacel();
        SelectPage(startPage - 1);
        pageAnim.Play("pop", -1, 0);
    }

    /// <summary>
    /// Asks before removing the current member. When the waiting room has space, agreeing moves the
    /// member there. When it is full, agreeing to the warning moves the member to mercCharData
    /// instead.
    /// </summary>
    public void ButtonActFireChar()
    {
        UserData userData = DataClass.Instance.userData;
        TownData townData = userData.townData;

        // 캐릭터 대기실 용량이 부족할 시.
        if (townData.mercWaitCharData == null)
            townData.mercWaitCharData = new System.Collections.Generic.List<CharData>();
        // The waiting list above is created if missing, so the capacity check always has a list to
        // count.
        if (townData.mercWaitCharData.Count >= townData.GetMercWaitRoomCapacity())
        {
            Dialogue dialogue = GameObjectProvider.Instance.InstancePrefab("dlgIcon", null, "UIAnchor").GetComponent<Dialogue>();
            dialogue.Init(Localization.Get("leaveParty"), currentChar.GetOriginal().faceIconSprite, Localization.Get("noMoreWaitingRoom"), Localization.Get("yes"), Localization.Get("no"), ActionFireChar);
            return;
        }

        Dialogue dialogue2 = GameObjectProvider.Instance.InstancePrefab("dlgIcon", null, "UIAnchor").GetComponent<Dialogue>();
            dialogue2.Init(Localization.Get("leaveParty"), currentChar.GetOriginal().faceIconSprite, Localization.Get("returnToWaitingRoom"), Localization.Get("yes"), Localization.Get("no"), ActionCharToWaitingRoom);
    }

    /// <summary>
    /// Acts only when the dialogue returns 0. It removes the member from the party, puts it at the
    /// front of the waiting list and refreshes an open waiting room and topUI. It then re-selects
    /// the same index, which wraps to 0 when it is past the end: removing the last of 3 members at
    /// index 2 shows page 1/2.
    /// </summary>
    void ActionCharToWaitingRoom(int num)
    {
        UserData userData = DataClass.Instance.userData;
        TownData townData = userData.townData;

        if (num == 0)
        {
            Dialogue dialogue = GameObjectProvider.Instance.InstancePrefab("dlgNoTitle", null, "UIAnchor").GetComponent<Dialogue>();
            dialogue.Init(null, currentChar.GetOriginal().faceIconSprite, Localization.Get("returnToMerc"), Localization.Get("ok"), null, null);

            userData.charData.Remove(currentChar);
            townData.mercWaitCharData.Insert(0, currentChar);

            MercenaryWaitRoom room = FindObjectOfType<MercenaryWaitRoom>();
            if (room != null)
                room.Refresh();

            SelectPage(startPage);
            GameObjectProvider.Instance.GetObject("topUI").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Same flow, but the member goes to the front of mercCharData and an open Mercenary screen is
    /// refreshed.
    /// </summary>
    void ActionFireChar(int num)
    {
        UserData userData = DataClass.Instance.userData;
        TownData townData = userData.townData;

        if (num == 0)
        {
            userData.charData.Remove(currentChar);
            townData.mercCharData.Insert(0, currentChar);

            Mercenary mercenary = FindObjectOfType<Mercenary>();
            if (mercenary != null)
                mercenary.Refresh();

            SelectPage(startPage);
            GameObjectProvider.Instance.GetObject("topUI").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Opens an item detail popup in one of three modes: 4 for potions and 2 for other items from
    /// the inventory, 3 for equipped items. The chosen action comes back through ActionItemDetail.
    /// </summary>
    public void ItemSelect(ItemSimpleSlot data)
    {
        ItemDetail itemDetail = GameObjectProvider.Instance.InstancePrefab("itemDetail", null, "UIAnchor").GetComponent<ItemDetail>();
        switch (data.slotType)
        {
            case ItemSlotType.InventotyInParty:
                itemDetail.Init(data.itemData, ItemData.IsPotion(data.itemData.itemType) ? 4 : 2, (int num) => ActionItemDetail(data.itemData, num));
                break;
            case ItemSlotType.AtkSlotInParty:
            case ItemSlotType.DefSlotInParty:
                itemDetail.Init(data.itemData, 3, (int num) => ActionItemDetail(data.itemData, num));
                break;
        }
    }

    /// <summary>
    /// Maps the popup choice: 4 equips, 5 drops, 6 unequips and 7 uses, while any other value only
    /// refreshes. Drop also refreshes from its own callback.
    /// </summary>
    void ActionItemDetail(ItemData data, int selectNum)
    {
        switch (selectNum)
        {
            case 4:
                data.EquipItem(currentChar);
                break;
            case 5:
                data.Drop((int num) => Refresh());
                break;
            case 6:
                data.Unequip(currentChar);
                break;
            case 7:
                data.Use();
                break;
        }
        Refresh();
    }

    /// <summary>
    /// Handles an item dragged between slots, where element 1 is the dragged slot and element 0 the
    /// target. Inventory to equipment slot equips, equipment slot to inventory unequips, and other
    /// pairs or empty drags change nothing.
    /// </summary>
    public void DropSelect(ItemSimpleSlot[] itemSlotDrop)
    {
        UserData userData = DataClass.Instance.userData;
        ItemSimpleSlot dragged = itemSlotDrop[1];
        ItemSimpleSlot dropTarget = itemSlotDrop[0];

        if (ItemData.IsNullOrEmpty(dragged.itemData))
            return;

        if ((dragged.slotType == ItemSlotType.AtkSlotInParty || dragged.slotType == ItemSlotType.DefSlotInParty) && dropTarget.slotType == ItemSlotType.InventotyInParty)
        {
            DCUtility.soundPopAtOrigin("equip");
            dragged.itemData.Unequip(currentChar);
        }
        else if (dragged.slotType == ItemSlotType.InventotyInParty && (dropTarget.slotType == ItemSlotType.AtkSlotInParty || dropTarget.slotType == ItemSlotType.DefSlotInParty))
        {
            DCUtility.soundPopAtOrigin("equip");
            dragged.itemData.EquipItem(currentChar);
        }
        else
        {
            return;
        }

        Refresh();
    }

    /// <summary>
    /// Recomputes stats, redraws the current page (wrapping the index if needed) and tells
    /// inventory and topUI to refresh.
    /// </summary>
    public void Refresh()
    {
        currentChar.UpdateFinalStat();
        SelectPage(startPage);
        inventory.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        GameObjectProvider.Instance.GetObject("topUI").SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
    }
}
