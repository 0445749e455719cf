public enum ItemType {
    none,
    Sword,
    Axe,
    Mace,
    Spear,
    Staff,
    Bow,
    GunCannon,
    armor,
    potion
}

public enum ItemCategory {
    Weapon,
    Armor,
    Potion
}

public enum ItemGradeType {
    Common,
    Magic,
    Rare,
    Hero,
    Legend
}

public enum ItemOptionType {
    Hp,
    Atk,
    Def,
    Con,
    CriRatio,
    CriDamage,
    AvoidRatio,
    HitRatio,
    PierceRatio,
    BlockRatio,
    GoldRatio
}

public enum ItemSlotType {
    InventotyInParty,
    AtkSlotInParty,
    DefSlotInParty
}

public enum AppearRate {
    Often,
    Rare,
    Unique,
    Legend,
    Ancient
}
