using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs functions later on real time (Time.realtimeSinceStartup, so also while timeScale is 0) or
/// after a number of frames. update() is called once a frame by GameSessionScript.Update.
/// </summary>
public static class InvokeRealTime
{
	public delegate void void_function();

	private class Item
	{
		public void_function f;
		public float time;  // due real time, used when frame < 0
		public int frame;   // due update count
	}

	private static List<Item> items = new List<Item>();
	private static int frameCount = 0;

	public static void invoke(void_function f, float seconds)
	{
		items.Add(new Item { f = f, time = Time.realtimeSinceStartup + seconds, frame = -1 });
	}

	// n = 1 runs at the next update()
	public static void invokeAtFrame(void_function f, int n)
	{
		items.Add(new Item { f = f, frame = frameCount + n });
	}

	public static void update()
	{
		frameCount++;
		// Each due item is taken out before it runs, so a callback may schedule new ones; those
		// already due run in this same update.
		while (true)
		{
			Item due = items.Find(x => x.frame >= 0 ? x.frame <= frameCount : x.time <= Time.realtimeSinceStartup);
			if (due == null)
				break;
			items.Remove(due);
			due.f();
		}
	}
}
