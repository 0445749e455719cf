using UnityEngine;

using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;

/// <summary>
/// Like ObsInt, but the setter clamps to [lowLimit, highLimit]. Both limits default to 0, so an
/// unset range clamps every value to 0.
/// </summary>
public struct ObsIntRange {

    #region value

    ObscuredInt val;

    #endregion

    #region lowLimit

    public int lowLimit;

    #endregion

    #region highLimit

    public int highLimit;

    #endregion

    event Action<int> onAction;
    /// <summary>
    /// If will be same action in array, it will ignore
    /// </summary>
    public event Action<int> OnAction {
        add{
            // Adding a delegate already subscribed does nothing.
            if (onAction == null || !onAction.GetInvocationList().Contains(value)) {
                onAction += value;
            }
        }
        remove {
            onAction -= value;
        }
    }

    /// <summary>
    /// It will remove all other actions then add action
    /// </summary>
    public event Action<int> JustAction {
        add{
            // Drops every existing subscriber and leaves only this one.
            onAction = null;
            onAction += value;
        }
        remove {
            onAction -= value;
        }
    }
    
    /// <summary>
    /// Use this property to get or set int value.
    /// </summary>
    /// <returns>Current obscured int value</returns>
    public int VAL
    {
        get
        {
            return val;
        }
        set
        {
            val = value;
            // With low 1 and high 5, setting 9 stores 5 and setting -2 stores 1.
            if (val < lowLimit) {
                val = lowLimit;
            } else if (val > highLimit) {
                val = highLimit;
            }
            // Listeners receive the clamped value, even when it does not change.
            doAction();
        }
    }
    public void doAction() {
        if (onAction != null) {
            onAction(val);
        }
    }
    /// <summary>
    /// Plain factory called as a method. It sets only the limits, so the value stays 0 and no
    /// listener fires.
    /// </summary>
    public static ObsIntRange op_Implicit(int low, int high)
    {
        return new ObsIntRange { lowLimit = low, highLimit = high };
    }
}
