/*
 * Static helpers that convert between DateTime and whole seconds counted from the 1970 epoch,
 * taken as UTC and shifted into local time.
 */
using System;
using UnityEngine;

public class TimeUtils{

    public TimeUtils()
    {

    }

    public static long GetTimeStamp()
    {
        // Convert.ToInt64 rounds the seconds to the nearest whole number instead of truncating
        // them.
        return Convert.ToInt64((DateTime.Now - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0))).TotalSeconds);
    }

    public static DateTime ConvertLongToDateTime(long seconds)
    {
        return TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0)).AddSeconds(seconds);
    }

    public static long ConvertDateTimeToLong(DateTime time)
    {
        return Convert.ToInt64((time - TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1, 0, 0, 0, 0))).TotalSeconds);
    }

    public static bool IsSameDay(DateTime date1, DateTime date2)
    {
        bool ret = false;
        // Compares only the date parts, so 23:59 and 00:01 on the next day count as different
        // days.
        if(date1.Date == date2.Date)
        {
            ret = true;
        }
        return ret;
    }
}
