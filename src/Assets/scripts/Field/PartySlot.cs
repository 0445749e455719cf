/*
 * Runs one party member's slot on the battle field. Init binds the slot to a CharData, subscribes
 * to its hp, exp, level and skill events, and redraws gauges, level text and status effects. Each
 * frame Update reads the PlayMakerFSM state: it starts an attack when the randomized timer runs
 * out, and it moves the sprite anchor toward a target during a melee dash or back home during a
 * cast. The public callbacks OnMeleeAttack2, OnRangeAttack, OnMagicCast and OnMagicCast2 spawn
 * pooled effects, and their AttackEffect or BuffEffect components take it from there. Status
 * visuals are pooled children of two anchors, matched by prefab name so each shows once.
 */
using UnityEngine;
using UnityEngine.UI;

public class PartySlot : MonoBehaviour
{
	public GameObject activator;
	public SpriteRenderer playerSprite;
	[HideInNormalInspector]
	public Transform playerAnchor;
	/// <summary>
	/// Rest local position of the sprite, captured once in Start.
	/// </summary>
	Vector3 originalPos;
	public Transform hpGauge;
	public Transform expGauge;
	public GameObject leaderMarkObj;
	public Text lvText;

	public Animator anim;
	public PlayMakerFSM fsm;
	public Transform skillFxAnchor;
	public Transform skillFxAnchor2;

	BoxCollider2D hitCollider;
	[HideInNormalInspector]
	public CharData charData;

	/// <summary>
	/// -1 means no hp has been seen yet, so the first UpdateHp after Init or OnEnable can never
	/// count as a heal.
	/// </summary>
	int oldHp = -1;
	/// <summary>
	/// Stat snapshot taken at Init and after each shown level-up. UpdateLv reports gains as the
	/// difference from it.
	/// </summary>
	CharStat oldStat;

	/// <summary>
	/// Chosen in Attack and read by the dash in Update and by the melee and range effect spawners.
	/// </summary>
	MobSlot attackTarget;
	MobData attackTargetData;

	SkillOriginalData skillOD;

	/// <summary>
	/// Seconds the melee dash takes to cover a third of the distance to the target.
	/// </summary>
	public float meleeDashDuration = 0.2f;

	float attackStartTime;
	Vector3 attackStartPos;
	/// <summary>
	/// Absolute Time.time at which the next attack may fire, not an interval.
	/// </summary>
	float nextAttackTime;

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
	GameObject healEffect;
	GameObject attackAxe;
	GameObject attackArrow;
	GameObject attackSword;
	GameObject attackSpear;
	GameObject attackGunCannon;
	GameObject attackStaff;
	GameObject attackFist;

	GameObject skillFreeze;
	GameObject skillSilence;
	GameObject skillShieldBreak;
	GameObject skillWeaponBreak;
	GameObject skillTarget;
	GameObject skillTaunt;
	GameObject skillLeadership;
	GameObject skillWarcry;
	GameObject skillVampire;

	/// <summary>
	/// Set when the attack timer expires outside battle and interview. The first expiry after a
	/// fight resumes is then spent clearing it rather than attacking.
	/// </summary>
	bool isNotBattleTime = false;
	GameData gd;
	MainCamControl camControl;

	void Start()
	{
		playerAnchor = playerSprite.transform;
		originalPos = playerSprite.transform.localPosition;
	}

	void OnEnable()
	{
		// Stops any leftover wait animations, so a recycled slot does not fire an old MagicActive
		// callback.
		DCAnimation.Stop(gameObject);

		hitCollider = GetComponent<BoxCollider2D>();
		damageEffect = GameObjectProvider.Instance.GetPrefabObject("damageEffect");
		damageNum = GameObjectProvider.Instance.GetPrefabObject("damageNum");
		damageCriticalNum = GameObjectProvider.Instance.GetPrefabObject("damageCriticalNum");
		damageHillNum = GameObjectProvider.Instance.GetPrefabObject("healNum");
		damageDefenseNum = GameObjectProvider.Instance.GetPrefabObject("damageDefenseNum");
		deathEffect = GameObjectProvider.Instance.GetPrefabObject("deathEffect");
		avoidEffect = GameObjectProvider.Instance.GetPrefabObject("avoidEffect");
		coinDrop = GameObjectProvider.Instance.GetPrefabObject("coinDrop");
		hitLine = GameObjectProvider.Instance.GetPrefabObject("hitLine");
		dialogueBalloon = GameObjectProvider.Instance.GetPrefabObject("wordBalloon");
		healEffect = GameObjectProvider.Instance.GetPrefabObject("healEffect");
		attackAxe = GameObjectProvider.Instance.GetPrefabObject("attakEffect-axe");
		attackArrow = GameObjectProvider.Instance.GetPrefabObject("attakEffect-arrow");
		attackSword = GameObjectProvider.Instance.GetPrefabObject("attakEffect-sword");
		attackSpear = GameObjectProvider.Instance.GetPrefabObject("attakEffect-spear");
		attackGunCannon = GameObjectProvider.Instance.GetPrefabObject("attakEffect-gunCannon");
		attackStaff = GameObjectProvider.Instance.GetPrefabObject("attakEffect-staff");
		attackFist = GameObjectProvider.Instance.GetPrefabObject("attakEffect-fist");
		skillFreeze = GameObjectProvider.Instance.GetPrefabObject("ptc-freeze");
		skillSilence = GameObjectProvider.Instance.GetPrefabObject("ptc-silence");
		skillShieldBreak = GameObjectProvider.Instance.GetPrefabObject("ptc-sBreaker");
		skillWeaponBreak = GameObjectProvider.Instance.GetPrefabObject("ptc-wBreaker");
		skillTaunt = GameObjectProvider.Instance.GetPrefabObject("ptc-taunt");
		skillTarget = GameObjectProvider.Instance.GetPrefabObject("ptc-target");
		skillLeadership = GameObjectProvider.Instance.GetPrefabObject("ptc-leadership");
		skillWarcry = GameObjectProvider.Instance.GetPrefabObject("ptc-warcry");
		skillVampire = GameObjectProvider.Instance.GetPrefabObject("ptc-vampire");

		fieldUIAnchor = GameObject.FindGameObjectWithTag("FieldUIAnchor");
		camControl = FindObjectOfType<MainCamControl>();
		// Reset so the first hp update after re-enabling does not spawn a heal effect.
		oldHp = -1;
		gd = DataClass.Instance.gameData;
	}

	void OnDisable()
	{
		// Unsubscribing here keeps a disabled slot from reacting to a character it no longer
		// shows, and clearing charData makes Update return early.
		if(charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHp;
			charData.OnExpChange.OnAction -= UpdateExp;
			charData.OnLevelChange.OnAction -= UpdateLv;
			charData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			charData.OnSkillReleased.OnAction -= OnSkillRelease;
			charData = null;
		}
		RemoveSkillEffect();
	}

	public void Init(CharData data)
	{
		// Detaches from the previous character before switching. A null data hides the slot and
		// leaves it unbound.
		if(charData != data && charData != null)
		{
			charData.OnCurrentHpChange.OnAction -= UpdateHp;
			charData.OnExpChange.OnAction -= UpdateExp;
			charData.OnLevelChange.OnAction -= UpdateLv;
			charData.OnSkillAdjusted.OnAction -= OnSkillAdjust;
			charData.OnSkillReleased.OnAction -= OnSkillRelease;
		}
		if(data == null)
		{
			gameObject.SetActive(false);
			return;
		}

		charData = data;
		// Old status visuals are cleared first, then the new character's active effects are
		// redrawn.
		RemoveSkillEffect();
		DisplayAllEffect();

		oldHp = -1;
		// Stays null for characters without a skill. The magicCast branch of Update reads
		// skillPrepareTime from it.
		skillOD = charData.stat.skill == SkillType.None ? null : SkillOriginalData.dict[charData.stat.skill];
		DCAnimation.Stop(gameObject);
		fsm.SendEvent("START");
		// A deep copy, so later stat changes on charData cannot alter the snapshot used for
		// level-up deltas.
		oldStat = DCUtility.DeepCopy(charData.stat);
		charData.OnCurrentHpChange.OnAction += UpdateHp;
		charData.OnExpChange.OnAction += UpdateExp;
		charData.OnLevelChange.OnAction += UpdateLv;
		charData.OnSkillAdjusted.OnAction += OnSkillAdjust;
		charData.OnSkillReleased.OnAction += OnSkillRelease;

		// Draws both gauges right away. oldHp is -1 at this point, so no heal effect spawns.
		UpdateHp(charData.CurrentHp);
		UpdateExp(charData.Exp);
		// The leader mark is shown only when this character is the first entry in the user's
		// character list.
		leaderMarkObj.SetActive(DataClass.Instance.userData.charData[0] == charData);
		// Level is stored zero-based and displayed one higher, so Level 0 shows "1".
		lvText.text = (charData.Level+1).ToString();
		gameObject.SetActive(true);
		if(anim != null)
		{
			anim.Play("idle");
		}

		playerSprite.sprite = charData.GetOriginal().fullBodySprite;
		nextAttackTime = GetNextAttackTime();
	}
	
	/// <summary>
	/// Base interval is 60 / spd seconds, scaled by a random factor from 0.5 to 1.5, then added to
	/// Time.time. For example, spd 30 gives 2 s, so the next attack lands 1 to 3 s ahead. With
	/// SpdUp at magnitude 20 the bonus is ceil(30*20/100) = 6, giving 60/36 ≈ 1.67 s before
	/// scaling. SpdUp is checked first, so SpdDown is ignored while both are active. A missing
	/// character returns -1, which is already in the past.
	/// </summary>
	float GetNextAttackTime()
	{
		if(charData == null)
		{
			return -1;
		}
		if(charData.IsSkillEffected(SKillEffect.SpdUp))
		{
			int spdUp = Mathf.CeilToInt(charData.stat.spd * charData.GetSkillMagnitude(SKillEffect.SpdUp) / 100.0f);
			return 60.0f / (charData.stat.spd + spdUp) * Random.Range(0.5f, 1.5f)+ Time.time;
		}
		else if(charData.IsSkillEffected(SKillEffect.SpdDown))
		{
			int spdDown = Mathf.CeilToInt(charData.stat.spd * charData.GetSkillMagnitude(SKillEffect.SpdDown) / 100.0f);
			return 60.0f / (charData.stat.spd - spdDown) * Random.Range(0.5f, 1.5f)+ Time.time;
		}
		return 60.0f / charData.stat.spd * Random.Range(0.5f, 1.5f)+ Time.time;
	}

	void GetExp(int exp)
	{
		if(charData == null)
		{
			return;
		}
		charData.Exp += exp;
	}

	public void GetDamage(int damage = 0, int damageType = 0, MobSlot slot = null)
	{
		// Hits only land while the game FSM is in battle or interview. Dead characters take no
		// further damage.
		if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview")
		{
			return;
		}

		if(charData == null || charData.CurrentHp == 0)
		{
			return;
		}
		Vector3 pos = DCUtility.getRandomPosFromSprite(playerSprite);
		// A positive damage shows a number styled by damageType, plays the hurt animation and
		// lowers hp. Zero or less shows the avoid effect instead.
		if(damage > 0)
		{
			GameObject prefab = null;
			switch(damageType)
			{
			case (int)AttackCritical.Block:
				prefab = damageDefenseNum;
				DCUtility.soundPopAtOrigin("hit", Random.Range(0.7f, 0.9f));
				break;
			case (int)AttackCritical.Normal:
				prefab = damageNum;
				DCUtility.soundPopAtOrigin("hit", Random.Range(0.7f, 0.9f));
				break;
			case (int)AttackCritical.Critical:
				prefab = damageCriticalNum;
				DCUtility.soundPopAtOrigin("critical", Random.Range(0.7f, 0.9f));
				break;
			}
			Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(prefab, transform.position + Vector3.up * 3.0f, Quaternion.identity, fieldUIAnchor.transform);
			fx.localScale = Vector3.one;
			fx.GetComponent<DamageNum>().Init(damage);
			anim.Play("damage", -1, 0.0f);
			charData.CurrentHp -= damage;
		}
		else
		{
			PathologicalGames.PoolManager.Pools["effect"].Spawn(avoidEffect, pos, Quaternion.identity, fieldUIAnchor.transform);
		}
		// Roughly a 10% chance of a speech balloon. The integer Random.Range(1,6) picks one of
		// five keys, numbered 1 to 5.
		if(Random.Range(0,100) < 10)
		{
			Transform effect = PathologicalGames.PoolManager.Pools["effect"].Spawn(dialogueBalloon, pos, Quaternion.identity, transform.parent);
			if(GameControl.Instance.fsm.ActiveStateName == "interview")
			{
				effect.GetComponent<WordBalloon>().Init(Localization.Get("iscream"+Random.Range(1,6)), Color.white, Color.red);
			}
			else
			{
				effect.GetComponent<WordBalloon>().Init(Localization.Get("conv-s"+Random.Range(1,6)), Color.white, Color.red);
			}
		}
	}

	public void GetHeal(int hill)
	{
		// A dead character cannot be healed. The heal number spawns above the slot, like damage
		// numbers.
		if(charData.CurrentHp == 0)
		{
			return;
		}
		Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(damageHillNum, transform.position + Vector3.up * 3.0f, Quaternion.identity, fieldUIAnchor.transform);
		fx.localScale = Vector3.one;
		fx.GetComponent<DamageNum>().Init(hill);
		anim.Play("damage", -1, 0.0f);
		charData.CurrentHp += hill;
	}

	void UpdateHp(int hp)
	{
		// The heal burst appears only for a rise larger than a tenth of max hp. With finalStat.hp
		// 200 the threshold is 20, so going from 100 to 125 spawns it and 100 to 115 does not.
		if(oldHp != -1 && hp > oldHp && (hp - oldHp) > charData.finalStat.hp/10.0f)
		{
			PathologicalGames.PoolManager.Pools["effect"].Spawn(healEffect, transform.position, Quaternion.identity);
		}
		// The gauge's x scale is the hp fraction, capped at 1 so overheal cannot overflow the bar.
		hpGauge.localScale = new Vector3(Mathf.Min(1, ((float)hp / (int)charData.finalStat.hp)), 1, 1);
		if(hp == 0)
		{
			// dead event here
			activator.SendMessage("CharDead", this);
		}
		oldHp = hp;
	}

	void UpdateExp(int exp)
	{
		AppData ad = DataClass.Instance.appData;
		// Fills the bar with exp as a fraction of the exp required at the current level, capped at
		// 1.
		expGauge.localScale = new Vector3(Mathf.Min(1, (float)exp / ad.reqExpAtLevel.Evaluate(charData.Level)), 1, 1);
	}

	void UpdateLv(int level)
	{
		lvText.text = (level+1).ToString();
		// The leader gets no level-up toast. Any early return here also skips refreshing oldStat,
		// so the next toast shows the gains of several levels.
		if(charData == DataClass.Instance.userData.charData[0])
		{
			return;
		}
		ToasterMessage tm = FindObjectOfType<ToasterMessage>();
		if(tm == null)
		{
			return;
		}
		GameObject obj = GameObjectProvider.Instance.InstancePrefab("simpleLevelUp", null, tm.storeAnchor.gameObject);
		if(obj == null)
		{
			return;
		}
		// Stat gains are shown as the current atk, def and con minus the values in the last
		// snapshot.
		obj.GetComponent<SimpleLevelUp>().Init(charData,(int)charData.stat.atk - (int)oldStat.atk, (int)charData.stat.def - (int)oldStat.def, (int)charData.stat.con - (int)oldStat.con);
		tm.SetObject(obj.transform);
		oldStat = DCUtility.DeepCopy(charData.stat);
	}

	public void Attack()
	{
		// The timer is rescheduled before the guards, so every refused attack still waits a full
		// new interval.
		nextAttackTime = GetNextAttackTime();
		if(charData.currentHp == 0)
		{
			return;
		}
		if(gd.mobTeam == null || gd.mobTeam.mobSlot == null || gd.currentMobSwarm == null || gd.currentMobSwarm.Count <= 0)
		{
			return;
		}
		if(charData.IsSkillEffected(SKillEffect.Frieze))
		{
			return;
		}

		// Attacks start only from the idle FSM state, so an ongoing attack or cast is never
		// interrupted.
		if(fsm.ActiveStateName != "idle")
		{
			return;
		}
		anim.Play("attack", -1, 0.0f);

		if(Random.Range(0, 100) < 10 && GameControl.Instance.fsm.ActiveStateName == "battle")
		{
			Transform effect = PathologicalGames.PoolManager.Pools["effect"].Spawn(dialogueBalloon, transform.position + Vector3.up * 4.0f, Quaternion.identity, transform.parent);
			effect.GetComponent<WordBalloon>().Init(Localization.Get("conv-a"+Random.Range(1,6)), Color.black, Color.white);
		}

		attackTarget = gd.ChooseMobTarget();
		attackTargetData = attackTarget.mobData;

		// Stored as a world position, which matches the world-space lerp in the meleeAttack branch
		// of Update.
		attackStartPos = playerAnchor.position;

		attackStartTime = Time.time;

		// Unarmed characters dash in, as do sword, mace, axe and spear users. Bow, staff and gun
		// users attack from range. Any other item type sends no event and the FSM stays idle.
		if(charData.atkItem.IsNullOrEmpty())
		{
			fsm.SendEvent("ATTACK_MELEE");
		}
		else
		{
			switch(charData.atkItem.itemType)
			{
			case ItemType.Sword:
			case ItemType.Mace:
			case ItemType.Axe:
			case ItemType.Spear:
				fsm.SendEvent("ATTACK_MELEE");
				break;
			case ItemType.Bow:
			case ItemType.Staff:
			case ItemType.GunCannon:
				fsm.SendEvent("ATTACK_RANGE");
				break;
			}
		}
	}

	/// <summary>
	/// Used when the turn is passed: it only pushes the timer forward.
	/// </summary>
	public void SkipAttack()
	{
		nextAttackTime = GetNextAttackTime();
	}

	public void OnMeleeAttack2()
	{
		// Fist is the default for unarmed or unmatched items. Staff reuses the axe effect and mace
		// reuses the spear effect.
		GameObject prefab = attackFist;
		if(!charData.atkItem.IsNullOrEmpty())
		{
			switch(charData.atkItem.itemType)
			{
			case ItemType.Axe:
				prefab = attackAxe;
				break;
			case ItemType.Mace:
			case ItemType.Spear:
				prefab = attackSpear;
				break;
			case ItemType.Staff:
				prefab = attackAxe;
				break;
			case ItemType.Sword:
				prefab = attackSword;
				break;
			}
		}
		// Spawned 2 units left of the target sprite's center. The AttackEffect receives both this
		// slot and the target.
		var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(prefab, attackTarget.mobSprite.bounds.center + new Vector3(-2,0,0), Quaternion.identity);
		fx.GetComponent<AttackEffect>().Init(this, attackTarget);
	}

	public void OnRangeAttack()
	{
		// Arrow is the fallback for any item type not listed. The projectile starts from this
		// character's sprite center.
		GameObject prefab = attackArrow;
		switch(charData.atkItem.itemType)
		{
		case ItemType.Bow:
			prefab = attackArrow;
			break;
		case ItemType.GunCannon:
			prefab = attackGunCannon;
			break;
		case ItemType.Staff:
			prefab = attackStaff;
			break;
		}
		var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(prefab, playerSprite.bounds.center, Quaternion.identity);
		fx.GetComponent<AttackEffect>().Init(this, attackTarget);
	}

	void Update()
	{
		if(charData == null)
		{
			return;
		}

		// Skill timers advance every frame, whatever state the FSM is in.
		charData.SkillTimeCheck();

		// && binds tighter than ||, so this branch runs when the slot is idle, or when the game is
		// in neither battle nor interview.
		if(fsm.ActiveStateName == "idle" || GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview")
		{
			// Eases back home at rate 10*deltaTime, which undoes any leftover dash or cast offset.
			playerAnchor.localPosition = Vector3.Lerp(playerAnchor.localPosition, originalPos, 10.0f * Time.deltaTime);

			if(Time.time > nextAttackTime)
			{
				if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview")
				{
					isNotBattleTime = true;
					return;
				}
				else if(isNotBattleTime)
				{
					isNotBattleTime = false;
					return;
				}

				// attack
				Attack();
			}
		}
		else if(fsm.ActiveStateName == "meleeAttack")
		{
			// The dash is cancelled when the target was deactivated, has no data or is already
			// dead.
			if(!attackTarget.gameObject.activeSelf || attackTargetData == null || attackTargetData.CurrentHp <= 0)
			{
				fsm.SendEvent("CANCEL");
				return;
			}
			// Moves from the start point to one third of the way to the target over
			// meleeDashDuration. With the default 0.2 s, at 0.1 s the anchor is halfway there,
			// which is one sixth of the full distance. Vector3.Lerp clamps t at 1, so it never
			// overshoots.
			playerAnchor.position = Vector3.Lerp(attackStartPos, (attackTarget.mobAnchor.position - attackStartPos)/3.0f + attackStartPos, (Time.time - attackStartTime) / meleeDashDuration);
			if(Time.time > attackStartTime + meleeDashDuration)
			{
				fsm.SendEvent("NEXT");
			}
		}
		else if(fsm.ActiveStateName == "meleeAttack2")
		{
			// Holds the dash end point while the strike plays.
			playerAnchor.position = (attackTarget.mobAnchor.position - attackStartPos)/3.0f + attackStartPos;
		}
		else if(fsm.ActiveStateName == "magicCast")
		{
			// attackStartPos is a local position here because ActiveSkill stores localPosition.
			// The anchor glides home over the skill's prepare time.
			playerAnchor.localPosition = Vector3.Lerp(attackStartPos, originalPos, (Time.time - attackStartTime) / skillOD.skillPrepareTime);
		}
	}

	/// <summary>
	/// Returns true only when a cast actually starts. A cast may interrupt a melee dash but not a
	/// range attack or another cast. Freeze and silence both block it.
	/// </summary>
	public bool ActiveSkill()
	{
		if(charData.stat.skill == SkillType.None)
		{
			return false;
		}
		if(fsm.ActiveStateName != "idle" && fsm.ActiveStateName != "meleeAttack")
		{
			return false;
		}
		if(charData.IsSkillEffected(SKillEffect.Frieze) || charData.IsSkillEffected(SKillEffect.Silence))
		{
			return false;
		}

		attackStartPos = playerAnchor.localPosition;
		attackStartTime = Time.time;
		charData.ActiveSkill();
		fsm.SendEvent("ATTACK_MAGIC");
		DCUtility.soundPopAtOrigin("cast");
		return true;
	}

	public void OnMagicCast()
	{
		SkillOriginalData skill = SkillOriginalData.dict[charData.stat.skill];

		// The prepare effect is parented to skillFxAnchor so it follows the sprite, then
		// MagicActive runs after skillPrepareTime.
		PathologicalGames.PoolManager.Pools["effect"].Spawn(SkillOriginalData.dict[charData.stat.skill].skillPrepareFx, skillFxAnchor.position, Quaternion.identity, skillFxAnchor);

		DCAnimation.AddWaitAnim(gameObject, skill.skillPrepareTime, MagicActive, false, true);
	}

	public void MagicActive()
	{
		// Does nothing if the FSM already left magicCast, for example after a freeze or silence
		// sent CANCEL.
		if(fsm.ActiveStateName != "magicCast")
		{
			return;
		}
		if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview")
		{
			fsm.SendEvent("CANCEL");
		}
		fsm.SendEvent("NEXT");
	}

	public void OnMagicCast2()
	{
		SkillOriginalData skill = SkillOriginalData.dict[charData.stat.skill];

		DCUtility.soundPopAtOrigin("fly");

		// Enemy skills send one AttackEffect per mob in the current swarm, or one at a chosen
		// target. Ally skills send one BuffEffect per party member, or one at this slot.
		if(skill.isEnemy)
		{
			if(skill.isAll)
			{
				GameData data = DataClass.Instance.gameData;
				for(int i = 0; i < data.currentMobSwarm.Count; i++)
				{
					Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skill.skillExecuteFx, playerSprite.bounds.center, Quaternion.identity);
					fx.GetComponent<AttackEffect>().Init(this, data.mobTeam.GetMobSlot(data.currentMobSwarm[i]));
				}
			}
			else
			{
				MobSlot target = DataClass.Instance.gameData.ChooseMobTarget();
				Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skill.skillExecuteFx, playerSprite.bounds.center, Quaternion.identity);
				fx.GetComponent<AttackEffect>().Init(this, target);
			}
		}
		else
		{
			if(skill.isAll)
			{
				GameData data = DataClass.Instance.gameData;
				for(int i = 0; i < data.currentParty.Count; i++)
				{
					Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skill.skillExecuteFx, playerSprite.bounds.center, Quaternion.identity);
					fx.GetComponent<BuffEffect>().Init(this, data.partyTeam.GetPartySlot(data.currentParty[i]));
				}
			}
			else
			{
				Transform fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skill.skillExecuteFx, playerSprite.bounds.center, Quaternion.identity);
				fx.GetComponent<BuffEffect>().Init(this, this);
			}
		}
	}

	/// <summary>
	/// Walks children from last to first so despawning during the loop cannot skip any index.
	/// </summary>
	void RemoveSkillEffect() 
	{
		for(int i = skillFxAnchor.childCount - 1; i >= 0; i--)
		{
			PoolManagerUtility.Despawn("effect", skillFxAnchor.GetChild(i));
		}
		for(int i = skillFxAnchor2.childCount - 1; i >= 0; i--)
		{
			PoolManagerUtility.Despawn("effect", skillFxAnchor2.GetChild(i));
		}
	}

	void DisplayAllEffect()
	{
		if(charData == null)
		{
			return;
		}
		if(charData.skillEffeced == null)
		{
			return;
		}
		// Replays every active effect through OnSkillAdjust, so a newly bound character shows its
		// statuses. A freeze here also sends CANCEL.
		for(int i = 0; i < charData.skillEffeced.Count; i++)
		{
			OnSkillAdjust(charData.skillEffeced[i].skillEffect);
		}
	}

	void OnSkillAdjust(SKillEffect skillEffect)
	{
		// Status visuals are spawned only during battle or interview.
		if(GameControl.Instance.fsm.ActiveStateName != "battle" && GameControl.Instance.fsm.ActiveStateName != "interview")
		{
			return;
		}

		switch(skillEffect)
		{
		// Freeze uses the main anchor and cancels whatever the FSM is doing. Silence cancels only
		// a cast in progress. All other effects only add a visual on the second anchor.
		case SKillEffect.Frieze:
			if(!IsExistSkillFxPrefab(skillFreeze))
			{
				PathologicalGames.PoolManager.Pools["effect"].Spawn(skillFreeze, skillFxAnchor.position, Quaternion.identity, skillFxAnchor);
			}
			
			fsm.SendEvent("CANCEL");
			break;
		case SKillEffect.Silence:
			if(!IsExistSkillFxPrefab(skillSilence))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillSilence, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			if(fsm.ActiveStateName == "magicCast")
			{
				fsm.SendEvent("CANCEL");
			}
			break;
		case SKillEffect.DefDown:
			if(!IsExistSkillFxPrefab(skillShieldBreak))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillShieldBreak, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.AttDown:
			if(!IsExistSkillFxPrefab(skillWeaponBreak))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillWeaponBreak, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.OPA:
			if(!IsExistSkillFxPrefab(skillTarget))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillTarget, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.Taunt:
			if(!IsExistSkillFxPrefab(skillTaunt))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillTaunt, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.SpdUp:
			if(!IsExistSkillFxPrefab(skillLeadership))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillLeadership, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.AttUp:
			if(!IsExistSkillFxPrefab(skillWarcry))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillWarcry, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		case SKillEffect.AttHill:
			if(!IsExistSkillFxPrefab(skillVampire))
			{
				var fx = PathologicalGames.PoolManager.Pools["effect"].Spawn(skillVampire, skillFxAnchor2.position, Quaternion.identity, skillFxAnchor2);
				fx.localScale = Vector3.one;
			}
			break;
		}
	}

	/// <summary>
	/// Each released effect removes the same prefab that OnSkillAdjust spawned for it.
	/// </summary>
	void OnSkillRelease(SKillEffect skillEffect)
	{
		switch(skillEffect)
		{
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
		case SKillEffect.Taunt:
			RemoveSkillFxPrefab(skillTaunt);
			break;
		case SKillEffect.SpdUp:
			RemoveSkillFxPrefab(skillLeadership);
			break;
		case SKillEffect.AttUp:
			RemoveSkillFxPrefab(skillWarcry);
			break;
		case SKillEffect.AttHill:
			RemoveSkillFxPrefab(skillVampire);
			break;
		}
	}

	void RemoveSkillFxPrefab(GameObject effectPrefab)
	{
		for(int i = skillFxAnchor.childCount - 1; i >= 0; i--)
		{
			// Children are matched when their name contains the prefab's name, and only active
			// ones count. Those with DCAnimateDespawn go to QuitObject. The others are despawned
			// straight to the effect pool.
			if(skillFxAnchor.GetChild(i).name.IndexOf(effectPrefab.name) >= 0 && skillFxAnchor.GetChild(i).gameObject.activeSelf)
			{
				if(skillFxAnchor.GetChild(i).GetComponent<DCAnimateDespawn>() != null)
				{
					GameObjectProvider.Instance.QuitObject(skillFxAnchor.GetChild(i).gameObject);
				}
				else
				{
					PoolManagerUtility.Despawn("effect", skillFxAnchor.GetChild(i));
				}
			}
		}
		for(int i = skillFxAnchor2.childCount - 1; i >= 0; i--)
		{
			if(skillFxAnchor2.GetChild(i).name.IndexOf(effectPrefab.name) >= 0 && skillFxAnchor2.GetChild(i).gameObject.activeSelf)
			{
				if(skillFxAnchor2.GetChild(i).GetComponent<DCAnimateDespawn>() != null)
				{
					GameObjectProvider.Instance.QuitObject(skillFxAnchor2.GetChild(i).gameObject);
				}
				else
				{
					PoolManagerUtility.Despawn("effect", skillFxAnchor2.GetChild(i));
				}
			}
		}
	}

	/// <summary>
	/// Uses the same name-substring and active checks as removal. A null anchor is skipped rather
	/// than searched.
	/// </summary>
	bool IsExistSkillFxPrefab(GameObject effectPrefab)
	{
		if(skillFxAnchor != null)
		{
			for(int i = skillFxAnchor.childCount - 1; i >= 0; i--)
			{
				if(skillFxAnchor.GetChild(i).name.IndexOf(effectPrefab.name) >= 0 && skillFxAnchor.GetChild(i).gameObject.activeSelf)
				{
					return true;
				}
			}
		}
		if(skillFxAnchor2 != null)
		{
			for(int i = skillFxAnchor2.childCount - 1; i >= 0; i--)
			{
				if(skillFxAnchor2.GetChild(i).name.IndexOf(effectPrefab.name) >= 0 && skillFxAnchor2.GetChild(i).gameObject.activeSelf)
				{
					return true;
				}
			}
		}
		return false;
	}
}
