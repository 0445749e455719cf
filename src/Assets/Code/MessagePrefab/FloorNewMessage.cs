/*
 * Raises toaster warnings when a new floor is shown: one for hunger and one for carrying too many
 * items. Each warning appears only when a toaster instance exists.
 */
using UnityEngine;

public class FloorNewMessage : MonoBehaviour
{
    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        UpdatePage();
    }

    void UpdatePage()
    {
        UserData ud = DataClass.Instance.userData;
        GameData gd = DataClass.Instance.gameData;

        if(ud.HungerDay > 0 && ToasterMessage.Instance != null)
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("tooHungry"), string.Empty);
        // The item limit here is a tenth of the lead character's final HP. If hp is an integer, hp
        // 95 gives a limit of 9, so 10 items trigger the warning.
        if(ud.inventory.Count > ud.charData[0].finalStat.hp / 10 && ToasterMessage.Instance != null)
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("tooHeaviness"), string.Empty);
    }
}
