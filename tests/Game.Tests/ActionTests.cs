using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using PathologicalGames;
using UnityEngine;
using Xunit;

// The project's PlayMaker actions inside states of an FSM of their own, on the started game.
public class ActionTests : StartTest
{
	GameObjectProvider Provider { get { return GameObjectProvider.Instance; } }

	static FsmStateData State(string name, string onFinished, params FsmStateAction[] actions)
	{
		FsmTransitionData[] to = onFinished == null ? new FsmTransitionData[0] : new[] { new FsmTransitionData { eventName = "FINISHED", toState = onFinished } };
		return new FsmStateData { name = name, transitions = to, actions = actions };
	}

	PlayMakerFSM Fsm(params FsmStateData[] states)
	{
		GameObject go = new GameObject("testFsm");
		go.SetActive(false);
		PlayMakerFSM fsm = go.AddComponent<PlayMakerFSM>();
		fsm.states = states;
		go.SetActive(true);
		Type("wait 0.03");
		return fsm;
	}

	[Fact]
	public void StartupDelayStartsItsObjectAfterTheDelayThenFinishes()
	{
		PlayMakerFSM fsm = Fsm(State("wait", "done", new PMObjectStartupDelay { time = 0.5f, keys = new FsmString[] { "town" } }), State("done", null));
		Type("wait 0.3");
		Assert.Equal("wait", fsm.ActiveStateName);
		Assert.False(Provider.GetObject("town").activeSelf);
		Type("wait 0.3");
		Assert.True(Provider.GetObject("town").activeSelf);
		Assert.Equal("done", fsm.ActiveStateName);
	}

	[Fact]
	public void FlagTestSendsItsEventByTheFlagAgainstItsNumber()
	{
		foreach (int flag in new[] { 0, 1, 2 }) { // its number, 1, is greater than, equal to, then less than the flag
			DataClass.Instance.userData.SetFlag("testFlag", flag);
			PMUserFlagTest test = new PMUserFlagTest { flagName = "testFlag", integer1 = 1, lessThan = "LESS", equal = "EQUAL", greaterThan = "GREATER" };
			FsmStateData state = State("test", null, test);
			state.transitions = new[] { new FsmTransitionData { eventName = "LESS", toState = "less" }, new FsmTransitionData { eventName = "EQUAL", toState = "equal" }, new FsmTransitionData { eventName = "GREATER", toState = "greater" } };
			PlayMakerFSM fsm = Fsm(state, State("less", null), State("equal", null), State("greater", null));
			Assert.Equal(new[] { "greater", "equal", "less" }[flag], fsm.ActiveStateName);
		}
	}

	[Fact]
	public void TransitionShowsItsCoverThenQuitsAllButTheListedAndQuitAllDelayQuitsTheRest()
	{
		Provider.StartupObject("town");
		PlayMakerFSM fsm = Fsm(State("cover", "quitAll", new PMTransition { quitExceptObj = new[] { "town" } }),
			State("quitAll", "done", new PMObjectQuitAllDelay { time = 0.5f, exceptObj = new string[0] }), State("done", null));
		Assert.True(Provider.GetObject("translation").activeSelf);
		Type("wait 0.2");
		Assert.False(Provider.GetObject("translation").activeSelf);
		Assert.False(Provider.GetObject("Intro").activeSelf);
		Assert.True(Provider.GetObject("town").activeSelf);
		Assert.Equal("quitAll", fsm.ActiveStateName);
		Type("wait 0.5");
		Assert.False(Provider.GetObject("town").activeSelf);
		Assert.Equal("done", fsm.ActiveStateName);
	}

	class Refreshed : MonoBehaviour { public int count; void Refresh() { count++; } }

	[Fact]
	public void ObjectActionsQuitAtOnceRefreshAndStartOnExitWhenAsked()
	{
		Refreshed refreshed = new GameObject("refreshed").AddComponent<Refreshed>();
		PlayMakerFSM fsm = Fsm(State("work", "done", new PMObjectQuitDelay { time = 0f, keys = new FsmString[] { "Intro" } },
			new PMObjectRefresh { keys = new FsmString[] { "refreshed" } },
			new PMObjectStartup { actionInStateExit = true, keys = new FsmString[] { "town" } }), State("done", null));
		Assert.Equal("done", fsm.ActiveStateName);
		Assert.False(Provider.GetObject("Intro").activeSelf);
		Assert.Equal(1, refreshed.count);
		Assert.True(Provider.GetObject("town").activeSelf);
	}

	[Fact]
	public void InstanceSpawnsIntoItsVariableAndSocialActionCallsTheManager()
	{
		PlayMakerFSM fsm = Fsm(State("spawn", "social", new PLInstance { poolName = new FsmString[] { "effect" }, objs = new FsmString[] { "damageNum" },
			parent = new FsmString[] { "FieldUIAnchor" }, variable = new FsmGameObject[] { "fx" } }),
			State("social", "done", new PMSocialManager { methodName = "RatePop" }), State("done", null));
		GameObject fx = fsm.Fsm.Variables.GetFsmGameObject("fx").Value;
		Assert.True(PoolManager.Pools["effect"].IsSpawned(fx.transform));
		Assert.Same(GameObject.FindGameObjectWithTag("FieldUIAnchor").transform, fx.transform.parent);
		Assert.Equal("Rate", AndroidMessage.last.title);
		Assert.Equal("done", fsm.ActiveStateName);
	}
}
