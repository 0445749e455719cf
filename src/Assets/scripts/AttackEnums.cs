public enum AttackType
{
    Normal,
    Skill
}

public enum AttackCritical
{
    Block = 0,
    Normal = 1,
    Critical = 2
}

public enum AttackDirection
{
    PlayerAttack = 0,
    MobAttack = 1
}
