/*
 * Drives the battle HUD belt, which holds one skill slot per current party member, the quick
 * potion slots, the retreat countdown and the auto-skill toggle. On enable it caches the main
 * PlayMaker FSM and the game data, hides the retreat and potion overlays, binds the slots and
 * shows the auto mark. The retreat button starts a counted float animation: each tick calls
 * UpdateRetreatTimer, and the end calls UpdateEndOfRetreatTimer, which sets gd.retreatFlag and
 * calls PlayerRetreat. While that flag stays set, Update keeps calling PlayerRetreat whenever the
 * FSM is outside the "battle" state. Refresh repeats the slot rebuild but leaves the overlays and
 * the auto mark alone.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleSkillBelt : MonoBehaviour
{
	public BattleSkillSlot[]	skillSlot;
	public QuickMenuSlot[]		quickSlot;
	public Text					potionNumText;
	public GameObject			potionListObject;
	public GameObject			retreatActiveObj;

	private PlayMakerFSM		mainFsm;
	private GameData			gd;

	private bool				retreatTimerIsStart;

	public GameObject			autoMarkObj;

	void OnEnable()
	{
		// Without DataClass nothing is bound. mainFsm then stays null, and Update treats that as a
		// signal to do nothing.
		if (DataClass.Instance == null)
		{
			return;
		}

		mainFsm = GameControl.Instance.fsm;
		gd = DataClass.Instance.gameData;

		retreatActiveObj.SetActive(false);
		potionListObject.SetActive(false);
		
		InitBelt();
		UpdateQuickPotion();

		autoMarkObj.SetActive(gd.autoSkill);
	}

	void Refresh()
	{
		InitBelt();
		UpdateQuickPotion();
	}

	public void EnableSlot()
	{
		for (int i = 0; i < skillSlot.Length; i++)
		{
			skillSlot[i].EnableSlot();
		}
	}

	public void DisableSlot()
	{

		for (int i = 0; i < skillSlot.Length; i++)
		{
			skillSlot[i].DisableSlot();
		}
	}

	private void	InitBelt()
	{
		GameData gd = DataClass.Instance.gameData;

		// Slots beyond the party size are hidden. For example, with 4 slots and a 3-member party,
		// slots 0 to 2 are shown and slot 3 is hidden.
		for (int i = 0; i < skillSlot.Length; i++)
		{
			if (i >= gd.currentParty.Count)
			{
				skillSlot[i].gameObject.SetActive(false);
			}
			else
			{
				skillSlot[i].gameObject.SetActive(true);
				skillSlot[i].Init(gd.currentParty[i]);
			}
		}
	}

	private void	UpdateQuickPotion()
	{
		UserData ud = DataClass.Instance.userData;
		// The label shows the total stacked count, while num below is the number of item entries
		// that get iterated.
		potionNumText.text = ud.ItemTotalOverrapCount(ItemCategory.Potion).ToString();

		int	num = ud.ItemCount(ItemCategory.Potion);

		// Every quick slot is cleared first so that a slot whose potion is gone shows empty. Each
		// owned potion then goes to the first slot whose fitItemId equals its id. A potion with no
		// matching slot is not shown.
		for (int i = 0; i < quickSlot.Length; i++) { quickSlot[i].Init(null); }
		for (int i = 0; i < num; i++)
		{
			ItemData item = ud.ItemAt(ItemCategory.Potion, i);
			for (int j = 0; j < quickSlot.Length; j++)
			{
				if (quickSlot[j].fitItemId == item.id)
				{
					quickSlot[j].Init(item);
					break;
				}
			}
		}
	}

	void UpdateRetreatTimer(float timer)
	{
		DCUtility.soundPopAtOrigin("beep", false);
		
		GameObject retreatMsg = GameObjectProvider.Instance.GetObject("retreatTimeMessage");
		if (retreatMsg == null)
		{
			return;
		}
		// The ticked value is doubled before display, so the first call with 1.5 shows 3.
		retreatMsg.GetComponent<RetreatTimeMessage>().Init(timer * 2f);
	}
	
	void UpdateEndOfRetreatTimer()
	{
		DCUtility.soundPopAtOrigin("beep", false);
		
		GameObject retreatMsg = GameObjectProvider.Instance.GetObject("retreatTimeMessage");
		if (retreatMsg == null)
		{
			return;
		}

		retreatMsg.SetActive(false);

		// Setting this flag lets Update retry PlayerRetreat once the FSM has left "battle".
		gd.retreatFlag = true;
		retreatTimerIsStart = false;
	
		
		GameControl.Instance.PlayerRetreat();
	}

	public void ButtonAct_Retreat()
	{
		// Prevents restarting the countdown while one is running. The flag is cleared only in
		// UpdateEndOfRetreatTimer.
		if (retreatTimerIsStart)
		{
			return;
		}

		retreatActiveObj.SetActive(true);

		// Any running animation on this object is stopped first, so the countdown is the only
		// thing driving these callbacks.
		DCAnimation.Stop (gameObject);
		
		retreatTimerIsStart = true;
		
		// Called once directly so the first beep and message appear at once, instead of waiting
		// for the animation's first tick.
		UpdateRetreatTimer(1.5f);
		DCAnimation.AddCountFloatAnim (gameObject, 1.5f, 0f, 3, 1.5f, UpdateRetreatTimer, UpdateEndOfRetreatTimer, true);
	}

	public void ButtonAct_TogglePotion()
	{
		if (!potionListObject.activeSelf)
		{
			GameObjectProvider.Instance.StartupObject(potionListObject, null);
		}
		else
		{
			GameObjectProvider.Instance.QuitObject(potionListObject);
		}
	}

	public void ButtonAct_Auto()
	{
		// Flips the shared gd.autoSkill. Every BattleSkillSlot reads this flag each frame to
		// decide whether to fire its skill automatically.
		gd.autoSkill = !gd.autoSkill;
		autoMarkObj.SetActive(gd.autoSkill);
	}

	void	Update()
	{
		if (mainFsm == null)
		{
			return;
		}

		// Runs once per frame for as long as the flag stays set and the state is not "battle".
		if (gd.retreatFlag && mainFsm.ActiveStateName != "battle")
		{
			GameControl.Instance.PlayerRetreat();
		}
	}
}
