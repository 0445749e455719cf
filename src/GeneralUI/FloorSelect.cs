/*
 * Lets the player dial in a tower floor digit by digit and then sends the game's state machine to
 * that tower. Startup stores the TowerData, shows its sprite and teleport cost, and seeds every
 * NumberSpinner from the current floor. Each spinner reports a changed digit back through
 * SpinnerUpdate, which rewrites selectedFloorNum and refreshes the page. UpdatePage and
 * ButtonAct_Go sort the selected floor into the same ranges, so the tab shown matches what Go
 * does. Floors are shown 1-based, while the tower data and playerTargetedFloorNum are 0-based.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;

public class FloorSelect : DCAnimateClose {
    [HideInNormalInspector]
    TowerData towerData;

    public NumberSpinner[] spinner;
    public DCTab msgTab;
    public DCCostControl goCost;
    public Button goButton;
    public Image towerImage;
    public Text goFloorText;
    public Animator foldAnim;

    bool isFold;

    int selectedFloorNum;

    public override void Startup(System.Object arg) {    
        towerData = arg as TowerData;
        towerImage.sprite = towerData.GetOriginal().towerSprite;
        Reset (); 
        isFold = true;
        goCost.Cost = DataClass.Instance.appData.towerTeleportCost;
        base.Startup(arg);
    }

    void Reset() {
        // Starts the dial at the current floor in 1-based form: stored floor 4 gives 5. Each
        // spinner then takes its own digit of that number.
        selectedFloorNum = (int)towerData.currentFloorNum + 1;
        for (int i=0; i < spinner.Length; i++) {
            spinner [i].Init (selectedFloorNum);
        }
        
        UpdatePage ();
    }

    void SpinnerUpdate(NumberSpinner spinner) {
        // Replaces one decimal digit. Take selectedFloorNum 125 and a tens spinner (currentUnit 1)
        // now showing 7: tempUnit is 10 and tempFloorNum is 20, so 125 - 20 + 70 = 175.
        int tempUnit = (int)Mathf.Pow (10, spinner.currentUnit);
        int tempFloorNum = (selectedFloorNum / tempUnit) % 10 * tempUnit;
        selectedFloorNum = selectedFloorNum - tempFloorNum + (tempUnit * spinner.currentNum);
        
        UpdatePage ();
    }

    void UpdatePage() {
        goFloorText.text = string.Format("{0}{1}",selectedFloorNum, Localization.Get("floor"));
        // Floor 1 is checked first, so when the current floor is also 1 the entrance tab wins. Any
        // value above maxFloor + 1 or below 1 disables Go.
        if (selectedFloorNum == 1) {
            msgTab.TabSelect(0);
            goButton.interactable = true;
        } else if (selectedFloorNum == (int)towerData.currentFloorNum + 1) {
            msgTab.TabSelect(1);
            goButton.interactable = true;
        } else if (selectedFloorNum <= (int)towerData.maxFloor + 1 && selectedFloorNum > 0) {
            msgTab.TabSelect(2);
            goButton.interactable = true;
        } else {
            msgTab.TabSelect(3);
            goButton.interactable = false;
        }
    }

    public void ButtonAct_Reset() {
        Reset();
    }
    
    public void ButtonAct_Go() {
        UserData userData = DataClass.Instance.userData;
        GameData gameData = DataClass.Instance.gameData;
        AppData appData = DataClass.Instance.appData;
        
        if (selectedFloorNum == 1) {
            DCUtility.soundPopAtOrigin ("footStep", false);
            gameData.playerTargetedFloorNum = 0;
            GameControl.Instance.fsm.SendEvent(towerData.id.ToUpper()); 
        } else if (selectedFloorNum == (int)towerData.currentFloorNum + 1) {
            DCUtility.soundPopAtOrigin ("portal", false);
            gameData.playerTargetedFloorNum = towerData.currentFloorNum;
            GameControl.Instance.fsm.SendEvent(towerData.id.ToUpper()); 
        } else if (selectedFloorNum <= (int)towerData.maxFloor + 1 && selectedFloorNum > 0) {    
            // Only a jump to a floor other than the entrance or the current floor costs credits.
            // If the cost cannot be paid, no event is sent and the not-enough-credit popup shows
            // instead.
            if (userData.ConsumeCost(appData.towerTeleportCost)) {
                DCUtility.soundPopAtOrigin ("portal", false);
                gameData.playerTargetedFloorNum = selectedFloorNum - 1;
                GameControl.Instance.fsm.SendEvent(towerData.id.ToUpper()); 
            } else {
                NotEnoughCredit.PopNotEnoughDig(appData.towerTeleportCost);
            }
        }
    }

    public void ButtonAct_Fold() {
        // isFold is set to true on each Startup, so the first press after opening expands the
        // panel.
        if (isFold) {
            isFold = false;
            foldAnim.SetTrigger("expandTrigger");
        } else {
            isFold = true;
            foldAnim.SetTrigger("shrinkTrigger");
        }
    }
}
