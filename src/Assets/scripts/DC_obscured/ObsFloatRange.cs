using UnityEngine;

using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;

/// <summary>
/// Like ObsFloat, but the setter clamps to [lowLimit, highLimit]. Both limits default to 0, so an
/// unset range clamps every value to 0.
/// </summary>
public struct ObsFloatRange {

    #region value

    ObscuredFloat val;

    #endregion

    #region lowLimit

    public float lowLimit;

    #endregion

    #region highLimit

    public float highLimit;

    #endregion

    event Action<float> onAction;
    /// <summary>
    /// If will be same action in array, it will ignore
    /// </summary>
    public event Action<float> OnAction {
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
    public event Action<float> JustAction {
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
    /// Use this property to get or set float value.
    /// </summary>
    /// <returns>Current obscured float value</returns>
    public float VAL
    {
        get
        {
            return val;
        }
        set
        {
            val = value;
            // With low 0 and high 10, setting 12 stores 10 and setting -3 stores 0.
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
    public static ObsFloatRange op_Implicit(float low, float high)
    {
        return new ObsFloatRange { lowLimit = low, highLimit = high };
    }
}
