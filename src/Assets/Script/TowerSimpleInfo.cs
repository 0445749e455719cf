using UnityEngine;
using UnityEngine.UI;

public class TowerSimpleInfo : MonoBehaviour {
    public Text nameText;
    public Text recordText;
    public GameObject lockObj;

    public void Init(TowerData data)
    {
        lockObj.SetActive(data == null);
        if (data == null)
        {
            nameText.text = "???";
            recordText.text = string.Empty;
            return;
        }

        TowerRecord record = data.towerRecord;
        nameText.text = Localization.Get(data.GetOriginal().fullName);
        recordText.text = string.Format(
            "{0} : <color=yellow>{1}F</color>\n" +
            "{2} : <color=yellow>{3}</color>\n" +
            "{4} : <color=yellow>{5}</color>\n" +
            "{6} : <color=yellow>{7}</color>",
            Localization.Get("currentFloor"), data.currentFloorNum + 1,
            Localization.Get("towerClear"), record.towerClearNum,
            Localization.Get("shortestClearTime"), (float)record.allTimeShortestTowerClearTime == 0 ? "-" : System.TimeSpan.FromSeconds((float)record.allTimeShortestTowerClearTime).ToString(@"hh\:mm\:ss"),
            Localization.Get("killCount"), record.getTowerKillNum());
    }
}
