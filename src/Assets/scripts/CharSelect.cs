/*
 * Character selection screen for the start scene. It pages through CharOriginalData.playerableList
 * and shows the chosen character's art, stats and skill slots. When the charSelectType flag is 0,
 * it also lets the player spend six bonus points across ATK, DEF and CON. Every change goes
 * through UpdateStat for the numbers and UpdataLock for the lock overlay and start button.
 * Unlocking is paid through an unlock dialogue. ButtonActStart hands the character id and the
 * invested points to UserData, then sends START to the game state machine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using CodeStage.AntiCheat.ObscuredTypes;

public class CharSelect : MonoBehaviour
{
    public Color normalColor;
    public Color rebornColor;
    public GameObject[] rebornMark;

    public Image bgImage;
    public Image charImage;
    public Text charNameText;
    public Text bonusSelectText;
    public Text titleText;

    public GameObject[] bonusSelectObj = new GameObject[3];
    public Button atkBtn;
    public Button defBtn;
    public Button conBtn;
    public Button startBtn;

    public Text atkText;
    public Text defText;
    public Text conText;
    public Text hpText;

    public SpcOriginalSimpleSlot spcSlot;
    public SkillOriginalSimpleSlot skillSlot;
    public SkillPassiveOriginalSimpleSlot passiveSlot;

    public GameObject lockObject;

    public Animator pageAnim;
    public Text pageText;

    /// <summary>
    /// Index into playerableList of the character on show; SelectChar keeps it in range.
    /// </summary>
    private int startPage = 0;
    private CharOriginalData currentChar;
    private ObscuredInt remainBonusStat;
    /// <summary>
    /// Points spent on ATK, DEF and CON, in that order; UpdateStat turns each point into 10 of that
    /// stat.
    /// </summary>
    private ObscuredInt[] investStat = new ObscuredInt[3];

    void OnEnable()
    {
        // Setup runs only when an object tagged StartScene exists and DataClass is loaded;
        // otherwise the screen keeps whatever it last showed.
        if (GameObject.FindGameObjectWithTag("StartScene") == null)
        {
            return;
        }

        if (DataClass.Instance == null)
        {
            return;
        }

        GameRecord gr = DataClass.Instance.userData.gameRecord;
        // The title number is rebirths plus deaths plus one, so 2 rebirths and 3 deaths show 6.
        titleText.text = string.Format(Localization.Get("selectChar"), gr.rebornNum + gr.deathNum + 1);
        bonusSelectText.text = string.Format(Localization.Get("remainBonusStat"), 6);
        // Each enable resets the pool to six unspent points and clears all investments, so leaving
        // the screen discards any allocation.
        remainBonusStat = 6;
        investStat[0] = 0;
        investStat[1] = 0;
        investStat[2] = 0;

        ResetRebirthBonus();
        SelectChar(startPage);

        // SelectRepeat draws the same page again after the end of the frame.
        StartCoroutine("SelectRepeat");
    }

    IEnumerator SelectRepeat()
    {
        yield return new WaitForEndOfFrame();
        SelectChar(startPage);
    }

    void OnLocalize()
    {
        GameRecord gr = DataClass.Instance.userData.gameRecord;
        titleText.text = string.Format(Localization.Get("selectChar"), gr.rebornNum + gr.deathNum + 1);
        SelectChar(startPage);
    }

    void ResetRebirthBonus()
    {
        UserData ud = DataClass.Instance.userData;

        // Runs only while the RebirthVersion flag reads -1, and then sets the flag to 1. Each
        // stored rebirth bonus is divided by three once, so a bonus of 7 becomes 2.
        if (ud.GetFlag("RebirthVersion") == -1)
        {
            ud.rebirthAtkBonus = Mathf.FloorToInt(ud.rebirthAtkBonus / 3);
            ud.rebirthDefBonus = Mathf.FloorToInt(ud.rebirthDefBonus / 3);
            ud.rebirthConBonus = Mathf.FloorToInt(ud.rebirthConBonus / 3);

            ud.SetFlag("RebirthVersion", 1);
        }
    }

    void SelectChar(int num)
    {
        startPage = num;

        // Paging wraps at both ends: -1 goes to the last character and Count goes back to 0.
        if (startPage < 0)
        {
            startPage = CharOriginalData.playerableList.Count - 1;
        }

        if (startPage >= CharOriginalData.playerableList.Count)
        {
            startPage = 0;
        }

        if (pageText != null)
        {
            pageText.text = string.Format("{0}/{1}", startPage + 1, CharOriginalData.playerableList.Count);
        }

        currentChar = CharOriginalData.playerableList[startPage];
        UpdatePage();
    }

    void UpdatePage()
    {
        // Mode 0 shows the bonus point controls, the reborn marks and the reborn background
        // colour; any other mode hides them and uses the normal colour.
        if (DataClass.Instance.userData.GetFlag("charSelectType") == 0)
        {
            bonusSelectText.gameObject.SetActive(true);
            foreach (GameObject g in bonusSelectObj)
            {
                g.SetActive(true);
            }
            foreach (GameObject m in rebornMark)
            {
                m.SetActive(true);
            }

            bgImage.color = rebornColor;
        }
        else
        {
            bonusSelectText.gameObject.SetActive(false);
            foreach (GameObject g in bonusSelectObj)
            {
                g.SetActive(false);
            }
            foreach (GameObject m in rebornMark)
            {
                m.SetActive(false);
            }

            bgImage.color = normalColor;
        }

        UpdateStat();
        UpdataLock();
    }

    void UpdateStat()
    {
        UserData ud = DataClass.Instance.userData;

        charImage.sprite = currentChar.fullBodySprite;
        charImage.SetNativeSize();
        charNameText.text = Localization.Get(currentChar.fullName);

        // The stat buttons can be pressed only in mode 0, where bonus points can be spent.
        atkBtn.interactable = conBtn.interactable = defBtn.interactable = ud.GetFlag("charSelectType") == 0 ? true : false;

        // Example: with 2 points invested and a stored rebirth ATK bonus of 3, the shown ATK is
        // base + 20 + 30 = base + 50. The yellow "(+20)" suffix shows only the invested part and
        // appears only when points are invested. DEF and CON below follow the same pattern with
        // indexes 1 and 2.
        if (ud.rebirthAtkBonus > 0 || investStat[0] > 0)
        {
            ObscuredInt bonusStatAdd = 10 * investStat[0];
            ObscuredInt rebirthBonus = bonusStatAdd + (ud.rebirthAtkBonus * 10);
            atkText.text = string.Format("{0} : {1}", Localization.Get("ATK"), currentChar.stat.atk + rebirthBonus);
            if (investStat[0] > 0)
            {
                atkText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusStatAdd.ToString());
            }
        }
        else
        {
            atkText.text = string.Format("{0} : {1}", Localization.Get("ATK"), currentChar.stat.atk);
        }

        if (ud.rebirthDefBonus > 0 || investStat[1] > 0)
        {
            ObscuredInt bonusStatAdd = 10 * investStat[1];
            ObscuredInt rebirthBonus = bonusStatAdd + (ud.rebirthDefBonus * 10);
            defText.text = string.Format("{0} : {1}", Localization.Get("DEF"), currentChar.stat.def + rebirthBonus);
            if (investStat[1] > 0)
            {
                defText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusStatAdd.ToString());
            }
        }
        else
        {
            defText.text = string.Format("{0} : {1}", Localization.Get("DEF"), currentChar.stat.def);
        }

        if (ud.rebirthConBonus > 0 || investStat[2] > 0)
        {
            ObscuredInt bonusStatAdd = 10 * investStat[2];
            ObscuredInt rebirthBonus = bonusStatAdd + (ud.rebirthConBonus * 10);
            conText.text = string.Format("{0} : {1}", Localization.Get("CON"), currentChar.stat.con + rebirthBonus);
            if (investStat[2] > 0)
            {
                conText.text += string.Format(" <color=#ffdd00>(+{0})</color>", bonusStatAdd.ToString());
            }
        }
        else
        {
            conText.text = string.Format("{0} : {1}", Localization.Get("CON"), currentChar.stat.con);
        }

        // HP adds 200 for each rebirth in gameRecord.rebornNum. In mode 0 a fixed "(+200)" suffix
        // is appended, whatever the rebirth count.
        if (ud.GetFlag("charSelectType") == 0)
        {
            ObscuredInt rebirthBonus = ud.gameRecord.rebornNum * 200;
            hpText.text = string.Format("{0} : {1}", Localization.Get("HP"), currentChar.stat.hp + rebirthBonus);
            hpText.text += string.Format(" <color=#ffdd00>(+{0})</color>", 200.ToString());
        }
        else
        {
            ObscuredInt rebirthBonus = ud.gameRecord.rebornNum * 200;
            hpText.text = string.Format("{0} : {1}", Localization.Get("HP"), currentChar.stat.hp + rebirthBonus);
        }

        spcSlot.Init(currentChar);
        skillSlot.Init(currentChar);
        passiveSlot.Init(currentChar);
    }

    /// <summary>
    /// selectNum indexes investStat (0 ATK, 1 DEF, 2 CON). Does nothing once the pool is empty, so
    /// at most six points can be invested in total.
    /// </summary>
    public void ButtonActBonusAddSelect(int selectNum)
    {
        if (remainBonusStat <= 0)
        {
            return;
        }

        remainBonusStat--;
        investStat[selectNum]++;
        bonusSelectText.text = string.Format(Localization.Get("remainBonusStat"), remainBonusStat);

        UpdateStat();
        UpdataLock();
    }

    /// <summary>
    /// Returns one point from a stat to the pool; does nothing when that stat has no points, so no
    /// entry goes below zero.
    /// </summary>
    public void ButtonActBonusSubSelect(int selectNum)
    {
        if (investStat[selectNum] <= 0)
        {
            return;
        }

        remainBonusStat++;
        investStat[selectNum]--;
        bonusSelectText.text = string.Format(Localization.Get("remainBonusStat"), remainBonusStat);

        UpdateStat();
        UpdataLock();
    }

    void UpdataLock()
    {
        UserData ud = DataClass.Instance.userData;

        // A character counts as unlocked when its unlock condition is met now or its id is already
        // in the user's unlocked list.
        if (currentChar.unlockCond.IsUnlockAvailable() || ud.IsUnlockedObj(currentChar.id))
        {
            lockObject.SetActive(false);

            // In mode 0 the start button stays disabled until all six points are spent.
            if (ud.GetFlag("charSelectType") == 0 && remainBonusStat > 0)
            {
                startBtn.interactable = false;
            }
            else
            {
                startBtn.interactable = true;
            }
        }
        else
        {
            lockObject.SetActive(true);
            startBtn.interactable = false;
        }
    }

    //-------------------------------------------------------------------
    public void ButtonActNext()
    {
        SelectChar(startPage + 1);
        // Playing from normalized time 0 restarts the pop animation even if it is mid-play.
        pageAnim.Play("pop", -1, 0f);
    }

    public void ButtonActPrev()
    {
        SelectChar(startPage - 1);
        pageAnim.Play("pop", -1, 0f);
    }

    public void ButtonActUnlock()
    {
        // Characters without unlock conditions open no dialogue.
        if (currentChar.unlockCond.unlockCond == null || currentChar.unlockCond.unlockCond.Count == 0)
        {
            return;
        }

        DialogueUnlock dlg = GameObjectProvider.Instance.InstancePrefab("dlgUnlock", null, "UIAnchor").GetComponent<DialogueUnlock>();
        dlg.Init(Localization.Get("charUnlock"), null, currentChar.unlockCond, ActionUnlock, null, null);
    }

    void ActionUnlock(int selectNum)
    {
        // A selection of 1 returns without paying; any other value tries to pay the unlock cost.
        if (selectNum == 1)
        {
            return;
        }

        UserData ud = DataClass.Instance.userData;

        if (ud.ConsumeCost(currentChar.unlockCond.unlockCost))
        {
            // Adding the id makes IsUnlockedObj pass from now on; UpdatePage then redraws the
            // stats, clears the lock and re-enables the start button.
            ud.unlockObjID.Add(currentChar.id);
            UpdatePage();
        }
        else
        {
            NotEnoughCredit.PopNotEnoughDig(currentChar.unlockCond.unlockCost);
        }
    }

    public void ButtonActStart()
    {
        // Reads the id at startPage, which is the same entry as currentChar, and passes the
        // investStat array along with it.
        DataClass.Instance.userData.SetMainCharacter(CharOriginalData.playerableList[startPage].id, investStat);
        GameControl.Instance.fsm.SendEvent("START");
    }
}
