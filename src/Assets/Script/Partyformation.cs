/*
 * Lays out the party on a grid of cells by each member's formationPos and applies drag-and-drop
 * moves. UpdatePage empties every cell and then fills charSlot[formationPos] per member, so
 * positions must lie within the array. DropSelect edits positions, redraws and notifies a
 * FloorBelt if one exists.
 */
using UnityEngine;

public class Partyformation : MonoBehaviour {
    public CharFormationSlot[] charSlot;

    void OnEnable()
    {
        if (DataClass.Instance == null)
            return;

        UpdatePage();
    }

    void UpdatePage()
    {
        UserData userData = DataClass.Instance.userData;
        for (int i = 0; i < userData.charData.Count; ++i)
            userData.charData[i].UpdateFinalStat();
        for (int i = 0; i < charSlot.Length; ++i)
            charSlot[i].Init(null);
        for (int i = 0; i < userData.charData.Count; ++i)
            charSlot[userData.charData[i].formationPos].Init(userData.charData[i]);
    }

    public void DropSelect(CharFormationSlot[] charSlotDrop)
    {
        DCUtility.soundPopAtOrigin("statUp");
        int indexTarget;
        // An empty target cell gives the dragged member its array index. An occupied one swaps
        // positions: dragging a member at 2 onto one at 0 puts the first at 0 and the other at 2.
        if (CharData.IsNullOrEmpty(charSlotDrop[0].charData))
        {
            indexTarget = DCUtility.getIndexOfArray(charSlot, charSlotDrop[0]);
        }
        else
        {
            indexTarget = charSlotDrop[0].charData.formationPos;
            charSlotDrop[0].charData.formationPos = charSlotDrop[1].charData.formationPos;
        }
        charSlotDrop[1].charData.formationPos = indexTarget;

        charSlotDrop[0].Refresh();
        charSlotDrop[1].Refresh();

        UpdatePage();

        FloorBelt belt = FindObjectOfType<FloorBelt>();
        if (belt != null)
        {
            belt.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
        }
    }
}
