public enum MobGradeType
{
    Punk,
    Cadre,
    Boss,
    DevilKing,
    Interviewer
}

public enum MobAttackType
{
    Claw,
    Teeth,
    Sword,
    Axe,
    Spear,
    Bow,
    GunCannon,
    Staff
}
