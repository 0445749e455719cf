/*
 * Top bar: party portraits and gold and dia counters, with both counters kept in step with the
 * user data's change events while enabled. Its buttons toggle the party panels and the credit
 * panel, which are fetched by name from GameObjectProvider. Opening either group closes the other,
 * so at most one group is visible after a button press.
 */
using UnityEngine;

public class TopUI : MonoBehaviour 
{
    public CharSlot[] charSlot;

    public DCNumberCounting goldText;
    public DCNumberCounting diaText;

    public GameObject freeDiaPopObj;

    void OnEnable()
    {
        if(DataClass.Instance == null)
        {
            return;
        }

        UpdateCharData();
        UserData userData = DataClass.Instance.userData;
        userData.OnGoldNumChange.OnAction += UpdateGold;
        userData.OnDiaNumChange.OnAction += UpdateDia;

        UpdateGold(userData.GoldNum);
        UpdateDia(userData.DiaNum);

        // Each enable hides the free-dia popup; within this class only UpdateFreeDiaNow shows it
        // again.
        freeDiaPopObj.SetActive(false);
    }

    /// <summary>
    /// Re-reads party, gold and dia from user data without adding or removing event subscriptions.
    /// </summary>
    public void Refresh()
    {
        UserData userData = DataClass.Instance.userData;
        UpdateCharData();
        UpdateGold(userData.GoldNum);
        UpdateDia(userData.DiaNum);
    }

    void OnDisable()
    {
        if(DataClass.Instance == null)
        {
            return;
        }

        UserData userData = DataClass.Instance.userData;
        userData.OnGoldNumChange.OnAction -= UpdateGold;
        userData.OnDiaNumChange.OnAction -= UpdateDia;
    }

    void UpdateGold (long num)
    {
        goldText.Val = num;
    }

    void UpdateDia (int num)
    {
        diaText.Val = num;
    }

    void UpdateFreeDiaNow()
    {
        freeDiaPopObj.SetActive(true);
    }

    void UpdateFreeDiaNext()
    {
        freeDiaPopObj.SetActive(false);
    }

    public void UpdateCharData()
    {
        UserData userData = DataClass.Instance.userData;

        // Slots beyond the party size are cleared with null; with 4 slots and 2 characters, slots
        // 2 and 3 get Init(null).
        for(int i = 0; i < charSlot.Length; i++)
        {
            if(i >= userData.charData.Count)
            {
                charSlot[i].Init(null);
            }
            else
            {
                charSlot[i].Init(userData.charData[i]);
            }
        }
    }

    public void ButtonActParty()
    {
        GameObject partyInfoObj = GameObjectProvider.Instance.GetObject("partyInfo");
        GameObject partyFormationObj = GameObjectProvider.Instance.GetObject("partyFormation");
        GameObject playerInfoObj = GameObjectProvider.Instance.GetObject("playerInfo");
        // The party button works as a toggle: if any of the three party panels is open, all three
        // close and nothing else happens.
        if(partyInfoObj.activeSelf || partyFormationObj.activeSelf || playerInfoObj.activeSelf)
        {
            partyInfoObj.SetActive(false);
            partyFormationObj.SetActive(false);
            playerInfoObj.SetActive(false);
            return;
        }
        GameObject creditObj = GameObjectProvider.Instance.GetObject("credit");
        if(creditObj.activeSelf)
        {
            creditObj.SetActive(false);
        }

        partyInfoObj.SetActive(true);
    }

    /// <summary>
    /// Always ends with partyInfo open on the given page; the other panels and credit are closed
    /// first.
    /// </summary>
    public void ButtonActPartyPage(int pageNum)
    {
        GameObject partyInfoObj = GameObjectProvider.Instance.GetObject("partyInfo");
        GameObject partyFormationObj = GameObjectProvider.Instance.GetObject("partyFormation");
        GameObject playerInfoObj = GameObjectProvider.Instance.GetObject("playerInfo");
        partyInfoObj.SetActive(false);
        partyFormationObj.SetActive(false);
        playerInfoObj.SetActive(false);

        GameObject creditObj = GameObjectProvider.Instance.GetObject("credit");
        if(creditObj.activeSelf)
        {
            creditObj.SetActive(false);
        }

        partyInfoObj.SetActive(true);
        partyInfoObj.GetComponent<PartyInfo>().SelectPage(pageNum);
    }

    public void ButtonActCredit()
    {
        GameObject creditObj = GameObjectProvider.Instance.GetObject("credit");
        // Pressing credit while it is open only closes it; otherwise the party panels close and
        // credit opens.
        if(creditObj.activeSelf)
        {
            creditObj.SetActive(false);
            return;
        }

        GameObject partyInfoObj = GameObjectProvider.Instance.GetObject("partyInfo");
        GameObject partyFormationObj = GameObjectProvider.Instance.GetObject("partyFormation");
        GameObject playerInfoObj = GameObjectProvider.Instance.GetObject("playerInfo");
        if(partyInfoObj.activeSelf || partyFormationObj.activeSelf || playerInfoObj.activeSelf)
        {
            partyInfoObj.SetActive(false);
            partyFormationObj.SetActive(false);
            playerInfoObj.SetActive(false);
        }

        creditObj.SetActive(true);
    }
}
