/*
 * Records the local time under a name as six PlayerPrefsx integers and later reports the whole
 * seconds elapsed since then. For a name never stamped, the first SecondsSinceStamp call records
 * the current time and returns -1, so later calls measure from that moment.
 */
using UnityEngine;

public class TimestampManager : SingletonScript<TimestampManager> {

    public void StampTime(string name)
    {
        // DateTime.Now is local time, so clock or time-zone changes between a stamp and a read
        // shift the result.
        System.DateTime now = System.DateTime.Now;

        PlayerPrefsx.SetInt("LastYear" + name, now.Year);
        PlayerPrefsx.SetInt("LastMonth" + name, now.Month);
        PlayerPrefsx.SetInt("LastDay" + name, now.Day);
        PlayerPrefsx.SetInt("LastHour" + name, now.Hour);
        PlayerPrefsx.SetInt("LastMinute" + name, now.Minute);
        PlayerPrefsx.SetInt("LastSecond" + name, now.Second);
    }

    public int SecondsSinceStamp(string name)
    {
        // Only the year key is checked, and any other missing part falls back to the current value
        // below.
        if(!PlayerPrefsx.HasKey("LastYear" + name))
        {
            StampTime(name);
            return -1;
        }

        System.DateTime now = System.DateTime.Now;

        int year = PlayerPrefsx.GetInt("LastYear" + name, now.Year);
        int month = PlayerPrefsx.GetInt("LastMonth" + name, now.Month);
        int day = PlayerPrefsx.GetInt("LastDay" + name, now.Day);
        int hour = PlayerPrefsx.GetInt("LastHour" + name, now.Hour);
        int minute = PlayerPrefsx.GetInt("LastMinute" + name, now.Minute);
        int second = PlayerPrefsx.GetInt("LastSecond" + name, now.Second);          

        // Stamps keep whole seconds, so the result has one-second resolution.
        System.DateTime lastTime = new System.DateTime(year, month, day, hour, minute, second);

        // Convert.ToInt32 rounds to the nearest integer, e.g. a stamp at 10:00:05 read at
        // 10:01:07.6 gives 62.6 seconds, which rounds to 63.
        return System.Convert.ToInt32((now - lastTime).TotalSeconds);
    }

}
