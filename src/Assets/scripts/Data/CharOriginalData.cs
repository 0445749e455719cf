using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class CharOriginalData
{
    public static Dictionary<string, CharOriginalData> dict;
    public static List<CharOriginalData> playerableList;

    public string id;
    public string fullName;
    public bool isPlayerable;
    public Sprite faceIconSprite;
    public Sprite fullBodySprite;
    public CharStat stat;
    public UnlockCondition unlockCond;
}
