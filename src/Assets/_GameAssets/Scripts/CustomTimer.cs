using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using System.Collections.Generic;

// timer that updates connected textfields within time intervals and has caching for timestamps
public class CustomTimer : MonoBehaviour {

	[System.Serializable]
	public class CustomTimerObserverEntry {
		public CustomTimerFormat format;
		public Text textField;
	}

	public enum CustomTimerFormat {
		H_MM_SS,
		MM_SS
	}

	public List<CustomTimerObserverEntry> observers;

	public string timerKey = "unbiasedTimer"; // key for caching timestamp

	public GameScript coreLink;
	public UnityEvent readyCallback;

	private DateTime unbiasedTimerEndTimestamp;

	private bool ready = true;

	private int tick = TICKS_PER_UPDATE;
	private const int TICKS_PER_UPDATE = 60;

	public bool Ready() {
		return ready;
	}

	// sets the timer to a certain time in seconds and caches that timestamp
	public void Reset(int seconds) {
		unbiasedTimerEndTimestamp = DateTime.Now.AddSeconds (seconds);
		WriteTimestamp (timerKey, unbiasedTimerEndTimestamp);

		tick = TICKS_PER_UPDATE;
		Update ();
	}

	// call this in the beginning to read cached timestamp
	public int Init() {
		unbiasedTimerEndTimestamp = ReadTimestamp (timerKey, DateTime.Now);

		// return time since timer would have reached 0
		TimeSpan timeSpan = DateTime.Now - unbiasedTimerEndTimestamp;

		Update ();

		return (int)timeSpan.TotalSeconds;
	}

	// store timestamp when app is paused
	void OnApplicationPause(bool paused) {
		if (paused)
			WriteTimestamp (timerKey, unbiasedTimerEndTimestamp);
		else
			unbiasedTimerEndTimestamp = ReadTimestamp (timerKey, DateTime.Now);
	}

	// store timestamp when app is quit
	void OnApplicationQuit() {
		WriteTimestamp (timerKey, unbiasedTimerEndTimestamp);
	}

	void Update() {
		if(tick == TICKS_PER_UPDATE) {
			tick = 0;

			TimeSpan remainingTime = unbiasedTimerEndTimestamp - DateTime.Now;

			if(remainingTime.TotalSeconds > 0) {
				ready = false;

				foreach(CustomTimerObserverEntry observer in observers) {
					string formatString = String.Empty;

					if(observer.format == CustomTimerFormat.H_MM_SS)
						formatString = "{0}:{1:D2}:{2:D2}";
					else if(observer.format == CustomTimerFormat.MM_SS)
						formatString = "{1:D2}:{2:D2}";

					observer.textField.text = String.Format(formatString, remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
				}
			}
			else if(!ready) {
				ready = true;
				readyCallback.Invoke ();
			}
		}

		tick++;
	}

	// use this to read a timestamp and parse it into a datetime-object
	DateTime ReadTimestamp(string key, DateTime defaultValue) {
		string binTimestamp = PlayerPrefs.GetString (key, "0");
		long binary = Convert.ToInt64 (binTimestamp);

		if (binary == 0)
			return defaultValue;

		return DateTime.FromBinary (binary);
	}

	// use this to store a timestamp from a datetime-object
	void WriteTimestamp(string key, DateTime time) {
		string binTimestamp = time.ToBinary ().ToString ();
		PlayerPrefs.SetString (key, binTimestamp);
	}

}
