// Stand-in for the analytics SDK (GoogleAnalyticsV4): takes the session call and prints each event; written for this project's callers.
using System;
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void StartSession()
	{
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Console.WriteLine("[Analytics] event " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}
