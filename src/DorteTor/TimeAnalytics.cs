/*
 * Adds up named durations per category and reports them from time to time to
 * GameSession.analytics. startTimer registers the tag at zero and starts a Timer named after the
 * category and tag. stopTimer adds the elapsed time and deletes the Timer value so the name can
 * start again. update sends at most once per 120 seconds of unscaled time, or 60 when onPause is
 * true. Each send cuts running timers into the totals, restarts them, logs rounded totals above
 * zero and resets them.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorteTor
{
	public sealed class TimeAnalytics
	{				
		#region SINGLETON
		TimeAnalytics()
		{ }      
		private static readonly TimeAnalytics instance = new TimeAnalytics ();         
		public static TimeAnalytics Instance 
		{            
			get            
			{                
				return instance;
			}        
		}
		#endregion SINGLETON

		class TimeAnalyticsTag
		{			
			Dictionary<string,float> times = new Dictionary<string, float> ();

			public TimeAnalyticsTag()
			{
			}

			public List<string> getTags()
			{
				return new List<string>(times.Keys);
			}

			public float getTotalTime()
			{
				float totalTime = 0;
				foreach( float time in times.Values )
				{
					totalTime += time;
				}
				return totalTime;
			}

			public float getTime( string tag )
			{
				return times[tag];
			}

			public void resetTime( string tag )
			{
				times[tag] = 0;
			}

			public void addTime( string tag, float time )
			{
				// The first call stores the time and later calls add to it.
				if( ! times.ContainsKey( tag ) )
				{
					times[tag] = time;
					return;
				}
				times[tag] += time;
			}
		}

		static Dictionary<string,TimeAnalyticsTag> timeAnalytics = new Dictionary<string,TimeAnalyticsTag> ();
		static float lastSyncTime = 0;
		static float syncPeriod = 120;
		static float syncPeriod_onPause = 60;
		static bool syncRunning = false;

		public static void startTimer( string category, string tag )
		{
			if( ! timeAnalytics.ContainsKey( category ) )
			{
				timeAnalytics.Add( category, new TimeAnalyticsTag() );
			}

			// timeAnalytics[category][tag] = 0 basliyoruz burada
			// eger baska yerde baslamissa sorun olmayacaktir
			timeAnalytics[category].addTime( tag, 0 ); 
			Timer.start( getTimerName( category, tag) );
		}

		public static void stopTimer( string category, string tag )
		{
			float delta = Timer.stop( getTimerName( category, tag), false, true );
			// The category must already exist from startTimer; a timer that was not running adds
			// 0.
			timeAnalytics[category].addTime( tag, delta );
		}

		public static bool isTimerRunning( string category, string tag )
		{
			return Timer.isRunning( getTimerName( category, tag) );
		}

		private static string getTimerName(string category, string tag)
		{
			return "TimeAnalytics("+category+"."+tag+")";
		}

		// kategorilerin toplu olarak halledilmesi
		public static void sendAll()
		{
			foreach( string category in timeAnalytics.Keys ) {
				sendCategory (category);
			}
		}

		// kategorilerin ayri ayri halledilmesi
		public static void sendCategory( string category )
		{
			// timer'lari okunup delta'larini session'a kaydedip yeniden baslatiyoruz
			foreach( string tag in timeAnalytics[category].getTags() )
			{
				if( isTimerRunning( category, tag ) )
				{
					// Stopping and restarting cuts a running interval at send time, so the time so
					// far is counted now and the rest continues.
					stopTimer( category, tag );
					startTimer( category, tag );
				}

			}

			foreach( string tag in timeAnalytics[category].getTags() )
			{
				float time = timeAnalytics [category].getTime (tag);
				// A total of 0.4 s rounds to 0 and is not logged, but it is still reset below.
				if (Mathf.RoundToInt (time) > 0) {
					GameSession.analytics.Log ("TimeAnalytics", category, tag, Mathf.RoundToInt (time));
				}
				// time'i reset
				timeAnalytics [category].resetTime (tag);
			}
		}

		// bu callback coklu calismasin diye kullaniyoruz
		// ornegin: Awake'de update olurken bir yandan da scene switch'ten geliyor olabilir,
		// dolayisiyla mutex onemli
		public static void update( bool onPause = false )
		{
			float period = onPause ? syncPeriod_onPause : syncPeriod;
			// syncRunning blocks a nested or overlapping call while a send is in progress.
			if (syncRunning || Time.unscaledTime - lastSyncTime < period) {
				return;
			}

			// Set before sending, so a failed send still waits a full period before the next try.
			lastSyncTime = Time.unscaledTime;
			try
			{
				syncRunning = true;
				sendAll();	
			}
			catch
			{				
				// silent
			}
			// Cleared after the catch, so an exception cannot leave sending blocked.
			syncRunning = false;
		}
	}
}
