/*
 * Mirrors the user's gold count into a counter display: it binds to the gold change event on
 * enable, shows the current amount at once, and unbinds on disable.
 */
using UnityEngine;

public class GoldUpdate : MonoBehaviour {
    public DCNumberCounting goldText;

    private void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnGoldNumChange.OnAction += UpdateGold;
        UpdateGold(ud.GoldNum);
    }

    private void OnDisable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnGoldNumChange.OnAction -= UpdateGold;
    }

    private void UpdateGold(long num)
    {
        goldText.Val = num;
    }
}
