/*
 * Builds the label for the tower at the player's position. It shows the localized tower name and
 * the floor, plus a third line with the skill bonus percent while a power-up is active. The label
 * is rebuilt on enable, on OnLocalize and through Reload, all of which use the same UpdatePage.
 */
using UnityEngine;
using UnityEngine.UI;
using BasicExtension;

public class CurrentTowerName : MonoBehaviour
{
    public Text towerNameText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }

        UpdatePage();
    }

    /// <summary>
    /// Rebuilds the label with the same steps as OnEnable, so the text is regenerated from current
    /// data.
    /// </summary>
    void OnLocalize()
    {
        UpdatePage();
    }

    void UpdatePage()
    {
        UserData ud = DataClass.Instance.userData;

        // Positions with no entry in the tower table leave the label unchanged.
        if (!TowerOriginalData.dict.ContainsKey(ud.playerPos)) return;
        TowerData td = ud.GetTowerData(ud.playerPos);
        TowerOriginalData to = TowerOriginalData.dict[ud.playerPos];
        if (GameControl.GetPowerup() > 0)
        {
            // The power-up fraction is scaled to a whole percent and truncated, so 0.155 shows as
            // 15.
            string skillEffect = string.Format(Localization.Get("skillOpt015"), (int)(GameControl.GetPowerup()*100));
            // The floor shows "1" when this tower has no TowerData yet, and the localized "last"
            // when currentFloorNum+1 equals maxFloor. Otherwise it shows currentFloorNum+1, so 2
            // displays as "3".
            towerNameText.text = string.Format("{0}\n({1} {2})\n{3}", Localization.Get(ud.playerPos + "Name"), td == null ? "1" : td.currentFloorNum+1 == to.maxFloor ? Localization.Get("last") : (td.currentFloorNum + 1).ToString(), Localization.Get("floor"),skillEffect);
        }
        else
        {
            towerNameText.text = string.Format("{0}\n({1} {2})", Localization.Get(ud.playerPos + "Name"), td == null ? "1" : td.currentFloorNum+1 == to.maxFloor ? Localization.Get("last")  : (td.currentFloorNum + 1).ToString(), Localization.Get("floor"));
        }
    }

    public void Reload()
    {
        UpdatePage();
    } 
}
