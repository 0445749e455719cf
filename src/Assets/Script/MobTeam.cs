/*
 * Drives the enemy side of a battle. When enabled or refreshed, it registers itself in the shared
 * game data, resets the mob sequence pointer, and lays out one slot per mob in the current swarm
 * using a formation chosen by swarm size. When a slot's mob dies, it pays gold and experience to
 * the party, updates kill counters in the game and tower records, shows reward popups, and ends
 * the battle once the swarm list is empty. It also sums passive skills across the swarm so other
 * code can query team-wide effects.
 */
using UnityEngine;
using System.Linq;

public class MobTeam : MonoBehaviour
{
    public MobSlot[] mobSlot;
    /// <summary>
    /// Indexed by swarm size minus one; each entry's children give the slot positions for that
    /// size.
    /// </summary>
    public Transform[] teamFormation;

    GameData gd;

    void OnEnable()
    {
        // Leaves early without touching gd when there is no swarm, so gd may stay null until
        // Refresh assigns it.
        StopAllCoroutines();
        if (DataClass.Instance == null || DataClass.Instance.gameData.currentMobSwarm == null) return;
        var statEffect = FindObjectOfType<StatEffect>();
        if (statEffect != null)
            statEffect.PopPartyBonus();
        gd = DataClass.Instance.gameData;
        // The mob sequence pointer restarts at zero every time the team is laid out again.
        gd.mobSeqPoint = 0;
        gd.mobTeam = this;
        UpdatePage();
    }

    public void Refresh()
    {
        // Fetches the game data on first use, in case OnEnable returned before assigning it.
        if (gd == null) gd = DataClass.Instance.gameData;
        gd.mobSeqPoint = 0;
        gd.mobTeam = this;
        UpdatePage();
    }



    void UpdatePage()
    {

        // An empty or missing swarm hides every slot instead of indexing teamFormation with -1.
        if (gd.currentMobSwarm == null || gd.currentMobSwarm.Count == 0)
        {
            for (int i = 0; i < mobSlot.Length; i++)
            {
                mobSlot[i].gameObject.SetActive(false);
            }
            return;
        }
            
        // For example, a swarm of 3 uses teamFormation[2], and its children 0 to 2 position slots
        // 0 to 2. teamFormation needs at least as many entries as the largest swarm.
        var formation = teamFormation[gd.currentMobSwarm.Count - 1];

        for (int i = 0; i < mobSlot.Length; i++)
        {
            // Slots beyond the swarm size are hidden, so the swarm must not hold more mobs than
            // there are slots.
            if (i >= gd.currentMobSwarm.Count)
            {
                mobSlot[i].gameObject.SetActive(false);
            }
            else
            {
                mobSlot[i].gameObject.SetActive(true);
                mobSlot[i].transform.position = formation.GetChild(i).position;
                mobSlot[i].Init(gd.currentMobSwarm[i]);
            }
        }
    }

    /// <summary>
    /// Matches by reference and returns the first slot holding that mob, or null.
    /// </summary>
    public MobSlot GetMobSlot(MobData data)
    {
        for (int i = 0; i < mobSlot.Length; i++)
        {
            if (mobSlot[i].mobData == data)
                return mobSlot[i];
        }

        return null;
    }

    void MobIsDead(MobSlot slot)
    {
        var userData = DataClass.Instance.userData;
        var gameData = DataClass.Instance.gameData;

        GameRecord gameRecord = userData.gameRecord;
        TowerRecord towerRecord = null;

        // These multipliers only select the popup overloads below and do not scale the amounts
        // added.
        int expMul = 1;
        int goldMul = 1;

        if (userData.blessingSpecial != null && userData.blessingSpecial.type == BlessingType.EXP)
            expMul *= 2;
        if (userData.blessingSpecial != null && userData.blessingSpecial.type == BlessingType.GoldCollect)
            goldMul *= 2;

        // Tower statistics are tracked only away from "town".
        if (!string.IsNullOrEmpty(userData.playerPos) && userData.playerPos != "town")
        {
            towerRecord = userData.GetTowerDataPlayerPos().towerRecord;
        }

        // Gold
        int gold = slot.mobData.GetRewardGold();
        if (gameData.partyTeam.IsSkillPassiveEffected(SKillEffect.Gold))
        {
            // Passive bonus is a percentage rounded up. For example, 10 gold with a magnitude of
            // 25 gives 10 + ceil(2.5) = 13, and a party multiplier of 1.5 then gives ceil(19.5) =
            // 20.
            gold += Mathf.CeilToInt(gold * gameData.partyTeam.GetSkillPassiveMagnitude(SKillEffect.Gold) / 100f);
        }

        gold = Mathf.CeilToInt(gold * gameData.GetPartyGoldBoostMultiplier());

        userData.GoldNum += gold;

        //Exp
        float exp = slot.mobData.GetRewardExp() * gameData.GetPartyExpBoostMultiplier();

        // Each member gets the full share rounded up, and skills get half of that. For example, 50
        // exp over 3 members gives 17 each and ceil(50 / 6) = 9 for each skill.
        int expEach = Mathf.CeilToInt(exp / (gameData.currentParty.Count));
        int expSmallEach = Mathf.CeilToInt(exp / (gameData.currentParty.Count * 2));
        for (int i = 0; i < gameData.currentParty.Count; i++)
        {

            //레벨관련
            if (gameData.currentParty[i] == userData.charData[0])
            {
                if (gameData.currentParty[i].Level < 99)
                {
                    gameData.currentParty[i].Exp += expEach;
                }
                else
                {
                    gameData.currentParty[i].Exp = 0;
                }
            }
            else
            {
                if (gameData.currentParty[i].Level < 999)
                {
                    gameData.currentParty[i].Exp += expEach;
                }
                else
                {
                    gameData.currentParty[i].Exp = 0;
                }

            }

            //스펙
            if (!ItemData.IsNullOrEmpty(gameData.currentParty[i].atkItem) && gameData.currentParty[i].stat.spc == gameData.currentParty[i].atkItem.itemType)
            {
                gameData.currentParty[i].SpcExp += expEach;
            }
            if (!ItemData.IsNullOrEmpty(gameData.currentParty[i].defItem) && gameData.currentParty[i].stat.spc == gameData.currentParty[i].defItem.itemType)
            {
                gameData.currentParty[i].SpcExp += expEach;
            }

            //스킬
            if (gameData.currentParty[i].stat.skill == SkillType.None)
            {
                gameData.currentParty[i].SkillExp = 0;
            }
            else
            {
                gameData.currentParty[i].SkillExp += expSmallEach;
            }
            if (gameData.currentParty[i].stat.skillPassive == SkillType.None)
            {
                gameData.currentParty[i].SkillPassiveExp = 0;
            }
            else
            {
                gameData.currentParty[i].SkillPassiveExp += expSmallEach;

            }
        }

        if (towerRecord != null)
        {
            // Tower totals use the unboosted base rewards, unlike the gold and exp paid out above.
            towerRecord.floorTotalExp += slot.mobData.GetRewardExp();
            towerRecord.floorTotalGold += slot.mobData.GetRewardGold();

            switch (slot.mobData.gradeType)
            {
                case MobGradeType.Punk:
                    towerRecord.floorKillNum0++;
                    towerRecord.towerKillNum0++;
                    break;

                case MobGradeType.Cadre:
                    towerRecord.floorKillNum1++;
                    towerRecord.towerKillNum1++;
                    break;

                case MobGradeType.Boss:
                    towerRecord.floorKillNum2++;
                    towerRecord.towerKillNum2++;
                    break;

                case MobGradeType.DevilKing:
                    towerRecord.floorKillNum3++;
                    towerRecord.towerKillNum3++;
                    break;
            }
        }

        switch (slot.mobData.gradeType)
        {
            case MobGradeType.Punk:
                gameRecord.totalKillNum0++;
                break;

            case MobGradeType.Cadre:
                gameRecord.totalKillNum1++;
                break;

            case MobGradeType.Boss:
                gameRecord.totalKillNum2++;
                break;

            case MobGradeType.DevilKing:
                gameRecord.totalKillNum3++;
                break;
        }


        StatEffect popup = GameObjectProvider.Instance.GetObject("blessingEffect").GetComponent<StatEffect>();
        popup.PopBlessingSpecial();


        if (expMul > 1)
            popup.PopExp((int)exp, expMul);
        else
            popup.PopExp((int)exp);

        if (goldMul > 1)
            popup.PopGold(gold, goldMul);
        else
            popup.PopGold(gold);

        GameControl.Instance.MobDead(slot.mobData);
        slot.gameObject.SetActive(false);



        // This check runs after GameControl's MobDead, so it sees the swarm in whatever state that
        // call leaves it.
        if (gameData.currentMobSwarm == null || gameData.currentMobSwarm.Count == 0)
        {
            DefeatMob();
        }
    }


    void DefeatMob()
    {
        GameControl.Instance.PlayerWinBattle();
    }


    #region Skill

    /// <summary>
    /// Counts only passive skills flagged isAll, so a mob's self-only passives never make this
    /// return true.
    /// </summary>
    public bool IsSkillPassiveEffected(SKillEffect skillEffect)
    {
        var gameData = DataClass.Instance.gameData;

        if (gameData.currentMobSwarm == null)
            return false;

        for (int i = 0; i < gameData.currentMobSwarm.Count; i++)
        {
            if (gameData.currentMobSwarm[i].stat.skillPassive != SkillType.None)
            {
                var skillData = SkillOriginalData.dict[gameData.currentMobSwarm[i].stat.skillPassive];
                for (int k = 0; k < skillData.skillOptionList.Length; k++)
                {
                    if (((bool)skillData.isAll && skillData.skillOptionList[k].skillType == skillEffect))
                        return true;
                }
            }
        }

        return false;
    }

    public float GetSkillPassiveMagnitude(SKillEffect skillEffect)
    {
        float magnitude = 0;

        var gameData = DataClass.Instance.gameData;

        if (gameData.currentMobSwarm == null)
            return 0;


        for (int i = 0; i < gameData.currentMobSwarm.Count; i++)
        {
            if (gameData.currentMobSwarm[i].stat.skillPassive != SkillType.None)
            {
                var skillData = SkillOriginalData.dict[gameData.currentMobSwarm[i].stat.skillPassive];
                for (int k = 0; k < skillData.skillOptionList.Length; k++)
                {
                    if (((bool)skillData.isAll && skillData.skillOptionList[k].skillType == skillEffect))
                        magnitude += skillData.skillOptionList[k].GetMagnitude(Mathf.RoundToInt(gameData.currentMobSwarm[i].SkillLevel));
                }
            }
        }

        return magnitude;
    }
    #endregion

}
