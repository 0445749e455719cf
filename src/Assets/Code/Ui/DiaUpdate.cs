/*
 * Keeps a counter display equal to the user's dia count: it subscribes to the change event while
 * enabled, writes the current value at once, and unsubscribes on disable.
 */
using UnityEngine;

public class DiaUpdate : MonoBehaviour {
    public DCNumberCounting diaText;

    private void OnEnable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnDiaNumChange.OnAction += UpdateDia;
        UpdateDia(ud.DiaNum);
    }

    private void OnDisable()
    {
        if (DataClass.Instance == null)
            return;
        UserData ud = DataClass.Instance.userData;
        ud.OnDiaNumChange.OnAction -= UpdateDia;
    }

    private void UpdateDia(int num)
    {
        diaText.Val = num;
    }
}
