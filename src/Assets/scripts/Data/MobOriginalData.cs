/*
 * Holds the static registry of mob definitions and decides which mobs may appear on a given tower
 * floor. The loader fills dict, then MakeList builds id-ordered lists of all mobs and of each
 * grade. GetMobData hands selection to a FilterdMobContainer kept for the last tower and floor
 * requested. Each mob's filter is a comma-separated list of alternatives, each an optional tower
 * ID followed by an optional parenthesised floor range; IsFilterOk parses it on first use and
 * caches the parts on the instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ExtensionMethods;
using UnityEngine;

[Serializable]
public class MobOriginalData
{
    public static Dictionary<string, MobOriginalData> dict;
    public static List<MobOriginalData> list;

    public static FilterdMobContainer filterdMobContainer;

    public static List<MobOriginalData> punkList;
    public static List<MobOriginalData> cadreList;
    public static List<MobOriginalData> bossList;
    public static List<MobOriginalData> devilKingList;
    public static List<MobOriginalData> interviewerList;

    public string id;
    public string fullName;
    public Sprite mobSprite;
    public MobGradeType gradeType;
    public string filter;
    public MobAttackType attackType;
    public CharStat stat;
    public string convID;

    private string[] filterSplited;
    private Dictionary<int, string> filterTowerIDPart;
    private Dictionary<int, string> filterRangePart;

    /// <summary>
    /// Must run after every mob is in dict; each list is sorted by dictionary key, so mobs of a
    /// grade keep the same order on every call.
    /// </summary>
    public static void MakeList()
    {
        list = dict.OrderBy(kp => kp.Key).Select(kp => kp.Value).ToList();
        punkList = dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.gradeType == MobGradeType.Punk)
            .Select(pair => pair.Value).ToList();
        cadreList = dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.gradeType == MobGradeType.Cadre)
            .Select(pair => pair.Value).ToList();
        bossList = dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.gradeType == MobGradeType.Boss)
            .Select(pair => pair.Value).ToList();
        devilKingList = dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.gradeType == MobGradeType.DevilKing)
            .Select(pair => pair.Value).ToList();
        interviewerList = dict.OrderBy(pair => pair.Key).Where(pair => pair.Value.gradeType == MobGradeType.Interviewer)
            .Select(pair => pair.Value).ToList();
    }

    public static MobOriginalData GetMobData(MobGradeType mobGrade, string towerID, int floorNum)
    {
        // The container is rebuilt only when the tower or floor changes, so repeated calls for the
        // same floor reuse it.
        if (filterdMobContainer == null || filterdMobContainer.towerId != towerID ||
            filterdMobContainer.floorNum != floorNum)
        {
            filterdMobContainer = new FilterdMobContainer(towerID, floorNum);
        }

        return filterdMobContainer.GetMobData(mobGrade);
    }

    public bool IsFilterOk(string towerID, int floorNum)
    {
        if (string.IsNullOrEmpty(filter))
        {
            return true;
        }

        // Parsed once per instance; changing filter afterwards has no effect because the cached
        // parts are reused.
        if (filterSplited == null)
        {
            // Splits on commas that are not inside parentheses: "T1(1-5),T2" gives "T1(1-5)" and
            // "T2". Empty pieces are dropped.
            filterSplited = System.Text.RegularExpressions.Regex.Split(filter, @",(?![^(]*\))").Where(part => part.Length > 0).ToArray();
        }

        if (filterTowerIDPart == null)
        {
            for (int i = 0; i < filterSplited.Length; i++)
            {
                FilterToDict(i, filterSplited[i]);
            }
        }

        // A part passes when its tower ID is empty or equals towerID, and its range is empty or
        // contains floorNum + 1, so floorNum 0 is tested as 1. The first passing part returns
        // true.
        for (int i = 0; i < filterSplited.Length; i++)
        {
            bool valid = true;
            if (!string.IsNullOrEmpty(filterTowerIDPart[i]) && filterTowerIDPart[i] != towerID)
            {
                valid = false;
            }

            if (!string.IsNullOrEmpty(filterRangePart[i]) && !DCUtility.isRangeIn(filterRangePart[i], floorNum + 1))
            {
                valid = false;
            }

            if (valid)
            {
                return true;
            }
        }

        return false;
    }

    private void FilterToDict(int idNum, string filterPart)
    {
        if (filterTowerIDPart == null)
        {
            filterTowerIDPart = new Dictionary<int, string>();
        }

        if (filterRangePart == null)
        {
            filterRangePart = new Dictionary<int, string>();
        }

        if (string.IsNullOrEmpty(filterPart))
        {
            filterTowerIDPart[idNum] = string.Empty;
            filterRangePart[idNum] = string.Empty;
            return;
        }

        // Takes the first parenthesised run of letters, digits, spaces, colons, commas and hyphens
        // as the range: "T1(1-5)" leaves tower ID "T1" and range "1-5". With no match, the whole
        // part becomes the tower ID.
        System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\(\-?[0-9A-Za-z:,\- ]*\-?\)");
        System.Text.RegularExpressions.Match match = regex.Match(filterPart);
        string rangeData = string.Empty;
        if (match.Success)
        {
            rangeData = match.Value;
            filterPart = filterPart.Replace(rangeData, string.Empty);
            rangeData = rangeData.Replace("(", string.Empty).Replace(")", string.Empty);
            // Newlines not preceded by a carriage return are removed from the tower ID, but only
            // when a range was found.
            filterPart = System.Text.RegularExpressions.Regex.Replace(filterPart, "(?<!\r)\n", string.Empty);
        }

        filterTowerIDPart[idNum] = filterPart;
        filterRangePart[idNum] = rangeData;
    }
}
