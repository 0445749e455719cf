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
}
