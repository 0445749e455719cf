/*
 * Runs one enemy in battle. Init binds a MobData, subscribes to its HP and skill events and resets
 * the display. Update works as a timer gated by the PlayMaker FSM state and by the global game
 * state. When an attack is due, Attack picks a party target and sends ATTACK_MELEE, ATTACK_RANGE
 * or, through ActiveSkill, ATTACK_MAGIC to the FSM. The FSM then calls back into OnMeleeAttack2,
 * OnRangeAttack, OnMagicCast and OnMagicCast2, which spawn pooled effects. GetDamage and GetHeal
 * change CurrentHp, and the subscribed UpdateHP redraws the gauge and handles death. Per-frame
 * flags merge several hits in one frame into a single number popup.
 */
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

public class MobSlot : MonoBehaviour
{
	public GameObject	activator;
	public SpriteRenderer mobSprite;
	/// <summary>
	/// Set from mobSprite's transform in Start. This is what moves during dashes and casts.
	/// </summary>
	[HideInNormalInspector] public Transform mobAnchor;
	/// <summary>
	/// Rest position that Update eases mobAnchor back to while idle and during a cast.
	/// </summary>
	[HideInNormalInspector] public Vector3 originalPos;
	public Text			mobNameText;
	public Transform	hpGauge;
	public Text			hpText;
	public Animator anim;
	public Text	gradeText;
	[HideInNormalInspector] public MobData	mobData;
	public BoxCollider2D hitCollider;
	public Transform skillFxAnchor;
	public Transform skillFxAnchor2;
	
	public PlayMakerFSM fsm;
	public float meleeDashDuration = 0.2f;

	Color	beAttackColor = new Color(0.15f,1f,0.1f,0.3f);
	/// <summary>
	/// Party slot chosen by the last Attack call. The melee dash, both melee states and the spawned
	/// attack effects all aim at this slot.
	/// </summary>
	PartySlot attackTarget;
	CharData attackTargetData;
	float	attackStartTime;
	Vector3 attackStartPos;
	float nextAttackTime;
	bool mobIsDead;

	/// <summary>
	/// Time of the last skill roll. Attack only rolls for a skill once more than 3 seconds have
	/// passed since this value.
	/// </summary>
	float skillActiveTimer;

	GameObject damageEffect;
	GameObject damageNum;
	GameObject damageCriticalNum;
	GameObject damageHillNum;
	GameObject damageDefenseNum;
	GameObject deathEffect;
	GameObject fieldUIAnchor;
	GameObject avoidEffect;
	GameObject coinDrop;
	GameObject hitLine;
	GameObject dialogueBalloon;
	GameObject attackAxe;
	GameObject attackArrow;
	GameObject attackClaw;
	GameObject attackTeeth;
	GameObject attackSword;
	GameObject attackStaff;
	GameObject attackSpear;
	GameObject attackGunCannon;
	GameObject skillFreeze;
	GameObject skillSilence;
	GameObject skillShieldBreak;
	GameObject skillWeaponBreak;
	GameObject skillTarget;
	/// <summary>
	/// Floor record that GetDamage adds dealt damage to. OnEnable resolves it only when playerPos
	/// is set and is not "town".
	/// </summary>
	TowerRecord	tr;
	SkillOriginalData skillOD;
	MainCamControl camControl;
	UserData ud;
	GameData gd;

	void Start(){
		mobAnchor = mobSprite.transform;
		originalPos = mobSprite.transform.localPosition;
	}

	void OnEnable() {
		// Without DataClass nothing is cached, so the prefab and UI references below stay as they
		// were.
		if(DataClass.Instance == null)
			return;

		ud = DataClass.Instance.userData;
		gd = DataClass.Instance.gameData;
		DCAnimation.Stop(gameObject);

		if(!string.IsNullOrEmpty(ud.playerPos) && ud.playerPos != "town")
			tr = ud.GetTowerDataPlayerPos().towerRecord;

		damageEffect = GameObjectProvider.Instance.GetPrefabObject("damageEffect");
		damageNum = GameObjectProvider.Instance.GetPrefabObject("damageNum");
		damageCriticalNum = GameObjectProvider.Instance.GetPrefabObject("damageCriticalNum");
		damageHillNum = GameObjectProvider.Instance.GetPrefabObject ("healNum");
		damageDefenseNum = GameObjectProvider.Instance.GetPrefabObject ("damageDefenseNum");
		deathEffect = GameObjectProvider.Instance.GetPrefabObject("deathEffect");
		avoidEffect = GameObjectProvider.Instance.GetPrefabObject("avoidEffect");
		coinDrop = GameObjectProvider.Instance.GetPrefabObject("coinDrop");
		hitLine = GameObjectProvider.Instance.GetPrefabObject("hitLine");
		dialogueBalloon = GameObjectProvider.Instance.GetPrefabObject("wordBalloon");
		attackAxe = GameObjectProvider.Instance.GetPrefabObject("attakEffect-axe");
		attackArrow = GameObjectProvider.Instance.GetPrefabObject("attakEffect-arrow");
		attackClaw = GameObjectProvider.Instance.GetPrefabObject("attakEffect-claw");
		attackTeeth = GameObjectProvider.Instance.GetPrefabObject("attakEffect-teeth");
		attackSword = GameObjectProvider.Instance.GetPrefabObject("attakEffect-sword");
		attackSpear = GameObjectProvider.Instance.GetPrefabObject("attakEffect-spear");
		attackStaff = GameObjectProvider.Instance.GetPrefabObject("attakEffect-staff");
		attackGunCannon = GameObjectProvider.Instance.GetPrefabObject ("attakEffect-gunCannon");
		skillFreeze = GameObjectProvider.Instance.GetPrefabObject ("ptc-freeze");
		skillSilence = GameObjectProvider.Instance.GetPrefabObject ("ptc-silence");
		skillShieldBreak = GameObjectProvider.Instance.GetPrefabObject ("ptc-sBreaker");
		skillWeaponBreak = GameObjectProvider.Instance.GetPrefabObject ("ptc-wBreaker");
		skillTarget = GameObjectProvider.Instance.GetPrefabObject ("ptc-target");

		// Pooled damage and heal numbers are parented under this anchor. Without an object tagged
		// FieldUIAnchor, every popup spawn fails.
		fieldUIAnchor = GameObject.FindGameObjectWithTag ("FieldUIAnchor");
		camControl = FindObjectOfType<MainCamControl>();
	}

	public void Init(MobData data){
		// A reused slot must unsubscribe the previous mob first. Otherwise the old mob's HP and
		// skill events would keep driving this slot's gauge and effects.
		if (mobData != null) {
			mobData.OnCurrentHpChange.OnAction -= UpdateHP;
			mobData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			mobData.OnSkillReleased.OnAction -= OnSkillRelease;
		}

		DCAnimation.Stop (gameObject);
		// Starting the skill timer at now blocks skill use for the first 3 seconds after spawn
		// (see the check in Attack).
		skillActiveTimer = Time.time;
		mobData = data;
		mobSprite.sprite = mobData.GetOriginal ().mobSprite;
		
		if(mobNameText != null){
			mobNameText.text = Localization.Get(mobData.fullName);
		}
		
		// Left null for mobs with no skill. Only the magicCast branch of Update reads skillOD.
		skillOD = mobData.stat.skill == SkillType.None ? null
			: SkillOriginalData.dict [mobData.stat.skill];

		if (mobNameText != null)
			switch (mobData.gradeType) {
			case MobGradeType.Punk:
				mobNameText.color = Color.white;
				break;
			case MobGradeType.Cadre:
				mobNameText.color = new Color (0.4f, 0.7f, 1.0f, 1f);
				break;
			case MobGradeType.Boss:
			case MobGradeType.DevilKing:
				mobNameText.color = new Color (1f, 0.5f, 1f, 1f);
				break;
			}

		// Clears buff and debuff visuals left on both anchors by a previous occupant of this slot.
		RemoveSkillEffect ();

		mobIsDead = false;
		mobData.OnCurrentHpChange.OnAction += UpdateHP;
		mobData.OnSkillAdjusted.OnAction += OnSkillAdjust;
		mobData.OnSkillReleased.OnAction += OnSkillRelease;
		// Draws the gauge and text right away. If the mob arrives with 0 HP, this also runs the
		// death handling.
		UpdateHP(mobData.CurrentHp);

		if(gradeText != null){
			gradeText.text = Localization.Get(mobData.gradeType.ToString().ToLower());

			switch (mobData.gradeType) {
			case MobGradeType.Punk:
				gradeText.color = Color.white;
				break;
			case MobGradeType.Cadre:
				gradeText.color = new Color (0.4f, 0.7f, 1.0f, 1f);
				break;
			case MobGradeType.Boss:
			case MobGradeType.DevilKing:
				gradeText.color = new Color (1f, 0.5f, 1f, 1f);
				break;
			}
		}
		
		// The first attack comes sooner than later ones, which use 220 instead of 60. With spd 30,
		// the first attack is due 2 seconds after Init.
		nextAttackTime = Time.time + 60f / (int)mobData.stat.spd;
	}

	void OnDisable() {
		
		if (DataClass.Instance == null)
			return;

		RemoveSkillEffect ();
		if (mobData != null) {
			mobData.OnCurrentHpChange.OnAction -= UpdateHP;
			mobData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			mobData.OnSkillReleased.OnAction -= OnSkillRelease;
		}
	}
	
	/// <summary>
	/// damage &gt; 0 shows a popup and subtracts HP. Any other value counts as a miss. damageType
	/// selects the critical, normal or defense popup.
	/// </summary>
	public void GetDamage(int damage = 0, int damageType = 0, PartySlot slot = null){
		
		Vector3 damagePos = GetRandDamagePos ();
		
		if (damage > 0) {
			
			Transform t;
			if (damageType == (int)AttackCritical.Critical) {
				
				// The first critical hit in a frame spawns a popup 3 units above the mob. Later
				// critical hits in the same frame add into it through criticalDamageNumControl.
				if(!isAlreadyCriticalDamageInThisFrame || criticalDamageNumControl == null)
				{
					t = PathologicalGames.PoolManager.Pools ["effect"].Spawn(damageCriticalNum, new Vector3 (transform.position.x, transform.position.y + 3, transform.position.z), Quaternion.identity, fieldUIAnchor.transform);
					t.localScale = Vector3.one;
					criticalDamageNumControl = t.GetComponent<DamageNum>();
					criticalDamageNumControl.Init(damage);
				}
				else {
					criticalDamageNumControl.Add(damage);
				}
				
			} else if (damageType == (int)AttackCritical.Normal) {
				
				// Normal and defense hits share damageNumControl and one per-frame flag, so in one
				// frame they merge into whichever popup spawned first.
				if(!isAlreadyDamageInThisFrame || damageNumControl == null)
				{
					t = PathologicalGames.PoolManager.Pools ["effect"].Spawn(damageNum, new Vector3 (transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.identity, fieldUIAnchor.transform);
					t.localScale = Vector3.one;
					damageNumControl = t.GetComponent<DamageNum>();
					damageNumControl.Init(damage);
				}
				else
					damageNumControl.Add(damage);
				
			} else {
				
				if(!isAlreadyDamageInThisFrame || damageNumControl == null)
				{
					t = PathologicalGames.PoolManager.Pools ["effect"].Spawn (damageDefenseNum, new Vector3 (transform.position.x, transform.position.y + 2, transform.position.z), Quaternion.identity, fieldUIAnchor.transform);
					t.localScale = Vector3.one;
					damageNumControl = t.GetComponent<DamageNum>();
					damageNumControl.Init(damage);
				}
				else
					damageNumControl.Add(damage);
			}
			
			// Only the first hit of its kind in a frame plays a sound, so a burst of hits does not
			// stack audio.
			if (damageType == (int)AttackCritical.Critical && !isAlreadyCriticalDamageInThisFrame) {
				DCUtility.soundPopAtOrigin ("critical", Random.Range(0.9f, 1.1f), false);
			} else if (!isAlreadyDamageInThisFrame) {
				
				DCUtility.soundPopAtOrigin ("hit", Random.Range(0.9f, 1.1f), false);
			}
			
			if(!isAlreadyDamageInThisFrame) anim.Play("damage", -1, 0);
			
			if (tr != null)
				tr.floorTotalDamage += damage;

			// The gauge, text and death handling follow from the OnCurrentHpChange subscription to
			// UpdateHP, not from code here.
			mobData.CurrentHp -= damage;
		} else {
			DCUtility.soundPopAtOrigin("miss", false);
			PathologicalGames.PoolManager.Pools ["effect"].Spawn (avoidEffect, damagePos, Quaternion.identity, fieldUIAnchor.transform);
		}
		
		// Random.Range with ints excludes the maximum, so the chance is 10 in 100 × party size.
		// With 3 members that is 10/300, about 3.3% per hit.
		if (Random.Range (0, 100 * gd.currentParty.Count) < 10) {
			
			if (mobData.gradeType != MobGradeType.Interviewer) {

				Transform balloonT;
				balloonT = PathologicalGames.PoolManager.Pools ["effect"].Spawn (dialogueBalloon, damagePos, Quaternion.identity, base.transform.parent);
				if (!string.IsNullOrEmpty(mobData.GetOriginal().convID)) {
					// Random.Range(1,6) yields 1 to 5, which selects one of five localized lines
					// for this mob's convID.
					balloonT.GetComponent<WordBalloon>().Init (Localization.Get(string.Format("{0}-a{1}", mobData.GetOriginal().convID, Random.Range(1,6))), Color.white, Color.red);
				} else {
					balloonT.GetComponent<WordBalloon>().Init (Localization.Get("conv-s" + Random.Range (1, 6)), Color.white, Color.red);
				}
			}
		}
		
		// The flag is set only after the popup logic. That way the first hit of a frame spawns a
		// popup and later hits take the Add path. Update clears both flags.
		if (damageType == (int)AttackCritical.Critical) {
			isAlreadyCriticalDamageInThisFrame = true;
		} else {
			isAlreadyDamageInThisFrame = true;
		}
	}
	
	public void GetHeal(int hill){
		// A mob at 0 HP cannot be healed. Unlike damage, every heal spawns its own popup.
		if (mobData.CurrentHp == 0)
			return;

		Transform t;
		t = PathologicalGames.PoolManager.Pools ["effect"].Spawn (damageHillNum, new Vector3 (transform.position.x, transform.position.y + 3, transform.position.z), Quaternion.identity, fieldUIAnchor.transform);
		t.localScale = Vector3.one;
		t.GetComponent<DamageNum> ().Init (hill);
		
		anim.Play ("damage", -1, 0);

		mobData.CurrentHp += hill;
	}
	
	void UpdateHP(int hp){
		// The bar's x scale is the fraction of max HP left. For example, 50 of 200 gives 0.25.
		hpGauge.transform.localScale = new Vector3 ((float)hp / (float)mobData.stat.hp, 1f, 1f);
		hpText.text = string.Format("{0}/{1}", hp, mobData.stat.hp);
		
		if (hp == 0) {
			DCUtility.soundPopAtOrigin ("die", false);
			
			// Setting mobIsDead makes Update return early from now on, which stops attacks and
			// skill timers.
			mobIsDead = true;
			PathologicalGames.PoolManager.Pools ["effect"].Spawn (deathEffect, transform.position, Quaternion.identity);
			
			// The activator receives the MobIsDead message with this slot as its argument.
			activator.SendMessage ("MobIsDead", this);
			
			if(Mathf.Clamp(mobData.GetRewardGold() / 10f, 0f, 10f) > 0f)
				DCUtility.soundPopAtOrigin ("coin", false);
			
			// The coin count is the reward gold divided by 10, clamped to 0–10, and the loop runs
			// while ii is below it. Gold 35 gives 3.5, so coins spawn for ii 0 to 3, four coins.
			// Gold 200 gives 10 coins.
			for (int ii=0; ii<Mathf.Clamp(mobData.GetRewardGold() / 10f, 0f, 10f); ii++) {
				PathologicalGames.PoolManager.Pools ["effect"].Spawn (coinDrop, transform.position, Quaternion.identity);
			}
		}
	}
	
	/// <summary>
	/// Triggers one attack from every active party slot against the mobs. The player's first
	/// character always attacks. Each other member attacks with a chance equal to its loyalty:
	/// loyalty 70 means Random.Range(0,100) &lt; 70, a 70% chance. Otherwise that member skips.
	/// </summary>
	public void BeAttack() {
		
		for (int ii=0; ii<gd.partyTeam.partySlot.Length; ii++) {
			
			if(gd.partyTeam.partySlot[ii] != null && gd.partyTeam.partySlot[ii].gameObject.activeSelf) {
					
					if(gd.partyTeam.partySlot[ii].charData == ud.charData[0] || Random.Range(0, 100) < gd.partyTeam.partySlot[ii].charData.finalStat.loyalty)
					{
						gd.partyTeam.partySlot[ii].Attack ();
					} else {
						
						gd.partyTeam.partySlot[ii].SkipAttack();
					}
			}
		}
	}
	
	public void AutoPotion() {

		UserData userData = DataClass.Instance.userData;
		// With one character or none, no potion is used.
		if(userData.charData == null || userData.charData.Count <= 1)
			return;

		for (int ii=0; ii<userData.charData.Count; ii++) {
			// The threshold uses integer division: max HP 100 gives 33, so the potion triggers
			// below 33. The first character found under it uses the first potion in the list, and
			// the loop breaks, so one call uses at most one potion.
			if(userData.charData[ii].CurrentHp < userData.charData[ii].finalStat.hp / 3) {
				
				int potionCount = userData.ItemCount(ItemCategory.Potion);
				if(0 < potionCount) {
					ItemData itemData = userData.ItemAt(ItemCategory.Potion, 0);
					itemData.Use();
					
					GameObject quickMenu = GameObject.Find("quickMenuInBattle");
					if(quickMenu != null)
						quickMenu.SendMessage("Refresh", SendMessageOptions.DontRequireReceiver);
					
					break;
				}
			}
		}
	}

	bool isAlreadyDamageInThisFrame;
	bool isAlreadyCriticalDamageInThisFrame;
	Vector3 randPos;
	/// <summary>
	/// All hits in one frame reuse the same random point on the sprite, so their miss effects and
	/// balloons share a spot. Only the normal-hit flag is checked, so a frame of critical hits
	/// alone picks a new point each time.
	/// </summary>
	Vector3 GetRandDamagePos(){

		if(isAlreadyDamageInThisFrame)
			return randPos;

		randPos = DCUtility.getRandomPosFromSprite(mobSprite);
		return randPos;
	}

	DamageNum damageNumControl;
	DamageNum criticalDamageNumControl;
	HitLine hitLineControl;
	bool isNotBattleTime;
	float hitTime;
	void Attack(){

		// The timer is pushed forward before any early return, so an attack skipped by death or a
		// busy FSM is not retried every frame. With spd 20 the next attack comes after 8.8 to 13.2
		// seconds.
		nextAttackTime = Time.time + 220f * Random.Range(0.8f, 1.2f) / (int)mobData.stat.spd;

		if (mobData.currentHp == 0)
			return;

		// Attacks only begin from the FSM's idle state.
		if(fsm.ActiveStateName != "idle")
			return;

		if (Random.Range (0, 100) < 20) {
			Transform balloonT;
			balloonT = PathologicalGames.PoolManager.Pools ["effect"].Spawn (dialogueBalloon, DCUtility.getRandomPosFromCollider(hitCollider), Quaternion.identity, base.transform.parent);
			if (mobData.gradeType == MobGradeType.Interviewer) {
				balloonT.GetComponent<WordBalloon>().Init (Localization.Get("iattack" + Random.Range (1, 6)), Color.black, Color.white);
			} else {
				
				if(!string.IsNullOrEmpty(mobData.GetOriginal().convID)) {
					balloonT.GetComponent<WordBalloon>().Init (Localization.Get(string.Format("{0}-a{1}", mobData.GetOriginal().convID, Random.Range(1, 6))), Color.black, Color.white);
				} else {
					balloonT.GetComponent<WordBalloon>().Init (Localization.Get("conv-a" + Random.Range (1, 6)), Color.black, Color.white);
				}
			}
		}

		attackTarget = gd.ChoosePartyTarget ();
		attackTargetData = attackTarget.charData;
		attackStartPos = mobAnchor.position;
		attackStartTime = Time.time;
		
		// A skill is rolled only if more than 3 seconds have passed since the last roll, and then
		// wins 10% of the time. The timer resets even when ActiveSkill refuses because of silence
		// or the FSM state.
		if (Time.time > skillActiveTimer + 3f && mobData.stat.skill != SkillType.None && Random.Range (0, 100) < 10) {
			skillActiveTimer = Time.time;
			ActiveSkill();
		}
		else {
			// Claw, teeth, sword, axe and spear attacks are melee. Every other attack type,
			// including ones added later, uses the ranged path.
			switch(mobData.GetOriginal().attackType) {
			case MobAttackType.Claw:
			case MobAttackType.Teeth:
			case MobAttackType.Sword:
			case MobAttackType.Axe:
			case MobAttackType.Spear:
				fsm.SendEvent ("ATTACK_MELEE");
				break;
                
            default:
                fsm.SendEvent ("ATTACK_RANGE");
                break;
			}
		}
	}

	public void OnMeleeAttack2(){

		// Claw is the fallback effect for any attack type not listed.
		GameObject prefab = attackClaw;
		switch (mobData.GetOriginal().attackType) {
		case MobAttackType.Axe:				prefab = attackAxe;					break;
		case MobAttackType.Sword:			prefab = attackSword;				break;
		case MobAttackType.Claw:			prefab = attackClaw;				break;
		case MobAttackType.Teeth: 			prefab = attackTeeth;				break;
		case MobAttackType.Spear:			prefab = attackSpear;				break;
		}
		
		Transform t;
		// The effect spawns 2 units to the right of the target's sprite center, rather than at the
		// mob.
		t = PathologicalGames.PoolManager.Pools ["effect"].Spawn (prefab, attackTarget.playerSprite.bounds.center + new Vector3 (2f, 0, 0), Quaternion.identity);
		t.GetComponent<AttackEffect>().Init(this, attackTarget);
	}

	public void OnRangeAttack(){

		GameObject prefab = attackArrow;
		switch (mobData.GetOriginal().attackType) {
		case MobAttackType.Bow:				prefab = attackArrow;				break;
		case MobAttackType.GunCannon:		prefab = attackGunCannon;			break;
		case MobAttackType.Staff:			prefab = attackStaff;				break;
        }
        
		Transform t;
        // A ranged effect starts at the mob's own sprite center. AttackEffect receives both the
        // mob and the target.
        t = PathologicalGames.PoolManager.Pools ["effect"].Spawn (prefab, mobSprite.bounds.center, Quaternion.identity);
		t.GetComponent<AttackEffect>().Init(this, attackTarget);
	}
	
	void Update(){
		if (mobIsDead)
			return;

		// Skill timers only advance while the mob is alive, because of the return above.
		mobData.SkillTimeCheck ();

		isAlreadyDamageInThisFrame = false;
		isAlreadyCriticalDamageInThisFrame = false;

		if (fsm.ActiveStateName == "idle") {
			// Eases the sprite back to its rest spot after a dash or cast, covering about 10 ×
			// deltaTime of the remaining gap each frame.
			mobAnchor.localPosition = Vector3.Lerp(mobAnchor.localPosition, originalPos, 10f * Time.deltaTime);
			
			if (Time.time > nextAttackTime) {
				// Outside battle or interview, the due attack is held back, and the
				// isNotBattleTime flag records this.
				if(GameControl.Instance.fsm.ActiveStateName != "battle"
				   && GameControl.Instance.fsm.ActiveStateName != "interview") {
					isNotBattleTime = true;
					return;
				}

				// On the first due frame after battle resumes, the attack is skipped once more and
				// then the flag clears.
				if(isNotBattleTime) {
					isNotBattleTime = false;
					return;
				}

				// A frozen mob keeps its due timer, so it attacks on the first idle frame after
				// the freeze ends.
				if(mobData.IsSkillEffected(SKillEffect.Frieze))
					return;

				Attack();
			}
		}
		else if (fsm.ActiveStateName == "meleeAttack") {
			// Cancels the dash if the target died or none was chosen.
			if (attackTargetData == null || attackTargetData.CurrentHp <= 0) {
				fsm.SendEvent ("CANCEL");
				return;
			}

			// Dashes one third of the way toward the target over meleeDashDuration. Vector3.Lerp
			// clamps t at 1, so the sprite stops there until NEXT is sent.
			mobAnchor.position = Vector3.Lerp(attackStartPos, (attackTarget.playerAnchor.position - attackStartPos) / 3f + attackStartPos,
			                                  (Time.time - attackStartTime) / meleeDashDuration);

			if(Time.time > attackStartTime + meleeDashDuration) {
				fsm.SendEvent("NEXT");
			}
		}
		else if (fsm.ActiveStateName == "meleeAttack2") {
			// Holds the sprite at that one-third point while the hit plays.
			mobAnchor.position = (attackTarget.playerAnchor.position - attackStartPos) / 3f + attackStartPos;
		}
		else if (fsm.ActiveStateName == "magicCast") {
			// attackStartPos here is the local position that ActiveSkill recorded. The sprite
			// drifts from it back to originalPos over the skill's prepare time.
			mobAnchor.localPosition = Vector3.Lerp(attackStartPos, originalPos, (Time.time - attackStartTime) / skillOD.skillPrepareTime);
		}
	}

	public void ActiveSkill(){
		
		if (mobData.stat.skill == SkillType.None)
			return;

		if(mobData.IsSkillEffected(SKillEffect.Silence))
			return;

		// A skill may interrupt a melee dash. attackStartPos is then re-recorded in local space
		// for the cast.
		if(fsm.ActiveStateName != "idle" && fsm.ActiveStateName != "meleeAttack")
			return;

		attackStartPos = mobAnchor.localPosition;
		attackStartTime = Time.time;
		fsm.SendEvent ("ATTACK_MAGIC");
	}

	public void OnMagicCast(){

		SkillOriginalData sd = SkillOriginalData.dict [mobData.stat.skill];

		// The prepare effect is parented to skillFxAnchor, so RemoveSkillEffect clears it along
		// with the other effects there.
		PoolManager.Pools ["effect"].Spawn (SkillOriginalData.dict[mobData.stat.skill].skillPrepareFx, skillFxAnchor.position, Quaternion.identity, skillFxAnchor);
		// DCAnimation schedules MagicActive to run once skillPrepareTime has passed.
		DCAnimation.AddWaitAnim (gameObject, sd.skillPrepareTime, MagicActive, false, true);
	}

	public void MagicActive() {
		// The cast may have been cancelled during the wait, for example by freeze or silence. In
		// that case the delayed call does nothing.
		if (fsm.ActiveStateName != "magicCast") {
			return;
		}
		
		if (GameControl.Instance.fsm.ActiveStateName != "battle"
		    && GameControl.Instance.fsm.ActiveStateName != "interview") {
			fsm.SendEvent ("CANCEL");
		}
		
		fsm.SendEvent ("NEXT");
	}
	
	public void OnMagicCast2(){

		SkillOriginalData sd = SkillOriginalData.dict [mobData.stat.skill];
		Transform t;
		// Enemy skills send an AttackEffect to one chosen party slot, or to every current party
		// member when isAll is set. Other skills send a BuffEffect to this mob, or to every mob in
		// the current swarm.
		if (sd.isEnemy) {
			if (sd.isAll) {

				GameData gd = DataClass.Instance.gameData;
				for (int ii = 0; ii < gd.currentParty.Count; ii++) {
					t = PoolManager.Pools ["effect"].Spawn (sd.skillExecuteFx, mobSprite.bounds.center, Quaternion.identity);
					t.GetComponent<AttackEffect> ().Init (this, gd.partyTeam.GetPartySlot (gd.currentParty[ii]));
				}
			} else {
				PartySlot slot = DataClass.Instance.gameData.ChoosePartyTarget ();
				t = PoolManager.Pools ["effect"].Spawn (sd.skillExecuteFx, mobSprite.bounds.center, Quaternion.identity);
				t.GetComponent<AttackEffect> ().Init (this, slot);
			}
		} else {
			if (sd.isAll) {

				GameData gd = DataClass.Instance.gameData;
				for (int ii = 0; ii < gd.currentMobSwarm.Count; ii++) {
					t = PoolManager.Pools ["effect"].Spawn (sd.skillExecuteFx, mobSprite.bounds.center, Quaternion.identity);
					t.GetComponent<BuffEffect> ().Init (this, gd.mobTeam.GetMobSlot (gd.currentMobSwarm [ii]));
				}
			} else {
				t = PoolManager.Pools ["effect"].Spawn (sd.skillExecuteFx, mobSprite.bounds.center, Quaternion.identity);
				t.GetComponent<BuffEffect> ().Init (this, this);
			}
		}
	}
	
	void OnSkillAdjust(SKillEffect skillEffect) {
		Transform t;
		switch (skillEffect) {
		// Freeze cancels whatever the FSM is doing. Silence below only interrupts a cast in
		// progress.
		case SKillEffect.Frieze:
			// Effects are parented to the anchors, so RemoveSkillFxPrefab can later find them by
			// name.
			t = PoolManager.Pools ["effect"].Spawn (skillFreeze, skillFxAnchor.position, Quaternion.identity, skillFxAnchor);
			fsm.SendEvent ("CANCEL");
			break;
		case SKillEffect.Silence:
			t = PoolManager.Pools ["effect"].Spawn (skillSilence, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
			t.localScale = Vector3.one;
			if (fsm.ActiveStateName == "magicCast") {
				fsm.SendEvent ("CANCEL");
			}
			break;
		case SKillEffect.DefDown:
			t = PoolManager.Pools ["effect"].Spawn (skillShieldBreak, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
			t.localScale = Vector3.one;
			break;
		case SKillEffect.AttDown:
			t = PoolManager.Pools ["effect"].Spawn (skillWeaponBreak, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
			t.localScale = Vector3.one;
			break;
		case SKillEffect.OPA:
			t = PoolManager.Pools ["effect"].Spawn (skillTarget, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
			t.localScale = Vector3.one;
			break;
		}
	}

	void OnSkillRelease(SKillEffect skillEffect) {
		switch (skillEffect) {
		case SKillEffect.Frieze:
			RemoveSkillFxPrefab(skillFreeze);
			break;
		case SKillEffect.Silence:
			RemoveSkillFxPrefab(skillSilence);
			break;
		case SKillEffect.DefDown:
			RemoveSkillFxPrefab(skillShieldBreak);
			break;
		case SKillEffect.AttDown:
			RemoveSkillFxPrefab(skillWeaponBreak);
			break;
		case SKillEffect.OPA:
			RemoveSkillFxPrefab(skillTarget);
			break;
		}
	}

	/// <summary>
	/// Removes the active children of both anchors whose names contain the prefab's name. Children
	/// with DCAnimateDespawn go through GameObjectProvider.QuitObject. All others are despawned
	/// straight to the "effect" pool.
	/// </summary>
	void RemoveSkillFxPrefab(GameObject effectPrefab) {
		if (skillFxAnchor != null) {
			// Walking the children from last to first keeps the remaining indices valid if a
			// despawn detaches a child.
			for (int ii=skillFxAnchor.childCount-1;ii>=0;ii--) {
				if (skillFxAnchor.GetChild (ii).name.IndexOf(effectPrefab.name) >= 0) {
					if(skillFxAnchor.GetChild(ii).gameObject.activeSelf) {
						if(skillFxAnchor.GetChild(ii).GetComponent<DCAnimateDespawn>() != null)
						{
							GameObjectProvider.Instance.QuitObject(skillFxAnchor.GetChild(ii).gameObject);
						} else {
							
							PoolManagerUtility.Despawn ("effect", skillFxAnchor.GetChild (ii), false);
						}
					}
				}
			}
		}
		if (skillFxAnchor2 != null) {
			for (int ii=skillFxAnchor2.childCount-1;ii>=0;ii--) {
				if (skillFxAnchor2.GetChild (ii).name.IndexOf(effectPrefab.name) >= 0) {
					if(skillFxAnchor2.GetChild(ii).gameObject.activeSelf) {
						if(skillFxAnchor2.GetChild(ii).GetComponent<DCAnimateDespawn>() != null)
						{
							GameObjectProvider.Instance.QuitObject(skillFxAnchor2.GetChild(ii).gameObject);
						} else {
							PoolManagerUtility.Despawn ("effect", skillFxAnchor2.GetChild (ii), false);
						}
					}
				}
			}
		}
	}
	/// <summary>
	/// Despawns every child of both anchors, whatever its type. Unlike RemoveSkillFxPrefab, it does
	/// not check for null anchors.
	/// </summary>
	void RemoveSkillEffect() {
		for (int ii=skillFxAnchor.childCount-1;ii>=0;ii--) {
			PoolManagerUtility.Despawn ("effect", skillFxAnchor.GetChild(ii), false);
		}
		for (int ii=skillFxAnchor2.childCount-1;ii>=0;ii--) {
			PoolManagerUtility.Despawn ("effect", skillFxAnchor2.GetChild(ii), false);
		}
	}
}
