/*
 * Switches a hunger alarm tab from the food count, which it receives through the user data's
 * food-change event while enabled. When food is 0 and the hunger day has changed since the last
 * call, it shows a toaster warning. On the first such occasion it also spawns a one-time tip,
 * which differs between town and other positions and is tracked by a flag.
 */
using UnityEngine;

public class FoodAlarm : MonoBehaviour
{
    public DCTabSelect alarmTab;

    /// <summary>
    /// HungerDay seen on the previous call; the warning fires only when the current value differs
    /// from it.
    /// </summary>
    int oldHungerDay;

	void Awake ()
    {
        oldHungerDay = 0;
	}

    void OnEnable ()
	{
        if(DataClass.Instance == null)
        {
            return;
        }

        UserData userData = DataClass.Instance.userData;
        userData.OnFoodNumChange.OnAction += UpdateAlarm;
        // Called once by hand so the alarm matches the current food count before any change event
        // arrives.
        UpdateAlarm(userData.FoodNum);
	}

    void OnDisable ()
	{
        if(DataClass.Instance == null)
        {
            return;
        }

        UserData userData = DataClass.Instance.userData;
        userData.OnFoodNumChange.OnAction -= UpdateAlarm;
	}

    void UpdateAlarm(int food)
    {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;

        if (food == 0)
        {
            alarmTab.TabSelect(1);
            // For example, HungerDay going from 0 to 1 while food is 0 gives one warning; later
            // calls with HungerDay still 1 give none.
            if (oldHungerDay != userData.HungerDay)
            {
                if(ToasterMessage.Instance != null)
                {
                    ToasterMessage.Instance.SetSimpleMessage(Localization.Get("tooHungry"), "alarm");
                }
                // An empty position or "town" picks tipHungry2; any other position picks
                // tipHungry1. Each tip is shown once per its own flag.
                if (string.IsNullOrEmpty(userData.playerPos) || userData.playerPos == "town")
                {
                    if (userData.GetFlag("tipHungry2") <= 0)
                    {
                        GameObjectProvider.Instance.InstancePrefab("tipHungry2", null, "UIAnchor");
                        userData.SetFlag("tipHungry2", 1);
                    }
                }
                else
                {
                    if (userData.GetFlag("tipHungry1") <= 0)
                    {
                        GameObjectProvider.Instance.InstancePrefab("tipHungry1", null, "UIAnchor");
                        userData.SetFlag("tipHungry1", 1);
                    }
                }
            }
        }
        else
        {
            alarmTab.TabSelect(0);
        }
        // Recorded on every call, including calls with food above 0, so a day change during that
        // time does not trigger a warning later.
        oldHungerDay = userData.HungerDay;
    }
}
