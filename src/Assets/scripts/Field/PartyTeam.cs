/*
 * Places party slots on a formation chosen by party size and registers itself as
 * gameData.partyTeam. During battle it queues dead characters and shows one quick-resurrect
 * dialogue at a time. It also sums passive skill effects that apply to the whole party. dieSlot
 * holds the queue, and deadDepth counts the characters still waiting for a choice.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PartyTeam : MonoBehaviour
{
    public PartySlot[] partySlot;
    public Transform[] teamFormation;
    public List<CharData> dieSlot;
    int deadDepth = 0;

    private void OnEnable()
    {
        StopAllCoroutines();
        if (DataClass.Instance == null)
            return;
        // Reset the death queue and its counter each time the team is enabled.
        if (dieSlot == null)
            dieSlot = new List<CharData>();
        dieSlot.Clear();
        deadDepth = 0;
        DataClass.Instance.gameData.partyTeam = this;
        UpdatePage();
    }

    public void Refresh()
    {
        UpdatePage();
    }

    public PartySlot GetPartySlot(CharData data)
    {
        for (int i = 0; i < partySlot.Length; i++)
        {
            if (partySlot[i].charData == data)
            {
                return partySlot[i];
            }
        }
        // Slots are matched by reference; null means no slot holds the character.
        return null;
    }


    void UpdatePage()
    {
        UserData uData = DataClass.Instance.userData;
        GameData gData = DataClass.Instance.gameData;
        if (gData.currentParty.Count > 0)
        {
            // A party of n members uses teamFormation[n - 1], and slot i moves to that formation's
            // child i. For example, three members use teamFormation[2]: slots 0 to 2 take its
            // first three children and the rest are hidden.
            Transform anchor = teamFormation[gData.currentParty.Count - 1];
            for (int i = 0; i < partySlot.Length; i++)
            {
                if (i >= gData.currentParty.Count)
                {
                    partySlot[i].gameObject.SetActive(false);
                    continue;
                }
                partySlot[i].gameObject.SetActive(true);
                partySlot[i].transform.position = anchor.GetChild(i).position;
                partySlot[i].Init(gData.currentParty[i]);
            }
        }
        else
        {
            for (int i = 0; i < partySlot.Length; i++)
            {
                partySlot[i].gameObject.SetActive(false);
            }
        }
    }

    public void CharDead(PartySlot slot)
    {
        // Any death in the "interview" state loses at once; in states other than interview and
        // battle, nothing happens.
        if (GameControl.Instance.fsm.ActiveStateName == "interview")
        {
            GameControl.Instance.fsm.SendEvent("LOSE");
        }
        else if (GameControl.Instance.fsm.ActiveStateName == "battle")
        {
            // Deaths of the first roster character are counted in gameRecord.
            if (slot.charData == DataClass.Instance.userData.charData[0])
            {
                DataClass.Instance.userData.gameRecord.deathNum++;
            }
            // A character already in the queue is not added twice.
            if (dieSlot.Contains(slot.charData))
                return;
            dieSlot.Add(slot.charData);
            // Only the first death opens a dialogue; later ones wait in the queue and are shown by
            // SelectResurrect.
            if (deadDepth == 0)
            {
                StopAllCoroutines();
                StartCoroutine(PopResurrectDlg(dieSlot[0]));
            }
            deadDepth++;
        }
    }

    public int GetPartyRealPos(CharData ch)
    {
        GameData gData = DataClass.Instance.gameData;
        for (int i = 0; i < gData.currentParty.Count; i++)
        {
            if (gData.currentParty[i] == ch)
            {
                return i;
            }
        }
        // -1 when the character is not in the current party.
        return -1;
    }

    IEnumerator PopResurrectDlg(CharData data)
    {
        yield return new WaitForSeconds(0.1f);

        DialogueQuickResurrect dlg = GameObjectProvider.Instance.InstancePrefab("dlgQuickResurrect", null, "UIAnchor").GetComponent<DialogueQuickResurrect>();
        // The callback keeps the character the dialogue was opened for.
        dlg.Init(data, (int num)=> { SelectResurrect(data, num); });
    }

    void SelectResurrect(CharData data, int selectNum)
    {
        UserData uData = DataClass.Instance.userData;
        if (selectNum == 0)
        {
            // If the cost cannot be paid, the character is neither revived nor passed to
            // GameControl.CharDead, but still leaves the queue.
            if (uData.ConsumeCost(data.GetQuickResurrectCost()))
            {
                data.CurrentHp = (int)data.finalStat.hp;
                if (ToasterMessage.Instance != null)
                    ToasterMessage.Instance.SetSimpleMessage(Localization.Get("saveFriend2"), "pop");
            }
        }
        else
        {
            GameControl.Instance.CharDead(data);
        }
        dieSlot.Remove(data);
        // With two deaths, deadDepth reaches 2. The first choice shows the second dialogue and
        // leaves 1; the second choice leaves 0, so the next death opens a new dialogue.
        if (dieSlot.Count > 0)
        {
            StopAllCoroutines();
            StartCoroutine(PopResurrectDlg(dieSlot[0]));
        }
        deadDepth--;
    }

    public bool IsSkillPassiveEffected(SKillEffect skillEffect)
    {
        GameData gData = DataClass.Instance.gameData;
        if (gData.currentParty == null)
            return false;
        for (int i = 0; i < gData.currentParty.Count; i++)
        {
            if (gData.currentParty[i].stat.skillPassive != SkillType.None)
            {
                SkillOriginalData sd = SkillOriginalData.dict[gData.currentParty[i].stat.skillPassive];
                for (int j = 0; j < sd.skillOptionList.Length; j++)
                {
                    // Only passive skills marked isAll count, through any of their options.
                    if (sd.isAll && sd.skillOptionList[j].skillType == skillEffect)
                    {
                        return true;
                    }
                }
            }
        }
        return false;
    }

    public float GetSkillPassiveMagnitude(SKillEffect skillEffect)
    {
        float magnitude = 0;
        GameData gData = DataClass.Instance.gameData;
        if (gData.currentParty == null)
            return 0;
        for (int i = 0; i < gData.currentParty.Count; i++)
        {
            if (gData.currentParty[i].stat.skillPassive != SkillType.None)
            {
                SkillOriginalData sd = SkillOriginalData.dict[gData.currentParty[i].stat.skillPassive];
                for (int j = 0; j < sd.skillOptionList.Length; j++)
                {
                    if (sd.isAll && sd.skillOptionList[j].skillType == skillEffect)
                    {
                        // Magnitudes add up across members and options, each at that member's
                        // passive level: two members giving 0.1 each return 0.2.
                        magnitude += sd.skillOptionList[j].GetMagnitude(gData.currentParty[i].SkillPassiveLevel);
                    }
                }
            }
        }
        return magnitude;
    }

}
