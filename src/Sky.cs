/*
 * Stores the weather, hour and day as integers set by the Sync methods, and Load pushes them
 * through SendMessage to this GameObject as ChangeWeather, SetHour and SetDay.
 */
using UnityEngine;

[System.Serializable]
public class Sky : MonoBehaviour {

	[System.NonSerialized]
	static public Sky code;
	
	public int weatherForecaster = 0;

	public int hour = 0;
	public int day = 0;
	
	public void Awake() {
		// Only the first instance to wake becomes Sky.code.
		if (!code) {
			code = this;
		}
	}
	
	public void SyncWeather (int val) {
		weatherForecaster = val;
	}
	
	public void SyncHour(int val) {
		hour = val;
	}
	
	public void SyncDay(int val) {
		day = val; 
	}
	
	public void Load() {
		SendMessage("ChangeWeather", weatherForecaster);
		SendMessage("SetHour", hour);
		SendMessage("SetDay", day);
	}

}
