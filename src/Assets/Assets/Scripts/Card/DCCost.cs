/*
 * Holds a price as a currency type and an amount kept in an ObscuredInt, makes discounted copies
 * of it, and renders it as Unity rich-text color markup. Free and notAvailable print fixed text
 * and ignore the amount, while gold and dia print prefix, amount, a G or D mark and postfix.
 */
using System;
using UnityEngine;

[Serializable]
public class DCCost {
    public DCCostType type;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt amount;

    public DCCost() {
        type = DCCostType.gold;
        amount = 0;
    }

    public DCCost(DCCostType cType, int amt = 0) {
        type = cType;
        amount = amt;
    }

    /// <summary>
    /// p is the fraction taken off and the result is rounded up, so amount 99 with p 0.5 gives
    /// 49.5, which becomes 50.
    /// </summary>
    public DCCost GetSaleCost(float p) {
        return new DCCost(type, Mathf.CeilToInt((int) amount * (1f - p)));
    }

    public string ToString(string prefix = "", string postfix = "") {
        switch (type) {
            case DCCostType.free:
                return "Free";
            case DCCostType.notAvailable:
                return "Not available";
            case DCCostType.gold:
                return string.Format("<color=#ffdd00>{0}{1} G{2}</color>", prefix, amount, postfix);
            case DCCostType.dia:
                return string.Format("<color=#00ffdd>{0}{1} D{2}</color>", prefix, amount, postfix);
        }
        // Any type without a case here returns an empty string.
        return string.Empty;
    }

    public string ToString(int limitCost, string prefix = "", string postfix = "") {
        switch (type) {
            case DCCostType.free:
                return "Free";
            case DCCostType.notAvailable:
                return "Not available";
            case DCCostType.gold:
                // Only amounts strictly above limitCost go through DCUtility.intToSimple; an
                // amount equal to the limit prints as is.
                if (amount > limitCost)
                {
                    return string.Format("<color=#ffdd00>{0}{1} G{2}</color>", prefix, DCUtility.intToSimple(amount, true), postfix);
                }
                else
                {
                    return string.Format("<color=#ffdd00>{0}{1} G{2}</color>", prefix, amount, postfix);
                }
            case DCCostType.dia:
                if (amount > limitCost)
                {
                    return string.Format("<color=#00ffdd>{0}{1} D{2}</color>", prefix, DCUtility.intToSimple(amount, true), postfix);
                }
                else
                {
                    return string.Format("<color=#00ffdd>{0}{1} D{2}</color>", prefix, amount, postfix);
                }
        }
        return string.Empty;
    }
}
