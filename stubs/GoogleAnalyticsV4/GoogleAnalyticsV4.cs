// Stand-in for the analytics SDK (GoogleAnalyticsV4): takes the session call and prints each event, keeping it in GoogleAnalyticsV4.sent; written for this project's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	/// <summary>Every event sent, as "Category / Action / Label / value" (tests may read or clear it).</summary>
	public static readonly List<string> sent = new List<string>();

	public void StartSession()
	{
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		string line = eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value;
		sent.Add(line);
		Console.WriteLine("[Analytics] event " + line);
	}
}
