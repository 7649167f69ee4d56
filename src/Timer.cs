using System;
using UnityEngine;

/// <summary>
/// Count-down on the engine clock, from the given seconds to zero. It keeps nothing itself: callers
/// that must outlive the scene save the remaining seconds and build a new Timer from them.
/// </summary>
public class Timer
{
	float endTime;

	// idx is the caller's slot number; the count-down itself does not need it.
	public Timer(int idx, float seconds){
		endTime = Time.time + seconds;
	}

	public bool IsTimeOver(){
		return Time.time >= endTime;
	}

	float RemainingSeconds {
		get { return Math.Max(0f, endTime - Time.time); }
	}

	// Days, hours, minutes, seconds and milliseconds.
	public TimeSpan RemainingTimeDHMSM {
		get { return TimeSpan.FromMilliseconds(Math.Floor(RemainingSeconds * 1000.0)); }
	}

	// Whole seconds; the started second is dropped.
	public TimeSpan RemainingTimeHMS {
		get { return TimeSpan.FromSeconds(Math.Floor(RemainingSeconds)); }
	}

	// "hh:mm:ss", hours not wrapped at a day.
	public string RemainingTimeHMS2String {
		get {
			TimeSpan t = RemainingTimeHMS;
			return string.Format("{0:00}:{1:00}:{2:00}", (int)t.TotalHours, t.Minutes, t.Seconds);
		}
	}

	// "mm:ss", minutes not wrapped at an hour.
	public string RemainingTimeMS {
		get {
			TimeSpan t = RemainingTimeHMS;
			return string.Format("{0:00}:{1:00}", (int)t.TotalMinutes, t.Seconds);
		}
	}
}
