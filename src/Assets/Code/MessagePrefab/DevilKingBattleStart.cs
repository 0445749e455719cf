/*
 * Fills the panel shown before a battle against the tower owner. It sets the first swarm mob's
 * sprite and the lead character's portrait, and picks one of three conversations whose key prefix
 * comes from convID. The title is the localized "towerOwner" format filled with the name of the
 * player's current tower. ButtonActNext advances the animator and sends "NEXT" from state "p3".
 */
using UnityEngine;
using UnityEngine.UI;

public class DevilKingBattleStart : MonoBehaviour
{
    public Text titleText;
    public Image bossImage;
    public Image playerImage;
    public Animator anim;
    /// <summary>
    /// Key prefix set in the inspector; a prefix "x" with convNum 2 reads keys "x2-1" through
    /// "x2-3".
    /// </summary>
    public string convID;

    public Text[] convText;

    void OnEnable()
    {
        if (DataClass.Instance == null)
        {
            return;
        }
        UpdatePage();

    }

    void UpdatePage()
    {
        GameData gd = DataClass.Instance.gameData;
        bossImage.sprite = gd.currentMobSwarm[0].GetOriginal().mobSprite;
        playerImage.sprite = DataClass.Instance.userData.charData[0].GetOriginal().fullBodySprite;
        playerImage.SetNativeSize();

        // convNum is 1 to 3 because integer Random.Range excludes the upper bound.
        int convNum = Random.Range(1, 4);
        convText[0].text = Localization.Get(convID + convNum + "-1");
        convText[1].text = Localization.Get(convID + convNum + "-2");
        convText[2].text = Localization.Get(convID + convNum + "-3");

        UpdateTitleText();
    }

    void UpdateTitleText()
    {
        GameRecord gameRecord = DataClass.Instance.userData.gameRecord;
        GameData gd = DataClass.Instance.gameData;
        TowerData td = DataClass.Instance.userData.GetTowerDataPlayerPos();

        // The title depends on TowerData for the player's position, so this panel assumes the
        // player is inside a tower that has data.
        titleText.text = string.Format(Localization.Get("towerOwner"),Localization.Get(td.GetOriginal().fullName));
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
