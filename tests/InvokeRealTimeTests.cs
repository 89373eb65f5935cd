/*
 * Checks that InvokeRealTime runs delayed callbacks on unscaled real time and at frame counts,
 * driven by calling its update after each engine frame. It also checks that a callback may
 * schedule new ones while it runs.
 */
using UnityEngine;
using Xunit;

[Collection("engine")]
public class InvokeRealTimeTests
{
	public InvokeRealTimeTests() { Engine.Reset(); }

	// GameSessionScript.Update calls InvokeRealTime.update once a frame
	static void Frames(int n)
	{
		for (int i = 0; i < n; i++) { Engine.Frame(); InvokeRealTime.update(); }
	}

	[Fact]
	public void InvokeRunsAfterRealSecondsWhileTimeIsStopped()
	{
		// With timeScale 0, game time stands still, so the 1 s delay can only pass on real
		// seconds.
		Time.timeScale = 0f;
		int runs = 0;
		InvokeRealTime.invoke(() => runs++, 1f);
		Frames(29); // 29/30 s
		Assert.Equal(0, runs);
		Frames(2);
		Assert.Equal(1, runs);
		Frames(30);
		Assert.Equal(1, runs);
	}

	[Fact]
	public void InvokeAtFrameRunsAtTheNthUpdate()
	{
		int runs = 0;
		InvokeRealTime.invokeAtFrame(() => runs++, 3);
		Frames(2);
		Assert.Equal(0, runs);
		Frames(1);
		Assert.Equal(1, runs);
	}

	[Fact]
	public void CallbackSchedulesAnother()
	{
		bool now = false, next = false;
		InvokeRealTime.invokeAtFrame(() => {
			// Both calls are scheduled from inside a callback. The zero-delay one runs in the same
			// update, and the frame-1 one waits for the next update.
			InvokeRealTime.invoke(() => now = true, 0f);
			InvokeRealTime.invokeAtFrame(() => next = true, 1);
		}, 1);
		Frames(1);
		Assert.True(now);
		Assert.False(next);
		Frames(1);
		Assert.True(next);
	}
}
