/*
 * On enable, shows the leader's localized name with the current job, or "noJob", and adds one to
 * the death achievement unless it is already complete.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerDie : MonoBehaviour {
    public Text nameText;
    void OnEnable()
    {
        UserData userData = DataClass.Instance.userData;
        nameText.text = string.Format("{0} - <color=yellow>({1})</color>",
                                      Localization.Get(userData.charData[0].fullName),
                                      Localization.Get(string.IsNullOrEmpty(userData.currentJob) ? "noJob" : JobData.dict[userData.currentJob].fullName)); 

        if (!DCAchievementManager.Instance.GetAchieveEntityByName("death").isComplete)
            DCAchievementManager.Instance.GetAchieveEntityByName("death").Increase(1);
    }
}
