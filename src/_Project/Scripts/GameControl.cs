/*
 * Runs game flow and combat on one component: it holds a nested pause counter and a screen-sleep
 * timer, edits the saved user data and the session data in DataClass as the player moves between
 * town, tower floors, battles and job interviews, and works out attacks and buffs. Several methods
 * report outcomes by sending named events to fsm, so calls must come in order: EnterTowerBattle
 * fills the mob swarm that attacks target, and BattleStartRecord must come before BattleEndRecord
 * for play time to be measured. An attack goes from AttackHit to PlayerAttack or MobAttack, which
 * combine skill bonuses, GetDamageCalculator and the block/critical roll in GetDamage, then
 * AfterEffectOccur for drain and counter effects. Awake keeps a single instance in the static
 * Instance field.
 */
using UnityEngine;
using System;
using System.Security.Cryptography;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using PathologicalGames;

public class GameControl : MonoBehaviour {
    /// <summary>
    /// Static handle to the one surviving component; set in Awake and checked by SetScreenSleepMode
    /// before it touches instance methods.
    /// </summary>
    public static GameControl Instance = null;
    
    public static GameObject activeDialogue;
    
    /// <summary>
    /// State machine that drives game flow; methods here send it events such as TOWN, TOWER, LOSE,
    /// WIN, TIMEOVER, RETREAT, BACK and NEXT, and PlayerRetreat and the Escape handler read its
    /// ActiveStateName.
    /// </summary>
    public PlayMakerFSM fsm;
    
    /// <summary>
    /// Count of nested PauseGame calls not yet matched by ResumeGame; time is restored only when it
    /// falls back to zero.
    /// </summary>
    public static int pauseDepth;
    /// <summary>
    /// Time scale saved by the outermost PauseGame call, so nested pauses do not overwrite it with
    /// 0.
    /// </summary>
    public static float backupTimeScale;
    
    /// <summary>
    /// Action run from OnLevelWasLoaded after each scene load.
    /// </summary>
    public DCAction OnLevelLoadEnd;
    
    /// <summary>
    /// Guards PopAppExitDialogue so a second Escape press cannot stack another exit dialogue (and
    /// another pause) while one is open.
    /// </summary>
    bool exitMenuIsPop = false;
    
    /// <summary>
    /// Weight rows for GetRandomHitIndex and GetHitRatio; row size-1 has one weight per slot for a
    /// group of size slots, from 1 up to 5. For size 3 the weights 10, 13, 16 total 39, so slot 2
    /// is chosen 16 times in 39.
    /// </summary>
    List<int[]> getHitRateTable = new List<int[]>() { new int[]{1}, new int[]{10,13}, new int[]{10,13,16}, new int[]{10,13,16,19}, new int[]{10,13,16,19,22} };
    
    #region [function] pause / resume
    /// <summary>
    /// Passing true keeps the screen awake at once; passing false queues the revert to the system
    /// sleep setting after a delay. Does nothing when no instance exists yet.
    /// </summary>
    public static void SetScreenSleepMode(bool isOn) {
        if (GameControl.Instance == null) return;

        if (isOn) {
            GameControl.Instance.PushScreenLockPrevent();
        }
        else {
            GameControl.Instance.PopScreenLockPrevent();
        }
    }

    /// <summary>
    /// Shows the powerupAD object unless UnityRead is set; SetPowerup(0) clears that flag, so the
    /// object can be shown again after the powerup is reset.
    /// </summary>
    public static void ShowPowerupAD(){
        Debug.Log(" ShowPowerupAD");  
        if(unityRead == false){
            GameObjectProvider.Instance.GetObject("powerupAD").SetActive(true);
        }    
    }
    
    /// <summary>
    /// Extra damage fraction for player attacks; PlayerAttack adds damage times this value, so 0.5
    /// turns 40 damage into 60.
    /// </summary>
    static float powerup = 0f;
    
    /// <summary>
    /// A zero value also clears unityRead, which lets ShowPowerupAD activate its object again.
    /// </summary>
    public static void SetPowerup(float val){
        if(val == 0){
            unityRead = false;
        }
        powerup = val;
    }
    
    public static float GetPowerup(){
        return powerup;
    }
    
     /// <summary>
     /// When true, ShowPowerupAD does nothing.
     /// </summary>
     static bool unityRead = false;
    
    public static bool UnityRead {
        get { return unityRead; }
        set { unityRead = value; }
    }

    /// <summary>
    /// Pauses can nest: only the first call (depth 0) stores the current time scale. Two calls from
    /// a time scale of 1 leave backupTimeScale 1 and pauseDepth 2.
    /// </summary>
    public static void PauseGame() {
        if (pauseDepth == 0) {
            backupTimeScale = Time.timeScale;
        }
        pauseDepth++;
        // Set on every call, so an inner pause keeps time stopped even if something changed it in
        // between.
        Time.timeScale = 0f;     
    }
    
    /// <summary>
    /// Depth is clamped at 0, so extra calls cannot drive the counter negative. Time comes back
    /// only when the last outstanding pause is released; with depth 2, the first call leaves time
    /// stopped and the second restores it.
    /// </summary>
    public static void ResumeGame() {
        pauseDepth--;
        if (pauseDepth < 0) pauseDepth = 0;
        if (pauseDepth <= 0) {
            // A saved scale of 0 (pausing while time was already stopped) is replaced by 1, so
            // resuming cannot leave the game frozen.
            Time.timeScale = backupTimeScale == 0f ? 1f : backupTimeScale;
        }
    }
    
    /// <summary>
    /// Sets time scale to 1 without touching pauseDepth, so later ResumeGame calls still count down
    /// against any open pauses.
    /// </summary>
    public static void ForcedResume() {
        Time.timeScale = 1f;
    }
    #endregion
    
    #region [function] lifecycle
    /// <summary>
    /// Asks for a rating only once more than 60 real seconds have passed since startup and a
    /// SocialManager exists.
    /// </summary>
    public void RatePop() {
        if (Time.realtimeSinceStartup > 60 && SocialManager.Instance != null) {
            SocialManager.Instance.RatePop();
        }
    }
    
    /// <summary>
    /// Keeps at most one component: a later copy, or any copy loaded where no object tagged
    /// StartScene exists, destroys its own GameObject; otherwise this one becomes Instance.
    /// </summary>
    void Awake() {
        exitMenuIsPop = false;

        if (GameControl.Instance != null || GameObject.FindGameObjectWithTag("StartScene") == null) {
            Destroy(this.gameObject);
        }
        else {
            GameControl.Instance = this;
        }
    }
    #endregion
    
    /// <summary>
    /// Picks the scene to start in from the saved position: an empty position or one not found in
    /// TowerOriginalData.dict (the value "town" set elsewhere, for example) sends TOWN, and a known
    /// tower id sends TOWER.
    /// </summary>
    public void Load() {
        UserData user = DataClass.Instance.userData;
        if (string.IsNullOrEmpty(user.playerPos) || !TowerOriginalData.dict.ContainsKey(user.playerPos)) {
            fsm.SendEvent("TOWN");
        }
        else {
            fsm.SendEvent("TOWER");
        }
    }
    
    #region [function] quickbelt
    /// <summary>
    /// Both skill-slot helpers look up quickSkillMenu and call BattleSkillBelt on it, doing nothing
    /// when the object is absent.
    /// </summary>
    public void EnableSkillSlot() {
        GameObject quickBelt = GameObjectProvider.Instance.GetObject("quickSkillMenu");
        if (quickBelt != null) {
            quickBelt.GetComponent<BattleSkillBelt>().EnableSlot();
        }
    }
    
    public void DisableSkillSlot() {
        GameObject quickBelt = GameObjectProvider.Instance.GetObject("quickSkillMenu");
        if (quickBelt != null) {
            quickBelt.GetComponent<BattleSkillBelt>().DisableSlot();
        }
    }
    #endregion
    
    #region [function] user data
    /// <summary>
    /// Removes party members at 0 HP while keeping the leader at index 0 whatever its HP; returns
    /// at once for a null list or a party of one.
    /// </summary>
    public void ClearCharDeath() {
        UserData user = DataClass.Instance.userData;
        if (user.charData == null || user.charData.Count <= 1) return;
        // Walks backward so RemoveAt does not shift entries still to be checked, and stops before
        // index 0 so the leader is never removed.
        for (int i = user.charData.Count-1; i > 0; i--) {
            if (user.charData[i].CurrentHp == 0) {
                user.charData.RemoveAt(i);
            }
        }
    }

    /// <summary>
    /// Empties every party member's skillEffeced list; it needs a non-null charData list.
    /// </summary>
    public void ClearCharSkillEffectec() {
        UserData user = DataClass.Instance.userData;

        for (int i = 0; i < user.charData.Count; i++) {
            if (user.charData[i].skillEffeced != null && user.charData[i].skillEffeced.Count > 0) {
                user.charData[i].skillEffeced.Clear();
            }
        }
    }

    /// <summary>
    /// False when there is no party or the leader at index 0 has 0 HP; other members' HP is
    /// ignored.
    /// </summary>
    public bool PlayerIsLive() {
        UserData user = DataClass.Instance.userData;
        
        if (user.charData == null || user.charData.Count == 0 || user.charData[0].CurrentHp == 0) {
            return false;
        }
        
        return true;
    }
    
    /// <summary>
    /// Pays one salary when the player has a job, the salary clock has been started (PlayerGetJob
    /// sets lastSalaryTime on the first job) and SalaryTimer is in Standby; any other case returns
    /// without effect.
    /// </summary>
    public void PlayerGetSalary() {
        UserData user = DataClass.Instance.userData;

        if (user.currentJob == null || string.IsNullOrEmpty(user.currentJob) || user.lastSalaryTime == 0 || SalaryTimer.Instance.state != TimerState.Standby) {
            return;
        }

        // Salary comes from the JobData entry for the current job id, so the id must be a key of
        // JobData.dict.
        user.AddCost(JobData.dict[user.currentJob].salary);

        if (!DCAchievementManager.Instance.GetAchieveEntityByName("getSalary").isComplete) {
            DCAchievementManager.Instance.GetAchieveEntityByName("getSalary").Increase(1);
        }
        
        if (ToasterMessage.Instance != null) {
            ToasterMessage.Instance.SetSimpleMessage(Localization.Get("salaryGet"), string.Empty);
        }
        
        
        // Restarting the timer takes it out of Standby, which blocks another payout until it
        // returns there.
        SalaryTimer.Instance.StartTimer(60);
    }
     
    /// <summary>
    /// Same timer gating as the salary: the appData reward is granted only while ADFreeDiaTimer is
    /// in Standby, and restarting the timer closes the window.
    /// </summary>
    public void PlayerGetFreeDia() {
        UserData user = DataClass.Instance.userData;
        AppData system = DataClass.Instance.appData;
        
        if (ADFreeDiaTimer.Instance.state != TimerState.Standby) {
            return;
        }

        user.AddCost(system.adFreeDiaReward);
        
        ADFreeDiaTimer.Instance.StartTimer(60);
    }
    
    /// <summary>
    /// Starts a new run with the same save: counts the reborn, resets charSelectType to 0, returns
    /// the leader's equipped attack and defense items to the inventory, rebuilds every tower with a
    /// fresh record, and advances the reborn achievement.
    /// </summary>
    public void PlayerReborn() {
        UserData user = DataClass.Instance.userData;
        user.gameRecord.rebornNum++;
        user.SetFlag("charSelectType", 0);
        
        // Equipped items are added to the inventory; the leader's slots are not cleared in this
        // method.
        if (!ItemData.IsNullOrEmpty(user.charData[0].atkItem)) {
            user.inventory.Add(user.charData[0].atkItem);
        }
        if (!ItemData.IsNullOrEmpty(user.charData[0].defItem)) {
            user.inventory.Add(user.charData[0].defItem);
        }

        // Each tower is rebuilt and its record reset, so floor and clear statistics restart with
        // the new run.
        if (user.towerData != null) {
            for (int i = 0; i < user.towerData.Count; i++) {
                user.towerData[i].TowerRebuild();
                user.towerData[i].towerRecord.ResetTowerData();
            }
        }
        
        if (!DCAchievementManager.Instance.GetAchieveEntityByName("reborn").isComplete) {
            DCAchievementManager.Instance.GetAchieveEntityByName("reborn").Increase(1);
        }
    }
    
    /// <summary>
    /// Records a tower clear for the tower the player is in, rebuilds it, advances that tower's
    /// achievement and sends the player back to town, then saves.
    /// </summary>
    public void PlayerDefeatTower() {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;

        TowerData playerTower = user.GetTowerDataPlayerPos();
        TowerRecord playertowerRecord = playerTower.towerRecord;

        playertowerRecord.towerClearNum++;
        // Clear time is total tower time plus the time on the current floor; floor time is added
        // separately because BattleEndRecord feeds both counters.
        playertowerRecord.lastTowerClearTime = playertowerRecord.towerPlayTime + playertowerRecord.floorPlayTime;
        // A stored best of 0 means none yet, so the first clear always sets it; later clears
        // replace it only when strictly faster.
        if (playertowerRecord.lastTowerClearTime < playertowerRecord.allTimeShortestTowerClearTime || playertowerRecord.allTimeShortestTowerClearTime == 0) {
            playertowerRecord.allTimeShortestTowerClearTime = playertowerRecord.lastTowerClearTime;
        }
        
        // Rebuilding happens after the record is read, so the statistics above describe the run
        // just finished.
        playerTower.TowerRebuild();

        string achieveName = string.Empty;
        switch (playerTower.id) {
        case "tower01": achieveName = "tower01"; break;
        case "tower02": achieveName = "tower02"; break;
        case "tower03": achieveName = "tower03"; break;
        case "tower04": achieveName = "tower04"; break;
        }

        // The achievement name equals the tower id for the four listed towers.
        if (!DCAchievementManager.Instance.GetAchieveEntityByName(achieveName).isComplete) {
            DCAchievementManager.Instance.GetAchieveEntityByName(achieveName).Increase(1);
        }

        user.playerPos = "town";
        DataClass.Instance.SaveUserData();
    }
    
    /// <summary>
    /// Puts the player in a tower, creating its saved TowerData from TowerOriginalData on first
    /// visit, rebuilding the floor if the targeted floor differs from the stored one, and aiming
    /// the session at the tile where the player last stood. Saves at the end.
    /// </summary>
    public void EnterTower(string towerID) {
        // Turned off when entering both tower and town.
        Application.runInBackground = false;

        UserData user = DataClass.Instance.userData;
        TowerData tower = user.GetTowerData(towerID);
        GameData game = DataClass.Instance.gameData;
        
        // First visit: the new TowerData is added to the saved list and fetched again, so towerID
        // must be a key of TowerOriginalData.dict.
        if (tower == null) {
            DataClass.Instance.userData.towerData.Add(new TowerData(TowerOriginalData.dict[towerID]));
            tower = user.GetTowerData(towerID);
        }
        user.playerPos = towerID;
        
        // The floor is rebuilt only when the targeted floor changes, so returning to the same
        // floor keeps its tiles.
        if (tower.currentFloorNum != game.playerTargetedFloorNum) {
            tower.BuildNewFloor(game.playerTargetedFloorNum);
            tower.currentFloorNum = game.playerTargetedFloorNum;
        }
        
        // Starts the session on the tile stored in the tower's playerPos.
        game.playerTargetedTileNum = tower.playerPos;
        
        DataClass.Instance.SaveUserData();
    }
    #endregion
    
    #region [function] ingame - tower
    /// <summary>
    /// Points the session back at the tile the player occupies and records which tower was last
    /// played.
    /// </summary>
    public void ReturnFloor() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;
        
        game.playerTargetedTileNum = playerTower.playerPos;
        game.playerLastPlayTower = playerTower.id;
    }

    /// <summary>
    /// Moving up costs one food per party member; the shared pool of effect2 spawns is cleared so
    /// effects from the old floor do not linger.
    /// </summary>
    public void EnterUpFloor() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        
        EnterFloor(playerTower.currentFloorNum + 1);
        // With three party members FoodNum drops by 3 for the move; the same charge applies going
        // down and after each battle.
        user.FoodNum -= user.charData.Count;

        // Checked first because indexing Pools with a missing name would fail.
        if (PoolManager.Pools.ContainsKey("effect2")) {
            PoolManager.Pools["effect2"].DespawnAll();
        }
    }
    
    /// <summary>
    /// Floor 0 is the lowest, so the call returns there without spending food.
    /// </summary>
    public void EnterDownFloor() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        if (playerTower.currentFloorNum == 0) return;

        EnterFloor(playerTower.currentFloorNum - 1);
        user.FoodNum -= user.charData.Count;

        if (PoolManager.Pools.ContainsKey("effect2")) {
            PoolManager.Pools["effect2"].DespawnAll();
        }
    }
    
    /// <summary>
    /// Builds the new floor only when floorNum differs from the current one and puts the player on
    /// the stair they would arrive by: going up lands on downStairPos, going down lands on
    /// upStairPos. Floor time restarts in both cases, and maxFloor only ever rises.
    /// </summary>
    void EnterFloor(int floorNum) {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;

        // Going from floor 3 to 4 builds floor 4, puts the player on the down stair and resets the
        // floor record.
        if (floorNum > playerTower.currentFloorNum) {
            playerTower.BuildNewFloor(floorNum);
            playerTower.playerPos = TowerData.downStairPos;
            game.playerTargetedTileNum = playerTower.playerPos;
            playerTower.towerRecord.ResetFloorData();
        }
        else if (floorNum < playerTower.currentFloorNum) {
            // Going down mirrors going up but places the player on the up stair.
            playerTower.BuildNewFloor(floorNum);
            playerTower.playerPos = TowerData.upStairPos;
            game.playerTargetedTileNum = playerTower.playerPos;
            playerTower.towerRecord.ResetFloorData();
        }
        // Set even when the floor is unchanged, in which case nothing else here happens.
        playerTower.currentFloorNum = floorNum;
        
        // maxFloor follows the highest floor reached; going down never lowers it.
        if (floorNum > playerTower.maxFloor) {
           playerTower.maxFloor = floorNum;
        }
    }
    
    /// <summary>
    /// Shows at most one tower tip per call, in a fixed order: the equip tip when firstItemGet is
    /// ready, then each tip whose flag is 0 or below, marking it shown. Boss and devil king tips
    /// also wait until such an enemy exists on the floor.
    /// </summary>
    public void TowerTipTest() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();

        // PlayerFindBossItem sets firstItemGet to ItemGetReady; showing the equip tip moves it on,
        // so the tip appears once per item-get cycle.
        if (user.GetFlag("firstItemGet") == (int)DCUserFlag.ItemGetReady) {
            GameObjectProvider.Instance.InstancePrefab("tipEquip", null, "UIAnchor");
            user.SetFlag("firstItemGet", (int)DCUserFlag.ItemGetEnd);
        }
        else if (user.GetFlag("tipAttack1") <= 0) {
            GameObjectProvider.Instance.InstancePrefab("tipAttack1", null, "UIAnchor");
            user.SetFlag("tipAttack1", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipAttack2") <= 0) {
            GameObjectProvider.Instance.InstancePrefab("tipAttack2", null, "UIAnchor");
            user.SetFlag("tipAttack2", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipPortal") <= 0) {
            GameObjectProvider.Instance.InstancePrefab("tipPortal", null, "UIAnchor");
            user.SetFlag("tipPortal", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipStair") <= 0) {
            GameObjectProvider.Instance.InstancePrefab("tipStair", null, "UIAnchor");
            user.SetFlag("tipStair", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipBoss") <= 0 && playerTower.IsBossExist()) {
            // The boss tip is skipped while no boss is on the floor, so the devil king check after
            // it can still run.
            GameObjectProvider.Instance.InstancePrefab("tipBoss", null, "UIAnchor");
            user.SetFlag("tipBoss", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipDevilKing") <= 0 && playerTower.IsDevilKingExist()) {
            GameObjectProvider.Instance.InstancePrefab("tipDevilKing", null, "UIAnchor");
            user.SetFlag("tipDevilKing", (int)DCUserFlag.TipEnd);
        }
    }
    #endregion
    
    #region [function] ingame - town
    /// <summary>
    /// Returns the player to town and saves; Load sends TOWN for this position because "town" is
    /// not a tower id.
    /// </summary>
    public void EnterTown() {
        Application.runInBackground = false;
        
        UserData user = DataClass.Instance.userData;
        user.playerPos = "town";
        DataClass.Instance.SaveUserData();
    }
    
    /// <summary>
    /// Starts the town intro once: the flag is set after showing, so later calls do nothing.
    /// </summary>
    public void TownIntroTest() {
        UserData user = DataClass.Instance.userData;

        if (user.GetFlag("townIntro") <= 0) {
            GameObjectProvider.Instance.StartupObject("townStart", null);
            user.SetFlag("townIntro", (int)DCUserFlag.WorldIntroEnd);
        }
    }
    
    /// <summary>
    /// Town tips wait until the intro has run. After the equip tip, each tip needs more all-time
    /// kills than a threshold: more than 10 for the shop, 20 for mercenaries and 100 for
    /// interviews. At most one tip is shown per call.
    /// </summary>
    public void TownTipTest() {
        UserData user = DataClass.Instance.userData;
        if (user.GetFlag("townIntro") <= 0) {
            return;
        }

        if (user.GetFlag("firstItemGet") == (int)DCUserFlag.ItemGetReady) {
            GameObjectProvider.Instance.InstancePrefab("tipEquip", null, "UIAnchor");
            user.SetFlag("firstItemGet", (int)DCUserFlag.ItemGetEnd);
        }
        else if (user.GetFlag("tipShop") <= 0 && user.gameRecord.GetAllTimeTotalKillNum() > 10) {
            // Thresholds are strict: exactly 10 kills is not enough for the shop tip.
            GameObjectProvider.Instance.InstancePrefab("tipShop", null, "UIAnchor");
            user.SetFlag("tipShop", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipMerc1") <= 0 && user.gameRecord.GetAllTimeTotalKillNum() > 20) {
            GameObjectProvider.Instance.InstancePrefab("tipMerc1", null, "UIAnchor");
            user.SetFlag("tipMerc1", (int)DCUserFlag.TipEnd);
        }
        else if (user.GetFlag("tipInterview") <= 0 && user.gameRecord.GetAllTimeTotalKillNum() > 100) {
            GameObjectProvider.Instance.InstancePrefab("tipInterview", null, "UIAnchor");
            user.SetFlag("tipInterview", (int)DCUserFlag.TipEnd);
        }
    }
    #endregion
    
    #region [function] ingame - battle
    /// <summary>
    /// Prepares to continue moving after a fight: the party is rebuilt from the user's data, the
    /// retreat flag is cleared and the mob swarm emptied.
    /// </summary>
    public void ReadyToContinueMove() {
        DataClass.Instance.gameData.currentParty = DataClass.Instance.userData.GetFullParty();
        DataClass.Instance.gameData.retreatFlag = false;
        if (DataClass.Instance.gameData.currentMobSwarm == null) {
            DataClass.Instance.gameData.currentMobSwarm = new List<MobData>();
        }
        DataClass.Instance.gameData.currentMobSwarm.Clear();
    }
    
    /// <summary>
    /// Sets up a battle on the targeted tile: the session swarm is filled with copies of the tile's
    /// mob at the level for the current floor, the last-battle fields are refreshed, earlier
    /// rewards are cleared and the timer is set to 20.
    /// </summary>
    public void EnterTowerBattle() {
        GameData game = DataClass.Instance.gameData;
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        
        // Reads the tile both through the floor data and through the tower's tileData, so the same
        // index must be valid in both.
        FloorTileData selectedTileData = user.GetFloorDataPlayerPos()[game.playerTargetedTileNum];
        int playerTargetedFloor = playerTower.currentFloorNum;
        
        game.lastBattleTileType = playerTower.tileData[game.playerTargetedTileNum].tileType;
        
        if (game.currentMobSwarm == null) {
            game.currentMobSwarm = new List<MobData>();
        }
        game.currentMobSwarm.Clear();

        // A tile can list more mobs than the swarm holds; the count is capped at 5, so a tile with
        // 8 mobs gives a swarm of 5.
        for (int i = 0; i < Mathf.Min(selectedTileData.mobNum, 5); i++) {
            game.currentMobSwarm.Add(new MobData(MobOriginalData.dict[selectedTileData.mobID], playerTower.GetMobLevelAtFloor(playerTargetedFloor)));
        }
        // Taken from the first mob, so the tile needs a mob count of at least 1.
        game.lastBattleMobId = game.currentMobSwarm[0].id;

        game.mobSeqPoint = 0;
        game.playerAcquireNewItem = null;
        game.playerAcquireDefeatReward = null;
        
        // Timer value also set by EnterJobInterview and F_StartBattle.
        game.Timer = 20f;
        
        DataClass.Instance.gameData.currentParty = DataClass.Instance.userData.GetFullParty();
    }
    
    /// <summary>
    /// Moves the stored tower position onto the targeted tile without changing the tile.
    /// </summary>
    public void PlayerEnterTargetedTile() {
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();
        playerTower.playerPos = DataClass.Instance.gameData.playerTargetedTileNum;
    }

    /// <summary>
    /// Marks the targeted tile as cleared and moves the player onto it. Before that, a beaten boss
    /// tile raises bossDefeatFloor when on a boss floor and above the best so far.
    /// </summary>
    public void PlayerClearTargetedTile() {
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;

        // Floor numbers start at 0, so (currentFloorNum + 1) % 5 == 0 selects floors 4, 9, 14 and
        // so on, the fifth, tenth and fifteenth. bossDefeatFloor only rises.
        if (game.playerTargetedTileNum == TowerData.bossPos && (playerTower.currentFloorNum + 1) % 5 == 0 && playerTower.tileData[game.playerTargetedTileNum].tileType == FloorTileType.Boss && playerTower.currentFloorNum > playerTower.bossDefeatFloor) {
            playerTower.bossDefeatFloor = playerTower.currentFloorNum;
        }
        // Same record for the devil king, which needs a floor whose number plus one is a multiple
        // of 100, such as 99.
        if (game.playerTargetedTileNum == TowerData.bossPos && (playerTower.currentFloorNum + 1) % 100 == 0 && playerTower.tileData[game.playerTargetedTileNum].tileType == FloorTileType.DevilKing && playerTower.currentFloorNum > playerTower.bossDefeatFloor) {
            playerTower.bossDefeatFloor = playerTower.currentFloorNum;
        }
        
        // Emptying the tile has to follow the checks above, because they read its type.
        playerTower.tileData[DataClass.Instance.gameData.playerTargetedTileNum].tileType = FloorTileType.Empty;
        playerTower.playerPos = DataClass.Instance.gameData.playerTargetedTileNum;
        
        TowerFloor.Instance.EffectClear(playerTower.playerPos);
    }
    
    /// <summary>
    /// Both camera helpers find a MainCamControl in the scene and do nothing if none is found.
    /// </summary>
    public void CamToFloorMode() {
        MainCamControl camControl = GameObject.FindObjectOfType<MainCamControl>();
        if (camControl != null) {
            camControl.EnterFloorMode();
        }
    }
    
    public void CamToBattleMode() {
        MainCamControl camControl = GameObject.FindObjectOfType<MainCamControl>();
        if (camControl != null) {
            camControl.EnterBattleMode();
        }
    }
    
    /// <summary>
    /// Stores the scaled start time that BattleEndRecord subtracts to get battle length.
    /// </summary>
    public void BattleStartRecord() {
        DataClass.Instance.gameData.battleStartTime = Time.time;
        DataClass.Instance.gameData.retreatFlag = false;
    }

    /// <summary>
    /// Shows the tap tip only at the first tile of the move on floor 0 of tower01.
    /// </summary>
    public void DisplayBattleTip() {
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;
        
        if (game.playerPosInSelectedTile == 0 && playerTower.currentFloorNum == 0 && playerTower.id == "tower01") {
            GameObjectProvider.Instance.StartupObject("tapTip", null);
        }
    }
    
    /// <summary>
    /// Closes a battle: the elapsed scaled time since BattleStartRecord is added to both floor and
    /// tower time, one food per party member is charged, each active blessing loses one turn, and
    /// the tap tip is closed.
    /// </summary>
    public void BattleEndRecord() {
        UserData user = DataClass.Instance.userData;
        GameRecord gameRecord = user.gameRecord;
        TowerRecord towerRecord = user.GetTowerDataPlayerPos().towerRecord;

        // Uses Time.time, so time spent paused at time scale 0 is not counted.
        towerRecord.floorPlayTime += Time.time - DataClass.Instance.gameData.battleStartTime;
        towerRecord.towerPlayTime += Time.time - DataClass.Instance.gameData.battleStartTime;


        // Battle food cost equals party size.
        user.FoodNum -= user.charData.Count;
        // A blessing with 1 turn left drops to 0 and its type is reset to None; one already at 0
        // is left alone.
        if (user.blessingNormal != null && user.blessingNormal.type != BlessingType.None && user.blessingNormal.RemainTurn > 0) {
            user.blessingNormal.RemainTurn--;
            if (user.blessingNormal.RemainTurn == 0) {
                user.blessingNormal.type = BlessingType.None;
            }
        }
        if (user.blessingSpecial != null && user.blessingSpecial.type != BlessingType.None && user.blessingSpecial.RemainTurn > 0) {
            user.blessingSpecial.RemainTurn--;
            if (user.blessingSpecial.RemainTurn == 0) {
                user.blessingSpecial.type = BlessingType.None;
            }
        }

        // Closes the tip that DisplayBattleTip may have opened.
        GameObjectProvider.Instance.QuitObject("tapTip");
    }

    /// <summary>
    /// Grants a Hero-grade item from the boss drop table and, on the gate tile of a boss floor, the
    /// currency reward. It also readies the first-item tip and stores both rewards in the session
    /// for display.
    /// </summary>
    public void PlayerFindBossItem() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;
        AppData system = DataClass.Instance.appData;

        TowerOriginalData towerOriginal = user.GetTowerDataPlayerPos().GetOriginal();
        
        // Item level comes from the tower's curve evaluated five floors above the current one,
        // rounded down: at floor 9 the curve is read at 14.
        ItemData item = new ItemData(ItemDropRandom.GetBossItem(), Mathf.FloorToInt(towerOriginal.itemLevelCurve.RangeEvaluate(playerTower.currentFloorNum + 5)), ItemData.GetItemGrade((int)ItemGradeType.Hero));
        user.inventory.Add(item);

        game.playerAcquireNewItem = item;
        // Only a flag of 0 or below moves to ItemGetReady, so an item after the tip was shown does
        // not re-arm it.
        if (user.GetFlag("firstItemGet") <= 0) {
            user.SetFlag("firstItemGet", (int)DCUserFlag.ItemGetReady);
        }
        
        game.playerAcquireDefeatReward = null;
        // Reward only on the tile at position (7,2) of a floor whose number plus one is a multiple
        // of 5; a multiple of 100 pays the devil king reward instead of the boss reward.
        if (DataClass.Instance.gameData.playerTargetedTileNum == TowerData.GetPosIndex(7,2) && (playerTower.currentFloorNum+1)%5 == 0 ) {
            if ((playerTower.currentFloorNum + 1) % 100 == 0) {
                game.playerAcquireDefeatReward = system.devilkingReward;
            }else {
                game.playerAcquireDefeatReward = system.bossReward;
            }
        }
        // Called even when no reward was set, with playerAcquireDefeatReward left null.
        user.AddCost(game.playerAcquireDefeatReward);
    }
    
    /// <summary>
    /// Reads only the first mob of the swarm, so the swarm must not be empty.
    /// </summary>
    public bool IsBossBattle() {
        return DataClass.Instance.gameData.currentMobSwarm[0].gradeType == MobGradeType.Boss;
    }
    
    /// <summary>
    /// Advances playerPosInSelectedTile as a side effect, so each call uses up one step. With three
    /// selected tiles and a position of 1, the call moves to 2 and returns true; the next moves to
    /// 3 and returns false. A retreat returns false without advancing.
    /// </summary>
    public bool IsContinueMoveLeft() {
        GameData game = DataClass.Instance.gameData;
        if (game.retreatFlag) return false;

        game.playerPosInSelectedTile += 1;
        if (game.selectedTileList == null || game.selectedTileList.Count == 0 || game.selectedTileList.Count <= game.playerPosInSelectedTile) return false;
        return true;
    }
    
    /// <summary>
    /// Codes the last battle's tile: 0 for a normal fight, 1 for a boss, 2 for a devil king, 3 for
    /// a devil king on the tower's last floor at tile (7,2). BattleWinSound and BattleWinAchieve
    /// branch on this.
    /// </summary>
    public int WhichBattleType() {
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;
        
        switch (game.lastBattleTileType) {
        case FloorTileType.Boss:
            return 1;
        case  FloorTileType.DevilKing:
            // The last-floor test uses the floor number plus one against the tower's maxFloor,
            // since floors start at 0.
            if (playerTower.currentFloorNum + 1 >= playerTower.GetOriginal().maxFloor && DataClass.Instance.gameData.playerTargetedTileNum == TowerData.GetPosIndex(7,2)) {
                return 3;
            }
            return 2;
        default:
            return 0;
        }
    }
    
    /// <summary>
    /// True for a boss or devil king fought at tile (7,2) on a floor whose number plus one is a
    /// multiple of 5, the same rule PlayerFindBossItem uses for rewards.
    /// </summary>
    public bool IsBossBattleOfGate() {
        TowerData playerTower = DataClass.Instance.userData.GetTowerDataPlayerPos();
        GameData game = DataClass.Instance.gameData;
        
        switch (game.lastBattleTileType) {
        case FloorTileType.Boss:
        case FloorTileType.DevilKing:
            if ((playerTower.currentFloorNum + 1) % 5 ==0 && DataClass.Instance.gameData.playerTargetedTileNum == TowerData.GetPosIndex(7,2)) {
                return true;
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// Plays the boss win sound for any non-zero battle type.
    /// </summary>
    public void BattleWinSound() {
        if(WhichBattleType() > 0) DCUtility.soundPopAtOrigin("bossWin");
    }
    
    /// <summary>
    /// Types 2 and 3 count toward the devil king achievement; type 0 counts toward none.
    /// </summary>
    public void BattleWinAchieve() {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;

        switch (WhichBattleType()) {
        case 1:
            if (!DCAchievementManager.Instance.GetAchieveEntityByName("defeatBoss").isComplete) {
                DCAchievementManager.Instance.GetAchieveEntityByName("defeatBoss").Increase(1);
            }
            break;
        case 2:
        case 3:
            if (!DCAchievementManager.Instance.GetAchieveEntityByName("defeatDevilKing").isComplete) {
                DCAchievementManager.Instance.GetAchieveEntityByName("defeatDevilKing").Increase(1);
            }
            break;
        }
    }
    
    /// <summary>
    /// Keeps a deep copy of the leader so InterviewEndRecord can undo any HP and effect changes the
    /// interview fight made.
    /// </summary>
    public void InterviewStartRecord() {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;
        
        // Deep copy, so the fight changes the live leader and not the backup.
        game.playerBackup = DCUtility.DeepCopy<CharData>(user.charData[0]);
    }
    
    /// <summary>
    /// Ends an interview: the normal blessing loses one turn as after a battle, then the leader is
    /// replaced by the backup taken at the start.
    /// </summary>
    public void InterviewEndRecord() {
        UserData user = DataClass.Instance.userData;
        GameRecord gameRecord = user.gameRecord;
        GameData game = DataClass.Instance.gameData;
        
        if (user.blessingNormal != null && user.blessingNormal.type != BlessingType.None && user.blessingNormal.RemainTurn > 0) {
            user.blessingNormal.RemainTurn--;
            if (user.blessingNormal.RemainTurn == 0) {
                user.blessingNormal.type = BlessingType.None;
            }
        }
        
        // Replaces the object in the list, so references to the old leader object held elsewhere
        // no longer point at the party leader.
        user.charData[0] = game.playerBackup;
    }

    /// <summary>
    /// A fallen leader ends the battle with LOSE. A fallen mercenary leaves the party and the UI is
    /// refreshed; it is healed to full, its skill effects are cleared, and it is put at the front
    /// of the town mercenary list.
    /// </summary>
    public void CharDead(CharData data) {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;
        TownData town = user.townData;

        // Compared by reference with the party leader.
        if (data == user.charData[0]) {
            fsm.SendEvent("LOSE");
            return;
        }

        // The party is rebuilt after the removal so the session list matches the user data.
        user.charData.Remove(data);
        game.currentParty = user.GetFullParty();
        PartyTeam teamMini = GameObject.FindObjectOfType<PartyTeam>();
        if (teamMini != null) {
            teamMini.Refresh();
        }

        GameObject.FindObjectOfType<BattleSkillBelt>().SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);

        if (town.mercWaitCharData == null) {
            town.mercWaitCharData = new List<CharData>();
        }
        
        // Reset before the character goes back to town, so it returns at full HP with no effects.
        data.skillEffeced.Clear();
        data.CurrentHp = (int)data.finalStat.hp;
        town.mercCharData.Insert(0, data);
    }

    /// <summary>
    /// Removes the fallen mob from the swarm, which PlayerAttack's alive check and Links splitting
    /// read.
    /// </summary>
    public void MobDead(MobData data) {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;

        game.currentMobSwarm.Remove(data);
    }
    
    /// <summary>
    /// Handles a lost run: mercenaries go back to town, the party shrinks to the leader, every
    /// tower returns to floor 0 with its tiles and record cleared, and the player goes to town.
    /// Death is counted, gold is raised to the app minimum and food is refilled if empty, then the
    /// save is written.
    /// </summary>
    public void PlayerDie() {
        UserData user = DataClass.Instance.userData;
        CharData player = user.charData[0];

        // Each member is inserted at the front, so the last party member ends up first in the town
        // list.
        for (int i = 1; i < user.charData.Count; i++) {
            user.townData.mercCharData.Insert(0, user.charData[i]);
        }

        user.charData.Clear();
        user.charData.Add(player);

        // Clearing tileData leaves each floor empty until a later build.
        for (int i = 0; i < user.towerData.Count; i++) {
            user.towerData[i].currentFloorNum = 0;
            user.towerData[i].playerPos = TowerData.downStairPos;
            user.towerData[i].tileData.Clear();

            user.towerData[i].towerRecord.ResetTowerData();
        }
        
        user.playerPos = "town";
        user.gameRecord.deathNum++;
        // Reborn sets this flag to 0; death sets it to -1.
        user.SetFlag("charSelectType", -1);

        // Gold below the app's minimum start gold is raised to it; food at or below 0 is reset to
        // 333.
        if (user.GoldNum < (int)DataClass.Instance.appData.miniumStartGold) {
            user.GoldNum = (int)DataClass.Instance.appData.miniumStartGold;
        }
        if (user.FoodNum <= 0) {
            user.FoodNum = 333;
        }

        DataClass.Instance.SaveUserData();
    }
    
    /// <summary>
    /// Ends a won battle: the field for the current tower runs its win, any battle timer stops and
    /// WIN is sent.
    /// </summary>
    public void PlayerWinBattle() {
        GetFieldControl().Win();
        
        BattleTimer timer = GameObject.FindObjectOfType<BattleTimer>();
        if (timer != null) {
            timer.StopTimer();
        }
        fsm.SendEvent("WIN");
    }
    
    /// <summary>
    /// A timeout runs the field's lose and sends TIMEOVER.
    /// </summary>
    public void PlayerTimeOverBattle() {
        GetFieldControl().Lose();
        
        fsm.SendEvent("TIMEOVER");
    }
    
    /// <summary>
    /// Allowed only while the active field object is active and fsm is in one of the listed battle
    /// or field states; anywhere else the call does nothing.
    /// </summary>
    public void PlayerRetreat() {
        if (FieldControl.Instance.gameObject.activeSelf) {
            // State names must match fsm exactly; a state missing from this list cannot be left by
            // retreating.
            if (fsm.ActiveStateName == "battle" || fsm.ActiveStateName == "interview" || fsm.ActiveStateName == "battleIntro" ||
                fsm.ActiveStateName == "emptyField" || fsm.ActiveStateName == "recoveryField" || fsm.ActiveStateName == "upStairInfield" ||
                fsm.ActiveStateName == "townPortalInfield" || fsm.ActiveStateName == "downStairInfield" || fsm.ActiveStateName == "boxInfield") {
                FieldControl.Instance.Lose();
                
            BattleTimer timer = GameObject.FindObjectOfType<BattleTimer>();
            if (timer != null) {
                timer.StopTimer();
            }
                fsm.SendEvent("RETREAT");
                DataClass.Instance.gameData.retreatFlag = false;
            }
        }
    }
    #endregion

    #region [function] battle core
    /// <summary>
    /// Applies the same damage to each unit on one side: when isMobAttack is true it hits mob
    /// slots, otherwise party slots, with normal (not critical or blocked) damage. It assumes slot
    /// i matches swarm or party entry i, so the slot arrays must be at least as long. Zero or
    /// negative damage is ignored.
    /// </summary>
    public void DamageLink(AttackEffect ae, int damage, bool isMobAttack = false) {
        if (damage <= 0) return;
        
        GameData game = DataClass.Instance.gameData;
        UserData user = DataClass.Instance.userData;
        // PlayerAttack passes true here with the Links share, so player attacks spread over the
        // mobs.
        if (isMobAttack) {
            if (game.currentMobSwarm == null || game.currentMobSwarm.Count == 0) return;
            for (int i = 0; i < game.currentMobSwarm.Count; i++) {
                MobSlot mobSlot = game.mobTeam.mobSlot[i];
                mobSlot.GetDamage(damage, (int)AttackCritical.Normal, ae.partySlot);
            }
        }
        else {
            if (user.charData == null || user.charData.Count == 0) return;
            for (int i = 0; i < user.charData.Count; i++) {
                PartySlot partySlot = game.partyTeam.partySlot[i];
                partySlot.GetDamage(damage, (int)AttackCritical.Normal, ae.mobSlot);
            }
        }
    }
    
    /// <summary>
    /// Heals each unit on one side by the same amount, choosing the side with isMobAttack as
    /// DamageLink does; AfterEffectOccur calls it for full-party drain.
    /// </summary>
    public void BloodSteal(int hill, bool isMobAttack = false) {
        if (hill <= 0) return;
        
        GameData game = DataClass.Instance.gameData;
        UserData user = DataClass.Instance.userData;
        if (isMobAttack) {
            if (game.currentMobSwarm == null || game.currentMobSwarm.Count == 0) return;
            for (int i = 0; i < game.currentMobSwarm.Count; i++) {
                MobSlot mobSlot = game.mobTeam.mobSlot[i];
                mobSlot.GetHeal(hill);
            }
        }
        else {
            if (user.charData == null || user.charData.Count == 0) return;
            for (int i = 0; i < user.charData.Count; i++) {
                PartySlot partySlot = game.partyTeam.partySlot[i];
                partySlot.GetHeal(hill);
            }
        }
    }
    
    /// <summary>
    /// Works out the attacker's effective attack: its base attack, then up and down adjustments
    /// from the team passive, the unit passive and the unit's active effect. Each step uses the
    /// running value and truncates.
    /// </summary>
    int AttackSkillBonus(AttackEffect ae) {
        int atk = 0;
        GameData game = DataClass.Instance.gameData;

        if (ae.attackDir == (int)AttackDirection.PlayerAttack) {
            atk = (int)ae.charData.finalStat.atk;

            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.AttUp)) {
                // Example: base 100 with a team AttUp of 20 gives 120; a unit passive AttDown of
                // 10 then removes 12, leaving 108.
                atk += (int)(atk * game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.AttUp) / 100f);
            }
            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.AttDown)) {
                atk -= (int)(atk * game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.AttDown) / 100f);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.AttUp)) {
                atk += (int)(atk * ae.charData.GetSkillPassiveMagnitude(SKillEffect.AttUp) / 100f);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.AttDown)) {
                atk -= (int)(atk * ae.charData.GetSkillPassiveMagnitude(SKillEffect.AttDown) / 100f);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.AttUp)) {
                atk += (int)(atk * ae.charData.GetSkillMagnitude(SKillEffect.AttUp) / 100f);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.AttDown)) {
                atk -= (int)(atk * ae.charData.GetSkillMagnitude(SKillEffect.AttDown) / 100f);
            }
            return atk;
        }
        
        // Mobs use stat.atk where characters use finalStat.atk.
        atk = (int)ae.mobData.stat.atk;

        if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.AttUp)) {
            atk += (int)(atk * game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.AttUp) / 100f);
        }
        if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.AttDown)) {
            atk -= (int)(atk * game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.AttDown) / 100f);
        }                    
        if (ae.mobData.IsSkillPassiveEffected(SKillEffect.AttUp)) {
            atk += (int)(atk * ae.mobData.GetSkillPassiveMagnitude(SKillEffect.AttUp) / 100f);
        }
        if (ae.mobData.IsSkillPassiveEffected(SKillEffect.AttDown)) {
            atk -= (int)(atk * ae.mobData.GetSkillPassiveMagnitude(SKillEffect.AttDown) / 100f);
        }                    
        if (ae.mobData.IsSkillEffected(SKillEffect.AttUp)) {
            atk += (int)(atk * ae.mobData.GetSkillMagnitude(SKillEffect.AttUp) / 100f);
        }
        if (ae.mobData.IsSkillEffected(SKillEffect.AttDown)) {
            atk -= (int)(atk * ae.mobData.GetSkillMagnitude(SKillEffect.AttDown) / 100f);
        }

        return atk;
    }
    
    /// <summary>
    /// Defense is that of the side being hit: on a player attack it is the mob's, otherwise the
    /// character's. The same compounding up/down steps as AttackSkillBonus apply.
    /// </summary>
    int DefenseSkillBonus(AttackEffect ae) {
        int def =0;
        GameData game = DataClass.Instance.gameData;

        if(ae.attackDir == (int)AttackDirection.PlayerAttack) {
            def = (int)ae.mobData.stat.def;
            
                if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.DefUp)) {
                    def += (int)(def * game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.DefUp) / 100f);
                }
                if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.DefDown)) {
                    def -= (int)(def * game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.DefDown) / 100f);
                }
                if (ae.mobData.IsSkillPassiveEffected(SKillEffect.DefUp)) {
                    def += (int)(def * ae.mobData.GetSkillPassiveMagnitude(SKillEffect.DefUp) / 100f);
                }
                if (ae.mobData.IsSkillPassiveEffected(SKillEffect.DefDown)) {
                    def -= (int)(def * ae.mobData.GetSkillPassiveMagnitude(SKillEffect.DefDown) / 100f);
                }
                if (ae.mobData.IsSkillEffected(SKillEffect.DefUp)) {
                    def += (int)(def * ae.mobData.GetSkillMagnitude(SKillEffect.DefUp) / 100f);
                }
                if (ae.mobData.IsSkillEffected(SKillEffect.DefDown)) {
                    def -= (int)(def * ae.mobData.GetSkillMagnitude(SKillEffect.DefDown) / 100f);
                }
            return def;
        }
        
        def = (int)ae.charData.finalStat.def;
        
            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.DefUp)) {
                def += (int)(def * game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.DefUp) / 100f);
            }
            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.DefDown)) {
                def -= (int)(def * game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.DefDown) / 100f);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.DefUp)) {
                def += (int)(def * ae.charData.GetSkillPassiveMagnitude(SKillEffect.DefUp) / 100f);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.DefDown)) {
                def -= (int)(def * ae.charData.GetSkillPassiveMagnitude(SKillEffect.DefDown) / 100f);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.DefUp)) {
                def += (int)(def * ae.charData.GetSkillMagnitude(SKillEffect.DefUp) / 100f);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.DefDown)) {
                def -= (int)(def * ae.charData.GetSkillMagnitude(SKillEffect.DefDown) / 100f);
            }

        return def;
    }
    
    /// <summary>
    /// Works out one player hit on a mob. Normal attacks can be evaded, then either split over all
    /// mobs by Links or rolled for block or critical in GetDamage, followed by drain and counter
    /// effects. Skill attacks skip evasion and apply each option of the caster's skill in turn.
    /// </summary>
    void PlayerAttack(AttackEffect ae) {
        // Returns quietly if the target is missing or already at 0 HP.
        if (ae.mobData == null || ae.mobData.currentHp == 0) return;
        
        bool isAlive = false;
        // Target must still be in the swarm; a hit landing after MobDead removed it does nothing.
        for (int i = 0; i < DataClass.Instance.gameData.currentMobSwarm.Count; i++) {
            if (DataClass.Instance.gameData.currentMobSwarm[i] == ae.mobData) isAlive = true;
        }
        if (!isAlive) return;

        
        AppData system = DataClass.Instance.appData;
        GameData game = DataClass.Instance.gameData;
        
        // Evasion ratio is mob constitution times its avoid factor minus the character's hit
        // ratio: con 30, factor 2 and hit 20 give 40.
        ObscuredFloat evasionRatio = (ObscuredFloat)(((int)ae.mobData.stat.con * ae.mobData.stat.avoidFactor)-ae.charData.finalStat.hitRatio);
        // Turned into a chance and capped at 0.8, so a mob evades at most 80% of normal attacks;
        // 40 gives 0.4.
        ObscuredFloat evasionRate = (ObscuredFloat)(Mathf.Clamp(evasionRatio / 100, 0f, 0.8f));
        
        int atkValue = AttackSkillBonus(ae);
        int defValue = DefenseSkillBonus(ae);
        
        // Passes the attacker's level; the damage is then raised to at least 1.
        ObscuredInt damage = (ObscuredInt)GetDamageCalculator(atkValue, defValue, ae.charData.Level, true);
        if((int)damage <= 0){
            damage = 1;
        }
        // Powerup adds a truncated fraction on top: 0.25 on 10 damage adds 2.
        if(powerup > 0){
            damage = (ObscuredInt)(damage + (int)(damage*powerup));
        }
        
        // Only non-skill attacks can miss; an evaded hit calls GetDamage with no arguments on the
        // mob slot.
        if (ae.attackType != AttackType.Skill) {
            if (UnityEngine.Random.Range(0f, 1f) < evasionRate) {
                ae.mobSlot.GetDamage();
            }
            else {
                ObscuredInt finalAttackDamage = 0;

                // Links reduces the damage by its total magnitude and divides the rest among the
                // living mobs, rounding up: 90 damage, magnitude 10, three mobs gives 27 each.
                if (IsAllSkillEffected(ae, SKillEffect.Links, true)) {
                    finalAttackDamage = (ObscuredInt)Mathf.CeilToInt(((int)damage - (int)damage * GetAllSkillMagnitude(ae, SKillEffect.Links, true) / 100f) / game.currentMobSwarm.Count);
                    DamageLink(ae, finalAttackDamage, true);
                }
                else {
                    finalAttackDamage = GetDamage(ae, damage);
                }
                AfterEffectOccur(ae, finalAttackDamage);
            }
        }
        else {
            // The caster's skill must be a key of SkillOriginalData.dict; options run in array
            // order.
            SkillOriginalData oriData = SkillOriginalData.dict[ae.charData.stat.skill];
            for (int i = 0; i < oriData.skillOptionList.Length; i++) {
                float magniBy100 = oriData.skillOptionList[i].GetMagnitude(ae.charData.SkillLevel);

                switch (oriData.skillOptionList[i].skillType) {
                case SKillEffect.Attack:
                    // Assigns damage itself, so a second Attack option scales the already scaled
                    // value: 50 at magnitude 150 becomes 75.
                    damage = (ObscuredInt)Mathf.CeilToInt(((int)damage * (magniBy100 / 100f)));
                    GetDamage(ae, damage);

                    break;
                case SKillEffect.HPReduced:
                    // HPReduced hits for a share of the target's base stat.hp, rounded up,
                    // bypassing defense, block and critical: 25 of 400 gives 100.
                    int damageWithType = Mathf.CeilToInt((int)ae.mobData.stat.hp * (magniBy100 / 100f));
                    ae.mobSlot.GetDamage(damageWithType, (int)AttackCritical.Normal, ae.partySlot);

                    break;
                case SKillEffect.Frieze:
                    // Random.Range with integers returns 0 to 99, so a magnitude of 30 freezes on
                    // 30 of 100 rolls.
                    if (UnityEngine.Random.Range(0, 100) < magniBy100) {
                        ae.mobData.AdjustSkill(SKillEffect.Frieze, oriData.GetHoldTime(ae.charData.SkillLevel), 0f);
                    }

                    break;
                case SKillEffect.Silence:
                    if (UnityEngine.Random.Range(0, 100) < magniBy100) {
                        ae.mobData.AdjustSkill(SKillEffect.Silence, oriData.GetHoldTime(ae.charData.SkillLevel), 0f);
                    }

                    break;
                case SKillEffect.OPA:
                    // OPA and the stat changes below are applied on every use, with no chance
                    // roll, for the skill's hold time at the caster's level.
                    ae.mobData.AdjustSkill(SKillEffect.OPA, oriData.GetHoldTime(ae.charData.SkillLevel), 0f);

                    break;
                case SKillEffect.AttUp:
                    ae.mobData.AdjustSkill(SKillEffect.AttUp, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.AttDown:
                    ae.mobData.AdjustSkill(SKillEffect.AttDown, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefUp:
                    ae.mobData.AdjustSkill(SKillEffect.DefUp, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefDown:
                    ae.mobData.AdjustSkill(SKillEffect.DefDown, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdUp:
                    ae.mobData.AdjustSkill(SKillEffect.SpdUp, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdDown:
                    ae.mobData.AdjustSkill(SKillEffect.SpdDown, oriData.GetHoldTime(ae.charData.SkillLevel), magniBy100);

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// True if the effect is on the team passive, the unit passive or the unit's active effects;
    /// isCheckMob picks the mob side using ae.mobData, otherwise the party side using ae.charData.
    /// </summary>
    bool IsAllSkillEffected(AttackEffect ae, SKillEffect effect, bool isCheckMob = false) {
        GameData game = DataClass.Instance.gameData;

        if (isCheckMob) {
            if (game.mobTeam.IsSkillPassiveEffected(effect)) return true;
            if (ae.mobData.IsSkillPassiveEffected(effect)) return true;
            if (ae.mobData.IsSkillEffected(effect)) return true;
        }
        else {
            if (game.partyTeam.IsSkillPassiveEffected(effect)) return true;
            if (ae.charData.IsSkillPassiveEffected(effect)) return true;
            if (ae.charData.IsSkillEffected(effect)) return true;
        }

        return false;
    }
    
    /// <summary>
    /// Adds the magnitudes of every source that has the effect, on the side chosen as in
    /// IsAllSkillEffected: a team passive of 10 plus a unit active of 5 gives 15.
    /// </summary>
    float GetAllSkillMagnitude(AttackEffect ae, SKillEffect effect, bool isCheckMob = false) {
        float magni = 0;
        GameData game = DataClass.Instance.gameData;

        if (isCheckMob) {
            if (game.mobTeam.IsSkillPassiveEffected(effect)) magni += game.mobTeam.GetSkillPassiveMagnitude(effect);
            if (ae.mobData.IsSkillPassiveEffected(effect)) magni += ae.mobData.GetSkillPassiveMagnitude(effect);
            if (ae.mobData.IsSkillEffected(effect)) magni += ae.mobData.GetSkillMagnitude(effect);
        }
        else {
            if (game.partyTeam.IsSkillPassiveEffected(effect)) magni += game.partyTeam.GetSkillPassiveMagnitude(effect);
            if (ae.charData.IsSkillPassiveEffected(effect)) magni += ae.charData.GetSkillPassiveMagnitude(effect);
            if (ae.charData.IsSkillEffected(effect)) magni += ae.charData.GetSkillMagnitude(effect);
        }
        return magni;
    }
    
    /// <summary>
    /// Rolls block or critical for one hit, applies it to the defender's slot and returns the
    /// damage dealt. A block deals a third (integer division, so 10 becomes 3). A player critical
    /// multiplies by 3 and by the character's critical damage bonus; a mob critical doubles.
    /// </summary>
    ObscuredInt GetDamage(AttackEffect ae, ObscuredInt damage) {
        ObscuredInt finalDamage = 0;

        if (ae.attackDir == (int)AttackDirection.PlayerAttack) {
            // Mob block ratio is constitution times block factor minus the character's pierce
            // ratio, turned into a chance from 0 to 1.
            ObscuredFloat mobBlockingRatio = (ObscuredFloat)(((int)ae.mobData.stat.con * ae.mobData.stat.blockFactor) - ae.charData.finalStat.pierceRatio);
            ObscuredFloat mobBlockingRate = (ObscuredFloat)(Mathf.Clamp(mobBlockingRatio / 100f, 0f, 1f));

            
            ObscuredFloat playerCriticalRatio = ae.charData.finalStat.criRatio;
            ObscuredFloat playerCriticalRate = (ObscuredFloat)(Mathf.Clamp(playerCriticalRatio / 100f, 0f, 1f));

            switch(AttackOperateType( mobBlockingRate, playerCriticalRate)) {
                case (int)AttackCritical.Block:
                    // Integer third: 10 blocked deals 3, and 2 blocked deals 0.
                    finalDamage = damage/3;
                    ae.mobSlot.GetDamage((int)finalDamage, (int)AttackCritical.Block, ae.partySlot);
                    break;
                case (int)AttackCritical.Critical:
                    // With 10 damage and a criDamage of 50 the hit is 10 × 3 × 1.5 = 45, rounded
                    // up.
                    finalDamage = (ObscuredInt)Mathf.CeilToInt((int)damage * 3 * (1+ae.charData.finalStat.criDamage/100f));
                    ae.mobSlot.GetDamage((int)finalDamage, (int)AttackCritical.Critical, ae.partySlot);
                    break;
                default:
                    finalDamage = damage;
                    ae.mobSlot.GetDamage((int)finalDamage, (int)AttackCritical.Normal, ae.partySlot);
                    break;
            }
        }else {
            // Player block ratio is the character's block ratio minus mob constitution times
            // pierce factor.
            ObscuredFloat playerBlockingRatio = (ObscuredFloat)(ae.charData.finalStat.blockRatio - ((int)ae.mobData.stat.con * ae.mobData.stat.pierceFactor));
            ObscuredFloat playerBlockingRate = (ObscuredFloat)(Mathf.Clamp(playerBlockingRatio / 100f, 0f, 1f));
        
            ObscuredFloat moblCriticalRatio = ((int)ae.mobData.stat.con * ae.mobData.stat.criFactor);
            // Mob critical chance is capped at 0.5, half the player's cap.
            ObscuredFloat moblCriticalRate = (ObscuredFloat)(Mathf.Clamp(moblCriticalRatio / 100f, 0f, 0.5f));

            switch(AttackOperateType( playerBlockingRate, moblCriticalRate)) {
                case (int)AttackCritical.Block:
                    finalDamage = damage/3;
                    ae.partySlot.GetDamage((int)finalDamage, (int)AttackCritical.Block, ae.mobSlot);
                    break;
                case (int)AttackCritical.Critical:
                    // Mob criticals deal double damage, with no bonus term.
                    finalDamage = damage * 2;
                    ae.partySlot.GetDamage((int)finalDamage, (int)AttackCritical.Critical, ae.mobSlot);
                    break;
                default:
                    finalDamage = damage;
                    ae.partySlot.GetDamage((int)finalDamage, (int)AttackCritical.Normal, ae.mobSlot);
                    break;
            }
        }
        
        return finalDamage;
    }
    
    /// <summary>
    /// Returns the hit outcome from two chances. A hit first rolls for block; a blocked hit rolls
    /// again for critical, and a critical then cancels the block into Normal. An unblocked hit
    /// becomes Critical on a successful roll. With block 0.4 and critical 0.25: Block 0.3, Critical
    /// 0.15, Normal 0.55.
    /// </summary>
    int AttackOperateType(ObscuredFloat blockRatio, ObscuredFloat criticalRatio) {
        if (UnityEngine.Random.Range(0f, 1f) < blockRatio) {
            if (UnityEngine.Random.Range(0f, 1f) < criticalRatio) {
                return (int)AttackCritical.Normal;
            }
            else {
                return (int)AttackCritical.Block;
            }
        }
        else {
            if (UnityEngine.Random.Range(0f, 1f) < criticalRatio) {
                return (int)AttackCritical.Critical;
            }
            else {
                return (int)AttackCritical.Normal;
            }
        }
    }
    
    /// <summary>
    /// Mirror of PlayerAttack for a mob hitting a character, with the Bodyguard redirect added. The
    /// hit is dropped when either side is missing or at 0 HP or the target has left the current
    /// party.
    /// </summary>
    void MobAttack(AttackEffect ae) {
        if ((ae.charData == null || ae.charData.currentHp == 0) || (ae.mobData == null || ae.mobData.currentHp == 0)) return;
        
        bool isAlive = false;
        for (int i = 0; i < DataClass.Instance.gameData.currentParty.Count; i++) {
            if (DataClass.Instance.gameData.currentParty[i] == ae.charData) isAlive = true;
        }
        if (!isAlive) return;
        
        AppData system = DataClass.Instance.appData;
        GameData game = DataClass.Instance.gameData;
        UserData user = DataClass.Instance.userData;

        // Evasion here is the character's avoid ratio minus mob constitution times its hit factor,
        // capped at 0.8 as for mobs.
        ObscuredFloat evasionRatio = (ObscuredFloat)(ae.charData.finalStat.avoidRatio - ((int)ae.mobData.stat.con * ae.mobData.stat.hitFactor));
        ObscuredFloat evasionRate = (ObscuredFloat)(Mathf.Clamp(evasionRatio / 100f, 0f, 0.8f));
        
        int atkValue = AttackSkillBonus(ae);
        int defValue = DefenseSkillBonus(ae);
        
        // Uses the mob's level where PlayerAttack uses the character's.
        ObscuredInt damage = (ObscuredInt)GetDamageCalculator(atkValue, defValue, ae.mobData.levelNum);
        if((int)damage <= 0){
            damage = 1;
        }
        
        if (ae.attackType != AttackType.Skill) {
            if (UnityEngine.Random.Range(0f, 1f) < evasionRate) {
                ae.partySlot.GetDamage();
            }
            else {
                ObscuredInt finalAttackDamage = 0;

                // Bodyguard takes priority over Links: the reduced damage goes to the party slot
                // returned by GetPartySlotOfffset(1) on the target instead of to the target. It is
                // checked and sized with the argument 1.
                if (ae.charData.IsSkillPassiveEffected(SKillEffect.Bodyguard, 1)) {
                    finalAttackDamage = (ObscuredInt)Mathf.CeilToInt((int)damage - (int)damage * ae.charData.GetSkillPassiveMagnitude(SKillEffect.Bodyguard, 1) / 100f);
                    ae.charData.GetPartySlotOfffset(1).GetDamage((int)finalAttackDamage, (int)AttackCritical.Normal, ae.mobSlot);
                }
                else if (IsAllSkillEffected(ae, SKillEffect.Links, false)) {
                    // Links divides by party size, but by 1 while fsm is in the interview state,
                    // so a lone interview character takes the whole reduced hit.
                    finalAttackDamage = (ObscuredInt)Mathf.CeilToInt(((int)damage - (int)damage * GetAllSkillMagnitude(ae, SKillEffect.Links, false) / 100f) / (fsm.ActiveStateName=="interview" ? 1 : user.charData.Count));
                    DamageLink(ae, finalAttackDamage);
                }
                else {
                    finalAttackDamage = GetDamage(ae, damage);
                }

                AfterEffectOccur(ae, finalAttackDamage);
            }
        }
        else {
            // The mob's skill must be a key of SkillOriginalData.dict, and its options apply in
            // order like the player branch.
            SkillOriginalData oriData = SkillOriginalData.dict[ae.mobData.stat.skill];
            for (int i = 0; i < oriData.skillOptionList.Length; i++) {
                float magniBy100 = oriData.skillOptionList[i].GetMagnitude(ae.mobData.SkillLevel);

                switch (oriData.skillOptionList[i].skillType) {
                case SKillEffect.Attack:
                    damage = (ObscuredInt)Mathf.CeilToInt(((int)damage * (magniBy100 / 100f)));
                    GetDamage(ae, damage);

                    break;
                case SKillEffect.HPReduced:
                    // Based on the character's base stat.hp rather than finalStat.hp.
                    int damageWithType = Mathf.CeilToInt((int)ae.charData.stat.hp * (magniBy100 / 100f));
                    ae.partySlot.GetDamage(damageWithType, (int)AttackCritical.Normal, ae.mobSlot);

                    break;
                case SKillEffect.Frieze:
                    if (UnityEngine.Random.Range(0, 100) < magniBy100) {
                        ae.charData.AdjustSkill(SKillEffect.Frieze, oriData.GetHoldTime(ae.mobData.SkillLevel), 0f);
                    }

                    break;
                case SKillEffect.Silence:
                    if (UnityEngine.Random.Range(0, 100) < magniBy100) {
                        ae.charData.AdjustSkill(SKillEffect.Silence, oriData.GetHoldTime(ae.mobData.SkillLevel), 0f);
                    }

                    break;
                case SKillEffect.OPA:
                    ae.charData.AdjustSkill(SKillEffect.OPA, oriData.GetHoldTime(ae.mobData.SkillLevel), 0f);

                    break;
                case SKillEffect.AttUp:
                    ae.charData.AdjustSkill(SKillEffect.AttUp, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.AttDown:
                    ae.charData.AdjustSkill(SKillEffect.AttDown, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefUp:
                    ae.charData.AdjustSkill(SKillEffect.DefUp, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefDown:
                    ae.charData.AdjustSkill(SKillEffect.DefDown, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdUp:
                    ae.charData.AdjustSkill(SKillEffect.SpdUp, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdDown:
                    ae.charData.AdjustSkill(SKillEffect.SpdDown, oriData.GetHoldTime(ae.mobData.SkillLevel), magniBy100);

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Runs the effects that follow a landed normal hit, for the damage actually dealt. Drain heals
    /// the attacker's slot, full drain heals the attacker's whole side through BloodSteal, and
    /// Counter deals a share back to the attacker's slot. Each effect is read from the unit's
    /// active effects, the team passive and the unit passive, and every match adds its own amount,
    /// rounded up.
    /// </summary>
    public void AfterEffectOccur(AttackEffect ae, int damage) {
        GameData game = DataClass.Instance.gameData;
        // Example: 40 damage with an active AttHill of 25 heals the attacking slot by 10.
        if (ae.attackDir == (int)AttackDirection.PlayerAttack) {
            if (ae.charData.IsSkillEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.charData.GetSkillMagnitude(SKillEffect.AttHill) / 100f));
                ae.partySlot.GetHeal(amount);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.charData.GetSkillMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount);
            }
            if (ae.mobData.IsSkillEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (ae.mobData.GetSkillMagnitude(SKillEffect.Counter) / 100f));
                ae.partySlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.mobSlot);
            }
            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.AttHill) / 100f));
                ae.partySlot.GetHeal(amount);
            }
            if (game.partyTeam.IsSkillPassiveEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (game.partyTeam.GetSkillPassiveMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount);
            }
            if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.Counter) / 100f));
                ae.partySlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.mobSlot);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.charData.GetSkillPassiveMagnitude(SKillEffect.AttHill) / 100f));
                ae.partySlot.GetHeal(amount);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.charData.GetSkillPassiveMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount);
            }
            if (ae.mobData.IsSkillPassiveEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (ae.mobData.GetSkillPassiveMagnitude(SKillEffect.Counter) / 100f));
                ae.partySlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.mobSlot);
            }
        }
        else {
            // Mob attacks use the same shape with sides swapped: mob drain heals mob slots and
            // counters strike the mob slot.
            if (ae.mobData.IsSkillEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.mobData.GetSkillMagnitude(SKillEffect.AttHill) / 100f));
                ae.mobSlot.GetHeal(amount);
            }
            if (ae.mobData.IsSkillEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.mobData.GetSkillMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount, true);
            }
            if (ae.charData.IsSkillEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (ae.charData.GetSkillMagnitude(SKillEffect.Counter) / 100f));
                ae.mobSlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.partySlot);
            }
            if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.AttHill) / 100f));
                ae.mobSlot.GetHeal(amount);
            }
            if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount, true);
            }
            if (game.mobTeam.IsSkillPassiveEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (game.mobTeam.GetSkillPassiveMagnitude(SKillEffect.Counter) / 100f));
                ae.mobSlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.partySlot);
            }
            if (ae.mobData.IsSkillPassiveEffected(SKillEffect.AttHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.mobData.GetSkillPassiveMagnitude(SKillEffect.AttHill) / 100f));
                ae.mobSlot.GetHeal(amount);
            }
            if (ae.mobData.IsSkillPassiveEffected(SKillEffect.AttFullHill)) {
                int amount = Mathf.CeilToInt(damage * (ae.mobData.GetSkillPassiveMagnitude(SKillEffect.AttFullHill) / 100f));
                BloodSteal(amount, true);
            }
            if (ae.charData.IsSkillPassiveEffected(SKillEffect.Counter)) {
                int dmg = Mathf.CeilToInt(damage * (ae.charData.GetSkillPassiveMagnitude(SKillEffect.Counter) / 100f));
                ae.mobSlot.GetDamage(dmg, (int)AttackCritical.Normal, ae.partySlot);
            }
        }
    }
    
    /// <summary>
    /// Entry for a landed attack: the direction field picks the player or mob resolver.
    /// </summary>
    public void AttackHit(AttackEffect ae) {
        if (ae.attackDir == (int)AttackDirection.PlayerAttack) {
            PlayerAttack(ae);
        }
        else {
            MobAttack(ae);
        }
    }
    
    /// <summary>
    /// Applies a support skill from one unit to an ally on the same side. The target must still be
    /// in the current party or swarm and above 0 HP. Each option of the source's skill then changes
    /// the target's effects, heals it, or puts Taunt on the source.
    /// </summary>
    public void BuffHit(BuffEffect be) {
        if (be.buffDir == (int)AttackDirection.PlayerAttack) {
            bool isAlive = false;
            for (int i = 0; i < DataClass.Instance.gameData.currentParty.Count; i++) {
                if (DataClass.Instance.gameData.currentParty[i] == be.charToData) isAlive = true;
            }
            if (!isAlive) return;
            
            // Checked after the membership scan; a target at 0 HP receives nothing.
            if (be.charToData.CurrentHp == 0) return;
            SkillOriginalData oriData = SkillOriginalData.dict[be.charFromData.stat.skill];
            for (int i = 0; i < oriData.skillOptionList.Length; i++) {
                float magniBy100 = oriData.skillOptionList[i].GetMagnitude(be.charFromData.SkillLevel);

                switch (oriData.skillOptionList[i].skillType) {
                case SKillEffect.OPA:
                    break;
                case SKillEffect.AttUp:
                    be.charToData.AdjustSkill(SKillEffect.AttUp, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.AttDown:
                    be.charToData.AdjustSkill(SKillEffect.AttDown, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefUp:
                    be.charToData.AdjustSkill(SKillEffect.DefUp, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefDown:
                    be.charToData.AdjustSkill(SKillEffect.DefDown, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdUp:
                    be.charToData.AdjustSkill(SKillEffect.SpdUp, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdDown:
                    be.charToData.AdjustSkill(SKillEffect.SpdDown, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.Hill:
                    // Heal scales with the caster's attack: 80 attack at magnitude 50 restores 40,
                    // rounded up, to the target slot.
                    int amountWithType = Mathf.CeilToInt((int)be.charFromData.finalStat.atk * (magniBy100 / 100f));
                    be.partyToSlot.GetHeal(amountWithType);

                    break;
                case SKillEffect.AttHill:
                    be.charToData.AdjustSkill(SKillEffect.AttHill, oriData.GetHoldTime(be.charFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.Taunt:
                    // Taunt goes on the caster, not the buff target.
                    be.charFromData.AdjustSkill(SKillEffect.Taunt, oriData.GetHoldTime(be.charFromData.SkillLevel), 0);

                    break;
                }
            }
        }
        else if(be.buffDir == (int)AttackDirection.MobAttack){
            // Any direction other than the two handled values is ignored.
            bool isAlive = false;
            for (int i = 0; i < DataClass.Instance.gameData.currentMobSwarm.Count; i++) {
                if (DataClass.Instance.gameData.currentMobSwarm[i] == be.mobToData) isAlive = true;
            }
            if (!isAlive) return;
                                
            if (be.mobToData.CurrentHp == 0) return;
            SkillOriginalData oriData = SkillOriginalData.dict[be.mobFromData.stat.skill];
            for (int i = 0; i < oriData.skillOptionList.Length; i++) {
                float magniBy100 = oriData.skillOptionList[i].GetMagnitude(be.mobFromData.SkillLevel);

                switch (oriData.skillOptionList[i].skillType) {
                case SKillEffect.OPA:
                    break;
                case SKillEffect.AttUp:
                    be.mobToData.AdjustSkill(SKillEffect.AttUp, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.AttDown:
                    be.mobToData.AdjustSkill(SKillEffect.AttDown, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefUp:
                    be.mobToData.AdjustSkill(SKillEffect.DefUp, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.DefDown:
                    be.mobToData.AdjustSkill(SKillEffect.DefDown, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdUp:
                    be.mobToData.AdjustSkill(SKillEffect.SpdUp, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.SpdDown:
                    be.mobToData.AdjustSkill(SKillEffect.SpdDown, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.Hill:
                    int amountWithType = Mathf.CeilToInt((int)be.mobFromData.stat.atk * (magniBy100 / 100f));
                    be.mobToSlot.GetHeal(amountWithType);

                    break;
                case SKillEffect.AttHill:
                    be.mobToData.AdjustSkill(SKillEffect.AttHill, oriData.GetHoldTime(be.mobFromData.SkillLevel), magniBy100);

                    break;
                case SKillEffect.Taunt:
                    be.mobFromData.AdjustSkill(SKillEffect.Taunt, oriData.GetHoldTime(be.mobFromData.SkillLevel), 0);

                    break;
                }
            }
        }
    }
    
    /// <summary>
    /// Reduces attack by a defense share that shrinks as level rises: atk × (1 − def / (2 × (lev +
    /// 1) + def)), truncated. With attack 100, defense 20 and level 9 the share is 20/40, giving
    /// 50. The isMobAtk argument does not change the result.
    /// </summary>
    int GetDamageCalculator(int atk, int def, int lev, bool isMobAtk = false) {
        UserData user = DataClass.Instance.userData;
        // The float cast keeps the division from truncating to 0; a result below 1 is raised to 1
        // by both callers.
        int attDamage = (int)(atk  * (1 - (def / (float)(2*(lev+1) + def))));
        return attDamage;
    }

    /// <summary>
    /// Picks a slot index by weight from getHitRateTable for a group of size slots; size must be 1
    /// to 5. For size 3, a roll of 0–9 gives 0, 10–22 gives 1 and 23–38 gives 2.
    /// </summary>
    public int GetRandomHitIndex(int size) {
        int[] rateTable = getHitRateTable[size-1];

        int total = 0;
        for(int i=0; i<rateTable.Length; i++) {
            total += rateTable[i];
        }
       
        // The integer Range excludes the upper bound, so the roll runs from 0 to total − 1 and the
        // loop always returns before the final fallback.
        int probNum = UnityEngine.Random.Range(0, total);
        
        total = 0;
        for(int i=0; i<rateTable.Length; i++) {
            total += rateTable[i];
            if(probNum < total) {
                return i;
            }
        }
        return 0;
    }
    
    /// <summary>
    /// Chance that GetRandomHitIndex returns index for this size: size 3, index 1 gives 13/39,
    /// about 0.33. Size 1 always gives 1.
    /// </summary>
    public float GetHitRatio(int size, int index) {
        int[] rateTable = getHitRateTable[size-1];
        
        int total = 0;
        for(int i=0; i<rateTable.Length; i++) {
            total += rateTable[i];
        }
        return (float)rateTable[index] / (float)total;
    }
    
    #endregion
    
    #region [function] level&job
    /// <summary>
    /// The leader opens the levelUp object with its data; other members level up at random here.
    /// </summary>
    public void CharLevelUp(CharData data) {
        if (DataClass.Instance.userData.charData[0] == data) {
            GameObjectProvider.Instance.StartupObject("levelUp", data);
        }
        else {
            data.RandomLevelUp();
        }
    }
    
    /// <summary>
    /// Sets up a one-on-one interview: the party is just the leader with recomputed stats at full
    /// HP, facing one interviewer picked at random. The interviewer's level is the targeted job's
    /// challenge level, and the timer is set to 20. Both session lists must already exist.
    /// </summary>
    public void EnterJobInterview() { 
        GameData game = DataClass.Instance.gameData;
        UserData user = DataClass.Instance.userData;
        
        // Clears the session party, not the saved one; InterviewEndRecord restores the leader from
        // the backup afterward.
        game.currentParty.Clear();
        game.currentParty.Add(user.charData[0]);
        game.currentParty[0].UpdateFinalStat();
        game.currentParty[0].CurrentHp = (int)game.currentParty[0].finalStat.hp;
        
        game.currentMobSwarm.Clear();
        // The integer Range excludes its upper bound, so any list index can be chosen and
        // interviewerList must not be empty.
        game.currentMobSwarm.Add(new MobData(MobOriginalData.interviewerList[UnityEngine.Random.Range(0, MobOriginalData.interviewerList.Count)], (int)game.currentTargetedJob.jobChallangeLevel));
        game.lastBattleMobId = game.currentMobSwarm[0].id;
        
        game.Timer = 20f;
    }
    
    /// <summary>
    /// Gives the player the targeted job, records it for display, and advances the job achievement.
    /// </summary>
    public void PlayerGetJob() {
        UserData user = DataClass.Instance.userData;
        GameData game = DataClass.Instance.gameData;
        user.currentJob = game.currentTargetedJob.id;
        game.playerAcquireNewJob = game.currentTargetedJob.id;

        // Only the first job starts the salary clock; a value of 0 is what PlayerGetSalary takes
        // to mean no job was ever taken.
        if (user.lastSalaryTime == 0) {
            user.lastSalaryTime = System.DateTime.Now.ToOADate();
            user.nexSalaryTime = System.DateTime.Now.ToOADate();
        }

        if (!DCAchievementManager.Instance.GetAchieveEntityByName("getJob").isComplete) {
            DCAchievementManager.Instance.GetAchieveEntityByName("getJob").Increase(1);
        }
    }
    #endregion
    
    /// <summary>
    /// Refreshes the active tower floor when one is registered.
    /// </summary>
    public void TowerFloorRefresh() {
        if (TowerFloor.Instance != null) {
            TowerFloor.Instance.Refresh();
        }
    }
    
    #region [function] OnLevelWasLoaded
    /// <summary>
    /// Unity calls this after each scene load; OnLevelLoadEnd must be assigned or the call fails.
    /// </summary>
    void OnLevelWasLoaded(int level) {
        OnLevelLoadEnd.doAction();
    }
    #endregion
    
    #region [function] update
    /// <summary>
    /// Per-frame keys: R resets the listed tip flags, and Escape runs the back-button rules.
    /// </summary>
    void Update() {
        // Setting the flags to -1 makes every tip test that checks for 0 or below show those tips
        // again.
        if (Input.GetKeyDown(KeyCode.R)) {
            UserData user = DataClass.Instance.userData;
            user.SetFlag("tipWelcome", -1);
            user.SetFlag("tipBurden", -1);
            user.SetFlag("tipHungry1", -1);
            user.SetFlag("tipHungry2", -1);
            user.SetFlag("tipPortal", -1);
            user.SetFlag("tipAttack1", -1);
            user.SetFlag("tipAttack2", -1);
            user.SetFlag("firstItemGet", -1);
            user.SetFlag("tipMerc1", -1);
            user.SetFlag("tipMerc2", -1);
            user.SetFlag("tipStair", -1);
            user.SetFlag("tipBoss", -1);
            user.SetFlag("tipDevilKing", -1);
        }


        // Escape acts on the UI under the UIAnchor tagged object. Children are checked from the
        // last sibling to the first, and the first active child with a known tag decides:
        // UIDontBack blocks, UIBackable sends BACK, UIOverlap and UIInstance are closed, UIBase
        // opens the exit dialogue. With none of these, the job state goes BACK and any other state
        // asks to exit.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            Transform anchor = GameObject.FindGameObjectWithTag("UIAnchor").transform;
            int childCount = anchor.childCount;
            Transform child;
            
            // Last sibling first, so a later-added panel is handled before ones under it.
            for (int i = childCount-1; i >= 0; i--) {
                child = anchor.GetChild(i);
                if (child.tag == "UIDontBack" && child.gameObject.activeSelf) { return; }
                
                // Each branch returns, so one press closes at most one panel.
                if (child.tag == "UIBackable" && child.gameObject.activeSelf) {
                    fsm.SendEvent("BACK");
                    return;
                }
                
                if (child.tag == "UIOverlap" && child.gameObject.activeSelf) {
                    // Closing the credit panel in the town scene also shows the timed banner.
                    if (Application.loadedLevelName == "town" && child.name == "credit") {
                    	AdManager.Instance.ShowTimeBanner();

                    }
                    child.SendMessage("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);
                    GameObjectProvider.Instance.QuitObject(child.gameObject);
                    return;
                }
                
                if (child.tag == "UIInstance" && child.gameObject.activeSelf) {
                    child.SendMessage("ButtonActSelect", 1, SendMessageOptions.DontRequireReceiver);
                    GameObjectProvider.Instance.KillObject(child.gameObject);
                    return;
                }
                
                if (child.tag == "UIBase" && child.gameObject.activeSelf) {
                    PopAppExitDialogue();
                    return;
                }
            }
            
            // The job state has no backable panel but still goes back instead of asking to exit.
            if (fsm.ActiveStateName == "job") {
                fsm.SendEvent("BACK");
                return;
            }
            
            PopAppExitDialogue();
        }
    }
    #endregion
    
    #region [function] etc
    /// <summary>
    /// Opens the exit dialogue once and pauses the game; the dialogue callback releases both the
    /// flag and the pause before acting on the choice.
    /// </summary>
    void PopAppExitDialogue() {
        // A second request while open does nothing, so PauseGame is not called again without a
        // matching ResumeGame.
        if (exitMenuIsPop) return;

        exitMenuIsPop = true;
        PauseGame();
        
        Dialogue dialogue = GameObjectProvider.Instance.InstancePrefab("dlg", new Vector3(0f, 0f, -100f), Quaternion.identity, null, "UIAnchor").GetComponent<Dialogue>();
        // Button 0 quits the application; any other answer just closes the dialogue and resumes
        // play.
        dialogue.Init(Localization.Get("exitGame"), null, Localization.Get("exitGameDesc"), Localization.Get("exit"), Localization.Get("resume"), delegate(int num) {
            exitMenuIsPop = false;
            ResumeGame();
            if (num == 0) {
                Application.Quit();
                return;
            }
            
            return;
        }
        );
    }
    
    /// <summary>
    /// Saves the user data when the application quits.
    /// </summary>
    void OnApplicationQuit() {
        DataClass.Instance.SaveUserData();
    }
    #endregion

    #region [function] map
    /// <summary>
    /// Activates the floor background named by the current tower's original data and makes it
    /// TowerFloor.Instance; the player must be in a tower.
    /// </summary>
    public void StartupSelectedFloor() {
        TowerOriginalData towerOri = DataClass.Instance.userData.GetTowerDataPlayerPos().GetOriginal();
        TowerFloor tf = GameObjectProvider.Instance.GetObject(towerOri.floorBGObjName).GetComponent<TowerFloor>();
        TowerFloor.Instance = tf;
        tf.gameObject.SetActive(true);
    }

    /// <summary>
    /// Deactivates each TowerFloor found; FindObjectsOfType returns active objects only, so
    /// inactive floors are already off.
    /// </summary>
    public void QuitSelectedFloor() {
        TowerFloor[] selectedFloor = GameObject.FindObjectsOfType<TowerFloor>();
        for (int i = 0; i < selectedFloor.Length; i++) {
            selectedFloor[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Same as StartupSelectedFloor for the battle field, setting FieldControl.Instance, which
    /// PlayerRetreat and the F_ helpers use.
    /// </summary>
    public void StartupSelectedField() {
        TowerOriginalData towerOri = DataClass.Instance.userData.GetTowerDataPlayerPos().GetOriginal();
        FieldControl fc = GameObjectProvider.Instance.GetObject(towerOri.fieldBGName).GetComponent<FieldControl>();
        FieldControl.Instance = fc;
        fc.gameObject.SetActive(true);
    }
    /// <summary>
    /// Deactivates each active FieldControl, as QuitSelectedFloor does for floors.
    /// </summary>
    public void QuitSelectedField() {
        FieldControl[] selectedField = GameObject.FindObjectsOfType<FieldControl>();
        for (int i = 0; i < selectedField.Length; i++) {
            selectedField[i].gameObject.SetActive(false);
        }
    }
    
    /// <summary>
    /// Returns the field for the current tower; when the player is not in a tower, such as in town,
    /// it returns the first active FieldControl found, or null if none.
    /// </summary>
    public FieldControl GetFieldControl() {
        UserData user = DataClass.Instance.userData;
        TowerData playerTower = user.GetTowerData(user.playerPos);
        
        // playerPos holds either a tower id or a non-tower place, and GetTowerData returns null
        // for the latter.
        if (playerTower == null) {
            FieldControl fc = GameObject.FindObjectOfType<FieldControl>();
            return fc;
        }
        
        TowerOriginalData towerOri = DataClass.Instance.userData.GetTowerDataPlayerPos().GetOriginal();
        return GameObjectProvider.Instance.GetObject(towerOri.fieldBGName).GetComponent<FieldControl>();
    }

    /// <summary>
    /// The F_ helpers forward to FieldControl.Instance, so StartupSelectedField must have set it
    /// first.
    /// </summary>
    public void F_PlayerMoveToTargetTile() {
        FieldControl.Instance.PlayerMoveToTargetTile();
    }

    /// <summary>
    /// Battle timer is set back to 20 before the field starts the battle.
    /// </summary>
    public void F_StartBattle() {
        DataClass.Instance.gameData.Timer = 20f;
        FieldControl.Instance.StartBattle();
    }

    public void F_Discover(int type) {
        FieldControl.Instance.Discover(type);
    }

    public void F_DialogueHeal() {
        FieldControl.Instance.DialogueHeal();
    }
    
    /// <summary>
    /// Opens a free portal dialogue: button 0 sends NEXT, any other sends BACK.
    /// </summary>
    public void DialoguePortal() {
        DialoguePortal dialogue = GameObjectProvider.Instance.InstancePrefab("dlgPortal", null, "UIAnchor").GetComponent<DialoguePortal>();
        dialogue.Init(new DCCost(DCCostType.free, 0), delegate(int num) {
            if (num == 0) {
                fsm.SendEvent("NEXT");
            }
            else {
                fsm.SendEvent("BACK");
            }
            return;
            });
    }
    #endregion
    
    #region [function] screen sleep
    /// <summary>
    /// Keeps the screen awake, first cancelling any pending revert so an earlier release cannot
    /// turn sleep back on later.
    /// </summary>
    private void PushScreenLockPrevent() {
        if (revertSleepTimeoutToSystemSettingPending) {
            StopCoroutine("RevertSleepTimeoutToSystemSetting");
            revertSleepTimeoutToSystemSettingPending = false;
        }

        // Applied at once, with no delay, unlike the release.
        Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
    
    /// <summary>
    /// True while a revert coroutine is waiting, so PushScreenLockPrevent knows to stop it.
    /// </summary>
    bool revertSleepTimeoutToSystemSettingPending = false;
    
    /// <summary>
    /// Sleep is not restored at once; the coroutine restores it after a delay unless a push cancels
    /// it first.
    /// </summary>
    private void PopScreenLockPrevent() {
        revertSleepTimeoutToSystemSettingPending = true;
        // Started by name, which is what lets StopCoroutine with the same name cancel it.
        StartCoroutine("RevertSleepTimeoutToSystemSetting");
    }

    /// <summary>
    /// Waits 15 seconds of real time, then gives sleep control back to the system and clears the
    /// pending flag.
    /// </summary>
    private IEnumerator RevertSleepTimeoutToSystemSetting() {
        // Real time, not scaled time, so the delay still runs while the game is paused at time
        // scale 0.
        float waitUntil = Time.realtimeSinceStartup + 15;
        while (Time.realtimeSinceStartup < waitUntil) {
            yield return null;
        }
        
        Screen.sleepTimeout = SleepTimeout.SystemSetting;
        revertSleepTimeoutToSystemSettingPending = false;
    }
    #endregion
}
