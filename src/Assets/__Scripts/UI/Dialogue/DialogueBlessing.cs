using UnityEngine;

public class DialogueBlessing : MonoBehaviour {
	public UnityEngine.UI.Text blessingText;
	
	public void Init(BlessingType blessingType, int val)
	{
		// EXP and GoldCollect are shown as multipliers ("x val"). Other types are shown as
		// additions ("+val").
		if(blessingType == BlessingType.EXP || blessingType == BlessingType.GoldCollect)
		{
			blessingText.text = string.Format("{0}, {1} x {2}", Localization.Get("during20battle"), Localization.Get(blessingType.ToString()), val);
		}
		else
		{
			blessingText.text = string.Format("{0}, {1}+{2}", Localization.Get("during20battle"), Localization.Get(blessingType.ToString()), val);
		}
	}
}
