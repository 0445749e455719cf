/*
 * Checks every updateInterval seconds whether the inventory holds more items than the lead
 * character's burden limit, and switches the alarm tab to match. On the change into overburden, it
 * shows a toaster warning once. The very first time, tracked by the "tipBurden" flag, it also
 * spawns a tip prefab. isBurden stops the warning from repeating until the count drops back to the
 * limit.
 */
using UnityEngine;

public class BurdenAlarm : MonoBehaviour
{
    public DCTabSelect alarmTab;

    System.Collections.Generic.List<ItemData> inventory;
    CharData playerChar;

    /// <summary>
    /// Seconds between checks; 0 makes Update check on every frame in which time has advanced.
    /// </summary>
    public float updateInterval;
    float nextUpdateTime;
    bool isBurden;

    UserData ud;
    GameData gd;

    void Start()
    {
        isBurden = false;
    }
    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }
        UserData ud = DataClass.Instance.userData;
        inventory = ud.inventory;
        playerChar = ud.charData[0];
        // Setting the next check time to 0 makes the first Update after enabling check at once.
        nextUpdateTime = 0;
        ud = DataClass.Instance.userData;
        gd = DataClass.Instance.gameData;
    }

    void Update()
    {
        // Update does nothing until OnEnable has captured the inventory and the lead character.
        if (inventory == null || playerChar == null) return;

        if (Time.time > nextUpdateTime)
        {
            nextUpdateTime = Time.time + updateInterval;

            //Update
            if (inventory.Count > playerChar.GetBurdenLimit())
            {
                alarmTab.TabSelect(1);
                if (!isBurden)
                {
                    if (ToasterMessage.Instance != null)
                    {
                        ToasterMessage.Instance.SetSimpleMessage(Localization.Get("tooHeaviness"), "alarm");
                    }
                    isBurden = true;
                    UserData userData = DataClass.Instance.userData;
                    // A flag of 0 or less means the tip has not been shown; setting it to 1 keeps
                    // it to a single showing.
                    if (userData.GetFlag("tipBurden") <= 0)
                    {
                        GameObjectProvider.Instance.InstancePrefab("tipBurden", null, "UIAnchor");
                        userData.SetFlag("tipBurden", 1);
                    }
                }
            }
            else
            {
                alarmTab.TabSelect(0);
                isBurden = false;
            }
        }
    }
}
