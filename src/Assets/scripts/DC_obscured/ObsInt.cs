using UnityEngine;

using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Common;

/// <summary>
/// Int stored as ObscuredInt. Setting it notifies listeners. As a struct, each copy keeps its own
/// value and subscriber list.
/// </summary>
public struct ObsInt {

    ObscuredInt val;
    
    event Action<int> onAction;
    /// <summary>
    /// If will be same action in array, it will ignore
    /// </summary>
    public event Action<int> OnAction {
        add{
            // Adding a delegate already subscribed does nothing, so it never fires twice.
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
            // Listeners fire on every set, even when the value does not change.
            doAction();
        }
    }
    /// <summary>
    /// Re-sends the current value without changing it.
    /// </summary>
    public void doAction() {
        if (onAction != null) {
            onAction(val);
        }
    }
}
