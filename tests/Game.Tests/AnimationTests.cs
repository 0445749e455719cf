using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AnimationTests : EngineTest
{
	[Fact]
	public void NumberCountsUpIntoItsTextOverFrames()
	{
		GameObject go = new GameObject("gold");
		Text label = go.AddComponent<Text>();
		DCNumberCounting counting = go.AddComponent<DCNumberCounting>();
		counting.animTime = 0.5f;
		FrameLoop.Step(0.02f);

		counting.Val = 100;
		Assert.Equal("100", label.text);
		counting.Val = 200;
		FrameLoop.Step(0.1f);
		long shown = long.Parse(label.text);
		Assert.InRange(shown, 101, 199);
		FrameLoop.Run(1f);
		Assert.Equal("200", label.text);
	}

	[Fact]
	public void CountAndWaitAnimsCallBackAtTheirStepsAndAtTheEndThenGo()
	{
		GameObject go = new GameObject("anim");
		List<long> counted = new List<long>();
		bool counting = true, waited = false, stopped = false;
		float last = -1f;
		FrameLoop.Step(0.03f);
		DCAnimation.AddCountAnim(go, 0, 100, 4, 1f, counted.Add, () => counting = false);
		DCAnimation.AddCountFloatAnim(go, 1.5f, 0f, 3, 1.5f, v => last = v, null);
		FrameLoop.Run(0.4f);
		Assert.Equal(new long[] { 25 }, counted);
		FrameLoop.Run(1.5f);
		Assert.Equal(new long[] { 25, 50, 75, 100 }, counted);
		Assert.False(counting);
		Assert.Equal(0f, last);
		Assert.Null(go.GetComponent<DCAnimation>());

		DCAnimation.AddWaitAnim(go, 0.5f, () => waited = true);
		FrameLoop.Run(0.4f);
		Assert.False(waited);
		FrameLoop.Run(0.2f);
		Assert.True(waited);
		DCAnimation.AddWaitAnim(go, 0.2f, () => stopped = true);
		DCAnimation.Stop(go);
		FrameLoop.Run(0.5f);
		Assert.False(stopped);
	}

	[Fact]
	public void GaugesTakeTheFirstValueAtOnceThenEaseToTheNext()
	{
		Image fill = new GameObject("fill").AddComponent<Image>();
		DCGaugeLerpAnim gauge = fill.gameObject.AddComponent<DCGaugeLerpAnim>();
		DCGaugeLerpScaleAnim bar = new GameObject("bar").AddComponent<Image>().gameObject.AddComponent<DCGaugeLerpScaleAnim>();
		bar.x = true;
		gauge.speed = bar.speed = 5f;
		FrameLoop.Step(0.03f);

		gauge.Val = bar.Val = 0.2f;
		Assert.Equal(0.2f, fill.fillAmount);
		Assert.Equal(new Vector3(0.2f, 1f, 1f), bar.gaugeImage.transform.localScale);
		gauge.Val = bar.Val = 1f;
		FrameLoop.Run(0.1f);
		Assert.InRange(fill.fillAmount, 0.21f, 0.9f);
		Assert.InRange(bar.gaugeImage.transform.localScale.x, 0.21f, 0.9f);
		FrameLoop.Run(2f);
		Assert.Equal(1f, fill.fillAmount);
		Assert.Equal(Vector3.one, bar.gaugeImage.transform.localScale);
	}

	[Fact]
	public void PooledEffectsDespawnAfterTheirDelayAndLooseOnesAreHidden()
	{
		SpawnPool pool = PoolManager.Pools.Create("effect");
		Transform number = pool.Spawn("damageNum");
		GameObject delayed = new GameObject("delayed");
		delayed.SetActive(false);
		delayed.AddComponent<DCDelayedDespawn>();
		DCSimpleAnimateDespawn animated = new GameObject("animated").AddComponent<DCSimpleAnimateDespawn>();
		animated.gameObject.SetActive(false);
		animated.poolName = "effect";
		animated.destroyTime = 0.5f;
		Transform a = pool.Spawn(animated.gameObject), d = pool.Spawn(delayed);
		PoolManagerUtility.DelayedDespawn("effect", d, 0.5f);
		FrameLoop.Run(0.4f);
		Assert.True(pool.IsSpawned(a) && pool.IsSpawned(d) && pool.IsSpawned(number));
		FrameLoop.Run(0.2f);
		Assert.False(pool.IsSpawned(a) || pool.IsSpawned(d));
		Assert.False(d.gameObject.activeSelf);
		FrameLoop.Run(0.5f);
		Assert.False(pool.IsSpawned(number));
		Assert.Same(number, pool.Spawn("damageNum"));

		GameObject loose = new GameObject("loose");
		PoolManagerUtility.DelayedDespawn("effect", loose.transform, 1f);
		Assert.False(loose.activeSelf);
	}

	[Fact]
	public void CurveAnimsFollowTheirCurveFromTheirEnable()
	{
		GameObject go = new GameObject("curves");
		go.SetActive(false);
		DCLocalScaleAnim scale = go.AddComponent<DCLocalScaleAnim>();
		scale.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 2f);
		scale.x = true;
		DCLocalPosAnim move = go.AddComponent<DCLocalPosAnim>();
		move.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		move.pos2 = new Vector3(10f, 0f, 0f);
		Image image = go.AddComponent<Image>();
		DCImageColorAnim colour = go.AddComponent<DCImageColorAnim>();
		colour.animCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);
		colour.startColor = Color.white;
		colour.endColor = Color.black;
		FrameLoop.Run(1f);
		go.SetActive(true);
		FrameLoop.Run(0.5f);
		Assert.InRange(go.transform.localScale.x, 0.9f, 1.1f);
		Assert.InRange(go.transform.localPosition.x, 4.5f, 5.5f);
		Assert.InRange(image.color.r, 0.45f, 0.55f);
		FrameLoop.Run(1f);
		Assert.Equal(new Vector3(2f, 1f, 1f), go.transform.localScale);
		Assert.Equal(10f, go.transform.localPosition.x);
		Assert.Equal(0f, image.color.r);
	}

	[Fact]
	public void AHitLineScalesEachSegmentByItsOwnLength()
	{
		HitLine line = new GameObject("hitLine").AddComponent<HitLine>();
		line.anchor = new[] { new GameObject("a").AddComponent<SpriteRenderer>(), new GameObject("b").AddComponent<SpriteRenderer>() };
		line.scaleCurve = AnimationCurve.Linear(0f, 1f, 1f, 1f);
		line.Init(Vector3.zero, new Vector3(2f, 0f, 0f), Color.white);
		line.Add(Vector3.zero, new Vector3(0f, 4f, 0f), Color.white);
		FrameLoop.Step(0.03f);
		Assert.Equal(2f, line.anchor[0].transform.localScale.x);
		Assert.Equal(4f, line.anchor[1].transform.localScale.x);
	}

	[Fact]
	public void AMaterialFlashEndsOnTheDefaultMaterialAfterItsDuration()
	{
		GameObject go = new GameObject("flash");
		go.SetActive(false);
		SpriteRenderer renderer = go.AddComponent<SpriteRenderer>();
		Material normal = new Material(), flashed = new Material();
		renderer.material = normal;
		DCMatChangeAnimation flash = go.AddComponent<DCMatChangeAnimation>();
		flash.renderObject = new Renderer[] { renderer };
		flash.changeMat = new[] { flashed };
		flash.animatCurve = AnimationCurve.Linear(0f, 1f, 10f, 1f);
		flash.duration = 0.5f;
		go.SetActive(true);
		flash.MatChangeAnimStart();
		FrameLoop.Run(0.2f);
		Assert.Same(flashed, renderer.material);
		FrameLoop.Run(0.5f);
		Assert.Same(normal, renderer.material);
	}

	[Fact]
	public void AnimateCloseQuitsAtOnceOrAfterItsExitAnimation()
	{
		DCAnimateClose plain = new GameObject("plain").AddComponent<DCAnimateClose>();
		GameObject animated = new GameObject("animated");
		animated.AddComponent<Animator>();
		DCAnimateClose close = animated.AddComponent<DCAnimateClose>();
		FrameLoop.Step(0.03f);
		plain.Quit();
		close.Quit();
		Assert.False(plain.gameObject.activeSelf);
		Assert.True(animated.activeSelf);
		FrameLoop.Run(0.6f);
		Assert.False(animated.activeSelf);
	}

	[Fact]
	public void HoverWandersWithinItsRangeAndLinksFollowTheirAnchor()
	{
		GameObject hover = new GameObject("hover");
		hover.SetActive(false);
		DCHoverMove move = hover.AddComponent<DCHoverMove>();
		move.range = 1f;
		move.speed = 2f;
		move.x = move.y = true;
		hover.SetActive(true);
		DCLinkPosition link = new GameObject("link").AddComponent<DCLinkPosition>();
		link.AnchorObj = hover;
		FrameLoop.Run(1f);
		Vector3 at = hover.transform.localPosition;
		Assert.NotEqual(Vector3.zero, at);
		Assert.InRange(at.x, -1f, 1f);
		Assert.InRange(at.y, -1f, 1f);
		Assert.Equal(0f, at.z);
		Assert.Equal(hover.transform.position, link.transform.position);
	}

	[Fact]
	public void TimersCountDownThenPressTheirButtonOrSayTheEnd()
	{
		GameObject go = new GameObject("timer");
		go.SetActive(false);
		DCTimerClicker clicker = go.AddComponent<DCTimerClicker>();
		clicker.timerText = go.AddComponent<Text>();
		clicker.gaugeImage = go.AddComponent<Image>();
		clicker.activeButton = go.AddComponent<Button>();
		clicker.limitTime = 2f;
		bool clicked = false, ended = false;
		clicker.activeButton.onClick.AddListener(() => clicked = true);
		GameObject numberObj = new GameObject("number");
		numberObj.SetActive(false);
		Text number = numberObj.AddComponent<Text>();
		DCTimerNumberAnim countdown = numberObj.AddComponent<DCTimerNumberAnim>();
		countdown.startTime = 3f;
		countdown.startWithEnable = countdown.floatToFloor = true;
		countdown.onTimeEnd.OnAction += () => ended = true;
		go.SetActive(true);
		numberObj.SetActive(true);
		FrameLoop.Run(1.2f);
		Assert.Equal("1", clicker.timerText.text);
		Assert.InRange(clicker.gaugeImage.fillAmount, 0.35f, 0.45f);
		Assert.Equal("2", number.text);
		Assert.False(clicked);
		FrameLoop.Run(2f);
		Assert.True(clicked && ended);
		Assert.Equal("0", number.text);
	}

	[Fact]
	public void RangeHoldersClampTheirValueAndTellEachListenerOnce()
	{
		List<int> told = new List<int>();
		System.Action<int> listener = told.Add;
		ObsIntRange range = new ObsIntRange { lowLimit = 0, highLimit = 10 };
		range.OnAction += listener;
		range.OnAction += listener;
		range.VAL = 12;
		range.VAL = -3;
		range.VAL = 4;
		Assert.Equal(new[] { 10, 0, 4 }, told);
		Assert.Equal(4, range.VAL);
		ObsFloatRange ratio = new ObsFloatRange { lowLimit = 0f, highLimit = 1f };
		ratio.VAL = 1.5f;
		Assert.Equal(1f, ratio.VAL);
	}
}
