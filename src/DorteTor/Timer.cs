using UnityEngine;
using System.Collections.Generic;

namespace DorteTor
{
	// VS tarafindan bug olarak algilnanip (SD0015) bu image kullanilmasin diye yapildi
	// http://social.msdn.microsoft.com/Forums/vstudio/en-US/829f1db9-b9fd-4899-b928-56f4109f32ef/where-are-c-static-classes-allowed
	// http://stackoverflow.com/questions/3115870/why-static-classes-cannot-have-a-constructor-in-c-sharp
	public sealed class Timer
	{		
		#region SINGLETON
		Timer()
		{ }       
		private static readonly Timer instance = new Timer ();         
		public static Timer Instance 
		{            
			get            
			{                
				return instance;
			}        
		}
		#endregion SINGLETON

		/// <summary>
		/// Finished durations, keyed by timer name.
		/// </summary>
		static Dictionary<string,float> timer_values = new Dictionary<string, float> ();
		/// <summary>
		/// Start timestamps of running timers; a name is running only while it is in here.
		/// </summary>
		static Dictionary<string,float> timer_begin = new Dictionary<string, float> ();	
		static Stack<float> pauseTimeStack = new Stack<float> ();
		
		// awake() unity assert'lerin ayaga kalkmasini bekliyor
		public static void init()
		{
			start("inGameTime"); // game level load
		}
		
		// game level load icin
		public static float inGameTime {
			get {
				return read("inGameTime");
			}
		}

		public static void start(string name)
		{
			// A timer whose finished value is still kept cannot be started again until that value
			// is removed.
			if(timer_values.ContainsKey(name)) return;

			timer_begin.Add(name,Time.realtimeSinceStartup);
		}
		
		// fonk 2. kez calismasin diye kontrol etmez sadece basla
		// bu yuzden sadece iki control gerceklestirir.
		//		1. Eger timer'i daha once bitirmis ise ignore edilir
		//		2. Eger timer'i hic baslatmamis isen ignore edilir ve 0 degerini almis olursun (no error)
		public static float stop(string name, bool log = true, bool delete = false)
		{
			if(timer_values.ContainsKey(name) || ! timer_begin.ContainsKey(name) ) return 0;

			// Uses real time, so time scaling does not affect the result.
			float delta = Time.realtimeSinceStartup - timer_begin[name];
			
			timer_values.Add(name,delta);
			
			timer_begin.Remove (name);

			if (log) 
			{
				LogManager.Log("[GameDebug] timer " + name + " : " + delta);
			}

			if ( delete )
			{
				timer_values.Remove( name );
			}
			
			return delta;
		}
		
		public static float get(string name)
		{
			// Only works for timers stopped with delete = false.
			return timer_values[name];
		}

		public static bool isRunning( string name )
		{
			return timer_begin.ContainsKey (name);
		}

		public static float read( string name )
		{
			// Only valid for a running timer.
			return Time.realtimeSinceStartup - timer_begin[name];
		}

		public static void pause()
		{
			pauseTimeStack.Push( Time.realtimeSinceStartup );
		}

		// http://docs.unity3d.com/ScriptReference/MonoBehaviour.OnApplicationPause.html
		// pauseTime ile resumeTime'i topla timerBeginTimeStamps'larini bu sure kadar ileri al
		public static void resume()
		{
			// Pauses can nest; only the outermost resume shifts the start times. For example, a
			// pause at 100 s with resume at 130 s moves a start of 40 s to 70 s, so the 30 s
			// paused is not counted.
			if (pauseTimeStack.Count == 1) {
				float pauseTime = Time.realtimeSinceStartup - pauseTimeStack.Pop ();
				LogManager.Log ("[GameDebug] paused time: " + pauseTime);
				// The keys are copied because the loop writes to the dictionary.
				List<string> names = new List<string> (timer_begin.Keys);
				foreach (string name in names) {
					timer_begin [name] += pauseTime;
				}
			}
			else if (pauseTimeStack.Count > 1) {
				pauseTimeStack.Pop ();
			} else {
				LogManager.Log ("[GameDebug] [" + Time.realtimeSinceStartup + "] pauseCount != resumeCount");
			}
		}
	}
}
