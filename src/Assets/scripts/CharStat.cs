using UnityEngine;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Serializable lets Unity save these fields with the owning object and show them in the Inspector.
/// </summary>
[System.Serializable]
public class CharStat  {
    /// <summary>
    /// Obscured types keep their values encoded in memory but read and assign like plain int or
    /// float.
    /// </summary>
    public ObscuredInt atk;
    public ObscuredInt def;
    public ObscuredInt con;
    public ObscuredInt conlv;
    public ObscuredInt spd;
    public ObscuredFloat avoidFactor;
    public ObscuredFloat hitFactor;
    public ObscuredFloat criFactor;
    public ObscuredFloat pierceFactor;
    public ObscuredFloat blockFactor;
    public ObscuredInt loyalty;
    public ObscuredInt hp;
    /// <summary>
    /// These enum fields are stored as plain values.
    /// </summary>
    public ItemType spc;
    public SkillType skill;
    public SkillType skillPassive;
}
