/*
 * Event wrappers with and without an argument. OnAction adds a handler unless it is already
 * subscribed, JustAction replaces all handlers with the given one, and doAction calls the handlers
 * when there are any.
 */
using UnityEngine;
using System.Linq; //included for the Contains<> check
using System;

/// <summary>
/// As a struct, a copied DCAction keeps its own handler list once it is changed through further
/// adds or removes.
/// </summary>
public struct DCAction{
	
	event Action onAction;
	public event Action OnAction
	{
		add
		{
			if(onAction == null || !onAction.GetInvocationList().Contains(value))
				onAction += value;
		}
		
		remove	{ onAction -= value;	}
	}
	
	public event Action JustAction
	{
		add
		{
			onAction = null;
			onAction += value;
			
		}
		
		remove
		{
			onAction -= value;	
		}
	}
	
	public void doAction(){
		if(onAction != null)
			onAction();
	}
}

public struct DCAction<T>{
	
	event Action<T> onAction;
	public event Action<T> OnAction
	{
		add
		{
			if(onAction == null || !onAction.GetInvocationList().Contains(value))
				onAction += value;
		}
		
		remove	{ onAction -= value;	}
	}
	
	public event Action<T> JustAction
	{
		add
		{
			onAction = null;
			onAction += value;
		}
		
		remove	{ onAction -= value;	}
	}
	
	public void doAction(T arg){
		if(onAction != null)
			onAction(arg);
	}
}
