/*
 * Fills the panel shown after a battle against the tower owner. It sets the defeated mob's sprite
 * and the lead character's portrait, then picks one of three conversations at random for five
 * localized lines. ButtonActNext sets the animator trigger on every press and sends "NEXT" to the
 * state machine only from the final state "p5".
 */
using UnityEngine;
using UnityEngine.UI;

public class DevilKingBattleEnd : MonoBehaviour
{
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
        UpdatePage();

    }

    void UpdatePage()
    {
        GameData gd = DataClass.Instance.gameData;
        bossImage.sprite = MobOriginalData.dict[gd.lastBattleMobId].mobSprite;
        playerImage.sprite = DataClass.Instance.userData.charData[0].GetOriginal().fullBodySprite;
        playerImage.SetNativeSize();

        // convId is 1 to 3 because the upper bound is excluded; five lines per conversation means
        // convText needs at least five entries.
        int convId = Random.Range(1, 4);
        convText[0].text = Localization.Get("devilking-end" + convId + "-1");
        convText[1].text = Localization.Get("devilking-end" + convId + "-2");
        convText[2].text = Localization.Get("devilking-end" + convId + "-3");
        convText[3].text = Localization.Get("devilking-end" + convId + "-4");
        convText[4].text = Localization.Get("devilking-end" + convId + "-5");

        UpdateTitleText();
    }

    void UpdateTitleText()
    {
        GameRecord gameRecord = DataClass.Instance.userData.gameRecord;
        GameData gd = DataClass.Instance.gameData;
        TowerData td = DataClass.Instance.userData.GetTowerDataPlayerPos();
    }

    public void ButtonActNext()
    {
        // This panel has five pages, so its last state is "p5" rather than "p3".
        if (anim.GetCurrentAnimatorStateInfo(0).IsName("p5"))
        {
            GameControl.Instance.fsm.SendEvent("NEXT");
        }
        anim.SetTrigger("nextTrigger");
    }
}
