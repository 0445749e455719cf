using System;

public enum BlessingType {
	None,
	ATK,
	DEF,
	CON,
	EXP,
	GoldCollect
}

[Serializable]
public class BlessingData {
	public BlessingType type;
	public int val;
	public int remainTurn;
	[NonSerialized]
	public DCAction<int> OnRemainTurnChange;

	public int RemainTurn {
		get {
			return remainTurn;
		}
		set {
			remainTurn = value;
			OnRemainTurnChange.doAction(remainTurn);
		}
	}
}
