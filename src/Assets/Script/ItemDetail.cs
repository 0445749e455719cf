using UnityEngine;
using UnityEngine.UI;

public class ItemDetail : DCAnimateClose {
    // select : 1 close, 4 equip, 5 drop, 6 unequip, 7 use
    // mode : 0 view only, 2 equipment in inventory, 3 equipped, 4 potion in inventory, 5 found item
    public GameObject anchor;
    public Image iconImage;
    public Text nameText;
    public Text gradeText;
    public Text valText;
    public Text optionText;

    public GameObject equipBtn;
    public GameObject dropBtn;
    public GameObject unequipBtn;
    public GameObject useBtn;
    public GameObject closeBtn;

    System.Action<int> selectAction;

    public void Init(ItemData data, int mode, System.Action<int> handler = null)
    {
        selectAction = handler;
        bool empty = ItemData.IsNullOrEmpty(data);
        anchor.SetActive(!empty);
        equipBtn.SetActive(!empty && mode == 2);
        dropBtn.SetActive(!empty && (mode == 2 || mode == 4));
        unequipBtn.SetActive(!empty && mode == 3);
        useBtn.SetActive(!empty && mode == 4);
        closeBtn.SetActive(mode != 0);
        if (empty)
            return;

        iconImage.sprite = data.itemSprite.GetSprite();
        nameText.text = data.overlapCount > 1 ? string.Format("{0} x{1}", Localization.Get(data.itemName), data.overlapCount) : Localization.Get(data.itemName);
        gradeText.text = Localization.Get(data.gradeType.ToString());

        switch (ItemData.WhichCategory(data.itemType))
        {
            case ItemCategory.Weapon:
                valText.text = string.Format("{0} <color=yellow>+{1}</color>", Localization.Get("ATK"), data.val);
                break;
            case ItemCategory.Armor:
                valText.text = string.Format("{0} <color=yellow>+{1}</color>", Localization.Get("DEF"), data.val);
                break;
            default:
                valText.text = string.Format(Localization.Get("hpRestoreRatio"), data.val);
                break;
        }

        string str = string.Empty;
        if (data.optionList != null)
            for (int i = 0; i < data.optionList.Count; i++)
                str += string.Format("{0} <color=yellow>+ {1:0}</color>\n", Localization.Get(data.optionList[i].optionType.ToString()), data.optionList[i].val);
        optionText.text = str;
    }

    public void ButtonActSelect(int selectOption)
    {
        if (isQuit || isKill) return;

        DCUtility.soundPopAtOrigin("click");

        if (selectAction != null) selectAction(selectOption);

        GameObjectProvider.Instance.KillObject(this.gameObject);
    }
}
