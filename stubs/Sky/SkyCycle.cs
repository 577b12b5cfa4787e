// Stand-in for the sky asset on the game's Sky object: it keeps the weather and the camera it is
// sent, runs the clock from the hour and day it is set to (day from 6 to 20 lasting the day length,
// night the night length, in minutes) and reports its hour and day as it starts, and each new one,
// to the object's Sky (SyncHour, SyncDay). Without a length the clock stands. It draws nothing.
using UnityEngine;

public class SkyCycle : MonoBehaviour
{
    public int weather, day, dayLength, nightLength;
    public float hour;
    public GameObject cam;
    public void ChangeWeather(int value) { weather = value; }
    public void SetHour(int value) { hour = value; }
    public void SetDay(int value) { day = value; }
    public void SetCamera(GameObject value) { cam = value; }
    public void SetDayLength(int minutes) { dayLength = minutes; }
    public void SetNightLength(int minutes) { nightLength = minutes; }

    void Start()
    {
        SendMessage("SyncHour", (int)hour);
        SendMessage("SyncDay", day);
    }

    void Update()
    {
        bool night = hour >= 20 || hour < 6;
        int minutes = night ? nightLength : dayLength;
        if (minutes <= 0) return;
        int before = (int)hour;
        // the night's ten hours pass in the night length, the day's fourteen in the day length
        hour += Time.deltaTime / 60 * (night ? 10 : 14) / minutes;
        if (hour >= 24)
        {
            hour -= 24;
            SendMessage("SyncDay", ++day);
        }
        if ((int)hour != before) SendMessage("SyncHour", (int)hour);
    }
}
