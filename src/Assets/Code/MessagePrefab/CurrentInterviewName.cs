/*
 * Shows the localized full name of the job the game data currently targets, refreshed each time
 * the label is enabled.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrentInterviewName : MonoBehaviour
{
    public Text nameText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        GameData gd = DataClass.Instance.gameData;
        nameText.text = Localization.Get(gd.currentTargetedJob.fullName);
    }
}
