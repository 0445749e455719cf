// Stand-in for PlayMaker (HutongGames.PlayMaker): a small working state machine built from data
// (states with actions and event transitions, global transitions, FINISHED), the Fsm variable types,
// FsmTime, the action attributes, and the built-in actions that graphs use to call the game (SendMessage,
// CallStaticMethod, and CallMethodSwitch to branch on a method's result).
// In a view: {"type":"PlayMakerFSM","startState":"idle","states":[{"name":"idle","transitions":[{"eventName":"GO",
// "toState":"run"}],"actions":[{"type":"SendMessage","methodName":"Go"}]}],"globalTransitions":[...]}; an action's
// Reset() gives its defaults, the view's values (Fsm types from plain JSON values) go over them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using HutongGames.PlayMaker;

public class PlayMakerFSM : MonoBehaviour
{
	public string fsmName = "FSM";
	public string startState;
	public FsmStateData[] states;
	public FsmTransitionData[] globalTransitions;
	[NonSerialized] Fsm fsm;
	[NonSerialized] bool started;

	public Fsm Fsm { get { return fsm; } }
	public string ActiveStateName { get { return fsm == null ? "" : fsm.ActiveStateName; } }

	void Awake() { fsm = new Fsm(this); started = false; }
	void Start() { StartFsm(); }
	void OnEnable() { if (started) fsm.Start(); }
	void OnDisable() { if (fsm != null) fsm.Stop(); }
	void Update() { if (fsm != null) fsm.Update(); }
	void StartFsm() { if (fsm == null || started) return; started = true; fsm.Start(); }

	public void SendEvent(string eventName)
	{
		StartFsm();
		if (fsm != null) fsm.Event(eventName);
	}
}

namespace HutongGames.PlayMaker
{
	[Serializable] public class FsmStateData { public string name; public FsmTransitionData[] transitions; public FsmStateAction[] actions; }
	[Serializable] public class FsmTransitionData { public string eventName; public string toState; }

	public class Fsm
	{
		public PlayMakerFSM Owner { get; private set; }
		public GameObject GameObject { get { return Owner.gameObject; } }
		public string Name { get { return Owner.fsmName; } }
		public FsmVariables Variables { get; private set; }
		public List<FsmState> States { get; private set; }
		public FsmState ActiveState { get; private set; }
		public string ActiveStateName { get { return ActiveState == null ? "" : ActiveState.Name; } }
		readonly Dictionary<string, string> globalTransitions = new Dictionary<string, string>();
		internal FsmState pending;
		bool busy, exiting;

		public Fsm(PlayMakerFSM owner)
		{
			Owner = owner;
			Variables = new FsmVariables();
			States = new List<FsmState>();
			foreach (FsmTransitionData t in owner.globalTransitions ?? new FsmTransitionData[0]) globalTransitions[t.eventName] = t.toState;
			foreach (FsmStateData d in owner.states ?? new FsmStateData[0])
			{
				FsmState s = new FsmState { Name = d.name, Fsm = this };
				foreach (FsmTransitionData t in d.transitions ?? new FsmTransitionData[0]) s.Transitions[t.eventName] = t.toState;
				s.Actions = (d.actions ?? new FsmStateAction[0]).Select(a => FsmActionBuilder.Create(a, this)).Where(a => a != null).ToArray();
				States.Add(s);
			}
		}

		public FsmState GetState(string name) { return States.Find(s => s.Name == name); }

		public void Start()
		{
			FsmState s = GetState(Owner.startState) ?? (States.Count > 0 ? States[0] : null);
			if (s != null) SwitchTo(s);
		}

		public void Stop()
		{
			if (ActiveState == null) return;
			FsmState s = ActiveState;
			ActiveState = null;
			pending = null;
			s.Exit();
		}

		public void Event(FsmEvent fsmEvent) { if (fsmEvent != null) Event(fsmEvent.Name); }

		public void Event(string eventName)
		{
			if (ActiveState == null || exiting || string.IsNullOrEmpty(eventName)) return;
			string to;
			if (!ActiveState.Transitions.TryGetValue(eventName, out to) && !globalTransitions.TryGetValue(eventName, out to)) return;
			FsmState target = GetState(to);
			if (target == null) { Debug.LogError("PlayMakerFSM " + Name + ": no state " + to + " for event " + eventName); return; }
			SwitchTo(target);
		}

		void SwitchTo(FsmState state)
		{
			if (busy) { if (pending == null) pending = state; return; }
			pending = state;
			Run(false);
		}

		public void Update()
		{
			if (ActiveState == null || busy) return;
			Run(true);
		}

		void Run(bool update)
		{
			busy = true;
			try
			{
				if (update) { ActiveState.Update(); CheckFinished(); }
				for (int guard = 0; pending != null; guard++)
				{
					if (guard > 1000) { Debug.LogError("PlayMakerFSM " + Name + ": too many transitions in one frame"); pending = null; break; }
					FsmState next = pending;
					pending = null;
					if (ActiveState != null) { exiting = true; try { ActiveState.Exit(); } finally { exiting = false; } }
					ActiveState = next;
					next.Enter();
					CheckFinished();
				}
			}
			finally { busy = false; }
		}

		void CheckFinished()
		{
			if (pending != null || ActiveState == null || ActiveState.finishedSent || !ActiveState.AllFinished) return;
			ActiveState.finishedSent = true;
			Event("FINISHED");
		}
	}

	public class FsmState
	{
		public string Name;
		public Fsm Fsm;
		public FsmStateAction[] Actions = new FsmStateAction[0];
		public readonly Dictionary<string, string> Transitions = new Dictionary<string, string>();
		internal bool finishedSent;
		internal bool AllFinished { get { return Actions.All(a => a.Finished); } }

		internal void Enter()
		{
			finishedSent = false;
			foreach (FsmStateAction a in Actions) a.Finished = a.Entered = false;
			foreach (FsmStateAction a in Actions) { a.Entered = true; a.OnEnter(); if (Fsm.pending != null) return; }
		}

		internal void Update()
		{
			foreach (FsmStateAction a in Actions) { if (a.Finished) continue; a.OnUpdate(); if (Fsm.pending != null) return; }
		}

		internal void Exit() { foreach (FsmStateAction a in Actions) if (a.Entered) a.OnExit(); }
	}

	public abstract class FsmStateAction
	{
		protected FsmStateAction() { Reset(); }
		internal FsmStateAction Copy() { return (FsmStateAction)MemberwiseClone(); }
		public Fsm Fsm { get; internal set; }
		public GameObject Owner { get { return Fsm.GameObject; } }
		public bool Finished { get; set; }
		public bool Entered { get; set; }
		public void Finish() { Finished = true; }
		public virtual void Reset() { }
		public virtual void OnEnter() { }
		public virtual void OnUpdate() { }
		public virtual void OnExit() { }
		public virtual string ErrorCheck() { return string.Empty; }
	}

	// Each FSM gets its own copies of the actions of its data (shared by the copies of a prefab), filled the way
	// Unity's serializer leaves fields (no null strings, arrays or Fsm variables); named FsmGameObjects are the FSM's variables.
	static class FsmActionBuilder
	{
		internal static FsmStateAction Create(FsmStateAction template, Fsm fsm)
		{
			if (template == null) return null;
			FsmStateAction a = template.Copy();
			a.Fsm = fsm;
			foreach (FieldInfo fi in a.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				Type ft = fi.FieldType;
				object v = fi.GetValue(a);
				if (ft == typeof(string)) { if (v == null) fi.SetValue(a, ""); }
				else if (IsFsmVar(ft)) fi.SetValue(a, Own(ft, v, fsm));
				else if (ft.IsArray)
				{
					Type et = ft.GetElementType();
					Array arr = (Array)((Array)v ?? Array.CreateInstance(et, 0)).Clone();
					if (IsFsmVar(et)) for (int i = 0; i < arr.Length; i++) arr.SetValue(Own(et, arr.GetValue(i), fsm), i);
					fi.SetValue(a, arr);
				}
			}
			return a;
		}

		static bool IsFsmVar(Type t) { return typeof(NamedVariable).IsAssignableFrom(t) || t == typeof(FsmVar); }

		static object Own(Type t, object v, Fsm fsm)
		{
			if (v == null) return Activator.CreateInstance(t);
			if (v is FsmGameObject && ((FsmGameObject)v).Name != "") return fsm.Variables.GetFsmGameObject(((FsmGameObject)v).Name);
			return v is FsmVar ? ((FsmVar)v).Copy() : ((NamedVariable)v).Copy();
		}
	}

	public class FsmVariables
	{
		readonly Dictionary<string, FsmGameObject> gameObjects = new Dictionary<string, FsmGameObject>();

		public FsmGameObject GetFsmGameObject(string name)
		{
			FsmGameObject v;
			if (!gameObjects.TryGetValue(name, out v)) gameObjects[name] = v = new FsmGameObject { Name = name };
			return v;
		}
	}

	public sealed class FsmEvent
	{
		static readonly Dictionary<string, FsmEvent> events = new Dictionary<string, FsmEvent>();
		public string Name { get; private set; }
		FsmEvent(string name) { Name = name; }

		public static FsmEvent GetFsmEvent(string name)
		{
			FsmEvent e;
			if (!events.TryGetValue(name, out e)) events[name] = e = new FsmEvent(name);
			return e;
		}

		public static implicit operator FsmEvent(string name) { return string.IsNullOrEmpty(name) ? null : GetFsmEvent(name); }
		public static bool IsNullOrEmpty(FsmEvent fsmEvent) { return fsmEvent == null || string.IsNullOrEmpty(fsmEvent.Name); }
		public override string ToString() { return Name; }
	}

	[Serializable]
	public abstract class NamedVariable
	{
		public string Name = "";
		internal NamedVariable Copy() { return (NamedVariable)MemberwiseClone(); }
	}

	[Serializable]
	public class FsmString : NamedVariable
	{
		public string Value = "";
		public static implicit operator FsmString(string value) { return new FsmString { Value = value }; }
		public override string ToString() { return Value; }
	}

	[Serializable]
	public class FsmInt : NamedVariable
	{
		public int Value;
		public static implicit operator FsmInt(int value) { return new FsmInt { Value = value }; }
		public override string ToString() { return Value.ToString(); }
	}

	[Serializable]
	public class FsmFloat : NamedVariable
	{
		public float Value;
		public static implicit operator FsmFloat(float value) { return new FsmFloat { Value = value }; }
		public override string ToString() { return Value.ToString(CultureInfo.InvariantCulture); }
	}

	[Serializable]
	public class FsmGameObject : NamedVariable
	{
		public GameObject Value;
		public static implicit operator FsmGameObject(string variableName) { return new FsmGameObject { Name = variableName }; }
		public override string ToString() { return Name; }
	}

	[Serializable]
	public class FsmObject : NamedVariable { }

	// A value of any type; from a string "int:3", "float:1.5", "bool:true", "string:text" or plain text ("" = none).
	[Serializable]
	public class FsmVar
	{
		public string variableName = "";
		object value;
		Type type = typeof(void);

		public Type RealType { get { return type; } }
		public bool IsNone { get { return type == typeof(void); } }
		public void UpdateValue() { }
		public object GetValue() { return value; }
		public void SetValue(object v) { value = v; type = v == null ? typeof(void) : v.GetType(); }
		internal FsmVar Copy() { return (FsmVar)MemberwiseClone(); }

		public static implicit operator FsmVar(string text)
		{
			FsmVar v = new FsmVar();
			if (string.IsNullOrEmpty(text)) return v;
			int c = text.IndexOf(':');
			string kind = c < 0 ? "" : text.Substring(0, c), rest = c < 0 ? text : text.Substring(c + 1);
			CultureInfo ci = CultureInfo.InvariantCulture;
			switch (kind)
			{
			case "int": v.SetValue(int.Parse(rest, ci)); break;
			case "float": v.SetValue(float.Parse(rest, ci)); break;
			case "bool": v.SetValue(bool.Parse(rest)); break;
			case "string": v.SetValue(rest); break;
			default: v.SetValue(text); break;
			}
			return v;
		}
	}

	public static class FsmTime
	{
		public static float RealtimeSinceStartup { get { return Time.realtimeSinceStartup; } }
	}

	public enum ActionCategory { Logic, ScriptControl, StateMachine }
	public enum UIHint { Variable }

	public sealed class ActionCategoryAttribute : Attribute
	{
		public ActionCategoryAttribute(string category) { }
		public ActionCategoryAttribute(ActionCategory category) { }
	}
	public sealed class TooltipAttribute : Attribute { public TooltipAttribute(string text) { } }
	public sealed class RequiredFieldAttribute : Attribute { }
	public sealed class CompoundArrayAttribute : Attribute { public CompoundArrayAttribute(string name, string firstArrayName, string secondArrayName) { } }
	public sealed class UIHintAttribute : Attribute { public UIHintAttribute(UIHint hint) { } }
	public sealed class ActionSectionAttribute : Attribute { public ActionSectionAttribute(string section) { } }
}

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.ScriptControl)]
	[Tooltip("Sends a message to a game object found by name (empty: the owner), with an optional argument, then finishes.")]
	public class SendMessage : FsmStateAction
	{
		public FsmString gameObject;
		[RequiredField]
		public FsmString methodName;
		public FsmVar argument;

		public override void Reset()
		{
			gameObject = "";
			methodName = "";
			argument = new FsmVar();
		}

		public override void OnEnter()
		{
			GameObject go = string.IsNullOrEmpty(gameObject.Value) ? Owner : GameObject.Find(gameObject.Value);
			if (go == null) Debug.LogError("SendMessage: no active game object " + gameObject.Value);
			else if (argument.IsNone) go.SendMessage(methodName.Value);
			else go.SendMessage(methodName.Value, argument.GetValue());
			Finish();
		}
	}

	[ActionCategory(ActionCategory.ScriptControl)]
	[Tooltip("Calls a static method of a class found by name, then finishes.")]
	public class CallStaticMethod : FsmStateAction
	{
		[RequiredField]
		public FsmString className;
		[RequiredField]
		public FsmString methodName;

		public override void Reset()
		{
			className = "";
			methodName = "";
		}

		public override void OnEnter()
		{
			Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(className.Value)).FirstOrDefault(t => t != null);
			MethodInfo method = type == null ? null : type.GetMethod(methodName.Value, BindingFlags.Public | BindingFlags.Static, null, Type.EmptyTypes, null);
			if (method == null) Debug.LogError("CallStaticMethod: no method " + className.Value + "." + methodName.Value);
			else method.Invoke(null, null);
			Finish();
		}
	}

	// PlayMaker's Call Method (storing the result) followed by Int Switch / Bool Test, in one action: calls a
	// method of the owner's scripts and sends the event at the index of its result (an int; a bool: false 0, true 1).
	[ActionCategory(ActionCategory.ScriptControl)]
	public class CallMethodSwitch : FsmStateAction
	{
		[RequiredField]
		public string methodName;
		public FsmEvent[] sendEvent;

		public override void Reset()
		{
			methodName = string.Empty;
			sendEvent = new FsmEvent[0];
		}

		public override void OnEnter()
		{
			Finish();
			foreach (MonoBehaviour behaviour in Owner.GetComponents<MonoBehaviour>())
			{
				System.Reflection.MethodInfo method = behaviour.GetType().GetMethod(methodName, new System.Type[0]);
				if (method == null) continue;
				object result = method.Invoke(behaviour, null);
				int index = result is bool ? ((bool)result ? 1 : 0) : (int)result;
				if (index < sendEvent.Length) Fsm.Event(sendEvent[index]);
				return;
			}
			Debug.LogError("CallMethodSwitch: no method " + methodName);
		}
	}
}
