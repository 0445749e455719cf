/*
 * Fills a player record panel with kill counts per enemy tier and in total, simple info per tower,
 * the current job with its salary, and reborn and death counts. OnEnable draws all four sections
 * once the data singleton exists, and OnLocalize redraws them so labels follow the language.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerInfo : MonoBehaviour {
   
    public Text killCountText;
    public Text jobInfoText;
    public Text jobSalaryText;
    public Text rebornCountText;
    public Text deathCountText;

    public TowerSimpleInfo[] towerSimpleInfo;

    void OnLocalize()
    {
        UpdateKillCount();
        UpdateTowerSimpleInfo();
        UpdateJobInfo();
        UpdateRebornDeath();
    }

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;

        UpdateKillCount();
        UpdateTowerSimpleInfo();
        UpdateJobInfo();
        UpdateRebornDeath();
    }

    void UpdateKillCount()
    {
        UserData userData = DataClass.Instance.userData;

        // Kill counters 0 to 3 fill the four tier lines, and the last line comes from
        // GetAllTimeTotalKillNum.
        killCountText.text = string.Format(
            "{0} : <color=yellow>{1}</color>\n" + // 펑크 족 
            "{2} : <color=yellow>{3}</color>\n" +  // 간부 족
            "{4} : <color=yellow>{5}</color>\n" +  // 보스
            "{6} : <color=yellow>{7}</color>\n" +  // 마왕
            "{8} : <color=yellow>{9}</color>",   // 총 몹
            Localization.Get("mobPunk"), userData.gameRecord.totalKillNum0,
            Localization.Get("mobCadre"), userData.gameRecord.totalKillNum1,
            Localization.Get("mobBoss"), userData.gameRecord.totalKillNum2,
            Localization.Get("mobDevilKing"), userData.gameRecord.totalKillNum3,
            Localization.Get("killCount"), userData.gameRecord.GetAllTimeTotalKillNum());
    }

    void UpdateTowerSimpleInfo()
    {
        UserData userData = DataClass.Instance.userData;
        // Cell i shows the tower at TowerOriginalData.list[i], so that list needs at least as many
        // entries as towerSimpleInfo.
        for (int i = 0; i < towerSimpleInfo.Length; ++i)
            towerSimpleInfo[i].Init(userData.GetTowerData(TowerOriginalData.list[i].id));
    }


    void UpdateJobInfo()
    {
        UserData userData = DataClass.Instance.userData;

        // Without a job both lines fall back: the name shows "noJob" and the salary shows 0.
        jobInfoText.text = string.Format(
            "<color=yellow>{0} : {1} </color>",
            Localization.Get("job"),
            Localization.Get(string.IsNullOrEmpty(userData.currentJob) ? "noJob" : JobData.dict[userData.currentJob].fullName)
        );

        jobSalaryText.text = string.Format("({0} : {1})",
                                           Localization.Get("salary"),
                                           string.IsNullOrEmpty(userData.currentJob) ? "0" : JobData.dict[userData.currentJob].salary.ToString(999));
    }

    void UpdateRebornDeath()
    {
        GameRecord gameRecord = DataClass.Instance.userData.gameRecord;
        rebornCountText.text = string.Format("{0} : <color=yellow>{1}</color>", Localization.Get("reborn"), gameRecord.rebornNum);
        deathCountText.text = string.Format("{0} : <color=yellow>{1}</color>", Localization.Get("death"),   gameRecord.deathNum);
    }

}
