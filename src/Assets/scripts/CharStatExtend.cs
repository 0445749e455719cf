using CodeStage.AntiCheat.ObscuredTypes;

// final stat of a character: base stat with items, bonuses and the ratios made from con
[System.Serializable]
public class CharStatExtend : CharStat {
    public ObscuredFloat avoidRatio;
    public ObscuredFloat hitRatio;
    public ObscuredFloat criRatio;
    public ObscuredFloat pierceRatio;
    public ObscuredFloat blockRatio;
    public ObscuredFloat criDamage;
    public ObscuredFloat goldRatio;
}
