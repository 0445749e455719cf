using System;
using System.Collections.Generic;

// unlockCond: key = a tower id (floor number to reach there) or a user flag, val = the value needed.
// unlockCost unlocks at once without the conditions.
[Serializable]
public class UnlockCondition {
	public List<DCStringIntPair> unlockCond;
	public DCCost unlockCost;

	public bool IsUnlockAvailable() {
		if (unlockCond == null) {
			return true;
		}
		UserData ud = DataClass.Instance.userData;
		foreach (DCStringIntPair cond in unlockCond) {
			TowerData tower = ud.towerData.Find(t => t.id == cond.key);
			if ((tower != null ? (int)tower.maxFloor + 1 : ud.GetFlag(cond.key)) < cond.val) {
				return false;
			}
		}
		return true;
	}
}
