/*
 * Fills the pre-boss-battle panel when it is enabled. It picks one of five conversations at random
 * for three localized lines, then sets the portraits of the first mob in the current swarm and of
 * the lead character. The title names either a floor boss or a wandering boss, depending on the
 * floor number and the tile the player targeted. ButtonActNext works like the other battle panels:
 * it sets the animator trigger and sends "NEXT" when in state "p3".
 */
using UnityEngine;
using UnityEngine.UI;

public class BossBattleStart : MonoBehaviour
{
    public Text titleText;
    public Image bossImage;
    public Image playerImage;
    public Animator anim;

    public Text[] convText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }
        // Integer Random.Range excludes the upper bound, so convId runs from 1 to 5.
        int convId = Random.Range(1, 6);
        convText[0].text = Localization.Get("boss-start" + convId + "-1");
        convText[1].text = Localization.Get("boss-start" + convId + "-2");
        convText[2].text = Localization.Get("boss-start" + convId + "-3");
        UpdatePage();

    }

    void UpdatePage()
    {
        GameData gd = DataClass.Instance.gameData;
        // The boss portrait comes from element 0 of the current swarm, so the swarm must hold at
        // least one mob.
        bossImage.sprite = gd.currentMobSwarm[0].GetOriginal().mobSprite;
        playerImage.sprite = DataClass.Instance.userData.charData[0].GetOriginal().fullBodySprite;
        playerImage.SetNativeSize();

        UpdateTitleText();
    }

    void UpdateTitleText()
    {
        GameRecord gameRecord = DataClass.Instance.userData.gameRecord;
        GameData gd = DataClass.Instance.gameData;
        TowerData td = DataClass.Instance.userData.GetTowerDataPlayerPos();

        // A floor-boss title is shown only when the next floor number is a multiple of five and
        // the targeted tile is grid position (7, 2). For example, currentFloorNum 4 gives floor 5,
        // and 5 % 5 == 0. Every other case falls to the wandering-boss format.
        if ((td.currentFloorNum+1) % 5 == 0 && gd.playerTargetedTileNum == TowerData.GetPosIndex(7, 2))
        {
            titleText.text = string.Format("<color=lime>{0}{1} {2}</color> {3}", td.currentFloorNum + 1, Localization.Get("floor"), Localization.Get("mobBoss"), Localization.Get(gd.currentMobSwarm[0].fullName));
        }
        else
        {
            // The localized "wanderingBoss" string is a format whose {0} receives the localized
            // mob name.
            titleText.text = string.Format(Localization.Get("wanderingBoss"),Localization.Get(gd.currentMobSwarm[0].fullName));
        }
    }

    public void ButtonActNext()
    {
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("p3"))
        {
            GameControl.Instance.fsm.SendEvent("NEXT");
        }
        anim.SetTrigger("nextTrigger");
    }
}
