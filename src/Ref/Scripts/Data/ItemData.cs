using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ItemData {
    public string id;
    public string instanceId;
    public SSprite itemSprite;
    public string itemName;
    public ItemType itemType;
    public ItemGradeType gradeType;
    public int val;                 // weapon: atk, armor: def, potion: hp restore ratio(%)
    public int overlapCount;
    public List<ItemOptionData> optionList = new List<ItemOptionData>();

    public ItemData() {
    }

    public ItemData(ItemOriginalData original, int level, ItemGradeType grade) {
        SSpritedNameVal sNameVal = original.sNameVal[UnityEngine.Random.Range(0, original.sNameVal.Length)];
        id = original.id;
        instanceId = DateTime.Now.ToString("yyyyMMddHHmmssfff") + UnityEngine.Random.Range(0, 10000).ToString("0000");
        itemSprite = new SSprite(sNameVal.spriteAssetPath);
        itemName = sNameVal.spriteName;
        itemType = original.itemType;
        gradeType = grade;
        val = sNameVal.val;
        if (!IsPotion(itemType)) {
            val += Mathf.FloorToInt(original.valUpLevel.RangeEvaluate(level));
        }
        overlapCount = 1;

        // one random option for each grade step above Common
        Array optionTypes = Enum.GetValues(typeof(ItemOptionType));
        for (int i = 0; i < (int)grade; i++) {
            ItemOptionType optionType = (ItemOptionType)optionTypes.GetValue(UnityEngine.Random.Range(0, optionTypes.Length));
            optionList.Add(new ItemOptionData(optionType, GetRandomOptionVal(optionType, level)));
        }
    }

    static float GetRandomOptionVal(ItemOptionType optionType, int level) {
        switch (optionType) {
            case ItemOptionType.Hp:
                return UnityEngine.Random.Range(1, level + 2) * 5;
            case ItemOptionType.Atk:
            case ItemOptionType.Def:
            case ItemOptionType.Con:
                return UnityEngine.Random.Range(1, level / 2 + 2);
            case ItemOptionType.CriDamage:
            case ItemOptionType.GoldRatio:
                return UnityEngine.Random.Range(5, 21);
            default:
                return UnityEngine.Random.Range(1, 6);
        }
    }

    public static bool IsNullOrEmpty(ItemData data) {
        return data == null || string.IsNullOrEmpty(data.id);
    }

    public static ItemCategory WhichCategory(ItemType type) {
        switch (type) {
            case ItemType.armor:
                return ItemCategory.Armor;
            case ItemType.potion:
                return ItemCategory.Potion;
            default:
                return ItemCategory.Weapon;
        }
    }

    public static bool IsPotion(ItemType type) {
        return WhichCategory(type) == ItemCategory.Potion;
    }

    // random grade from minGrade up, each higher step less likely
    public static ItemGradeType GetItemGrade(int minGrade) {
        int grade = minGrade;
        while (grade < (int)ItemGradeType.Legend && UnityEngine.Random.Range(0, 100) < 20) {
            grade++;
        }
        return (ItemGradeType)grade;
    }

    public float GetItemOptionVal(ItemOptionType optionType, float defaultVal = 0) {
        float result = defaultVal;
        for (int i = 0; i < optionList.Count; i++) {
            if (optionList[i].optionType == optionType) {
                result += optionList[i].val;
            }
        }
        return result;
    }

    // potion: restores val% hp to every living party member
    public void Use() {
        UserData userData = DataClass.Instance.userData;
        for (int i = 0; i < userData.charData.Count; i++) {
            CharData charData = userData.charData[i];
            if (charData.CurrentHp > 0) {
                charData.recoverHp((int)charData.finalStat.hp * val / 100f);
            }
        }
        if (--overlapCount <= 0) {
            userData.inventory.Remove(this);
        }
    }

    public void EquipItem(CharData charData) {
        UserData userData = DataClass.Instance.userData;
        ItemCategory category = WhichCategory(itemType);
        if (category == ItemCategory.Potion) {
            return;
        }
        ItemData oldItem = category == ItemCategory.Weapon ? charData.atkItem : charData.defItem;
        userData.inventory.Remove(this);
        if (!IsNullOrEmpty(oldItem)) {
            userData.inventory.Add(oldItem);
        }
        if (category == ItemCategory.Weapon) {
            charData.atkItem = this;
        } else {
            charData.defItem = this;
        }
        charData.UpdateFinalStat();
    }

    public void Unequip(CharData charData) {
        if (charData.atkItem == this) {
            charData.atkItem = null;
        } else if (charData.defItem == this) {
            charData.defItem = null;
        } else {
            return;
        }
        DataClass.Instance.userData.inventory.Add(this);
        charData.UpdateFinalStat();
    }

    // asks first; the item leaves the inventory on yes (0), then handler gets the answer
    public void Drop(Action<int> handler) {
        Dialogue dialogue = GameObjectProvider.Instance.InstancePrefab("dlgIcon", null, "UIAnchor").GetComponent<Dialogue>();
        dialogue.Init(Localization.Get("dropItem"), itemSprite.GetSprite(), Localization.Get("dropItemConfirm"), Localization.Get("yes"), Localization.Get("no"), delegate(int num) {
            if (num == 0) {
                DataClass.Instance.userData.inventory.Remove(this);
            }
            if (handler != null) {
                handler(num);
            }
        });
    }
}

[Serializable]
public class ItemOptionData {
    public ItemOptionType optionType;
    public float val;

    public ItemOptionData(ItemOptionType type, float value) {
        optionType = type;
        val = value;
    }
}
