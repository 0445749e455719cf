using System.Collections.Generic;
using UnityEngine;

// the mobs of each grade that may appear at one floor of one tower
public class FilterdMobContainer
{
    public string towerId;
    public int floorNum;

    private Dictionary<MobGradeType, List<MobOriginalData>> mobs = new Dictionary<MobGradeType, List<MobOriginalData>>();

    public FilterdMobContainer(string towerID, int floorNum)
    {
        towerId = towerID;
        this.floorNum = floorNum;
        foreach (MobOriginalData mob in MobOriginalData.dict.Values)
        {
            if (!mob.IsFilterOk(towerID, floorNum))
            {
                continue;
            }
            if (!mobs.ContainsKey(mob.gradeType))
            {
                mobs[mob.gradeType] = new List<MobOriginalData>();
            }
            mobs[mob.gradeType].Add(mob);
        }
    }

    public MobOriginalData GetMobData(MobGradeType mobGrade)
    {
        List<MobOriginalData> list;
        if (!mobs.TryGetValue(mobGrade, out list))
        {
            return null;
        }
        return list[Random.Range(0, list.Count)];
    }
}
