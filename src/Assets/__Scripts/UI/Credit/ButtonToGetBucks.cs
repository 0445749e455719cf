/*
 * Adds gainDia diamonds to the user's DiaNum each time the button acts.
 */
using UnityEngine;

using CodeStage.AntiCheat.ObscuredTypes;

public class ButtonToGetBucks : DCButtonToAction
{
	public float costCredit;
	public int gainDia;
	
	public override void ButtonAct ()
	{
		DataClass.Instance.userData.DiaNum += gainDia;
	}
}
