/*
 * Schedules the seven-day daily reward reminder. It clears all alarms, then registers one
 * SevenDaily alarm at 18:00 today or tomorrow, counting days from the first reward date in
 * PlayerPrefs. Nothing is scheduled when notices are off or the period has expired.
 */
using UnityEngine;
using PriveLio;
using System;
using Data;

public static class Notification 
{
	const int DAILY_ALARM_HOUR = 18;

	public static void RegisterAlarm()
	{
		AllUnRegister();
		RegisterSevenDaysDailyAlarm();
	}

	public static void RegisterSevenDaysDailyAlarm()
	{
		if (DataContainer<Root>.Data.options.record.isNotice == false)
			return;

		if (IsExpiredSevenDaysDailyReward() == true)
			return;

		string firstDate = PlayerPrefs.GetString("dailyRewardFirstDate", DateTime.Today.AddDays(1).ToString());
		DateTime dt = DateTime.Parse(firstDate);

		// Example: a first date of today gives 1 and "6 days left" tomorrow; five days ago gives 6
		// and "ends today" tomorrow; no stored date means tomorrow, giving 0 and an alarm today.
		int intervalDate = (DateTime.Today - dt).Days + 1;

		if (intervalDate  > -1)
		{
			string title = "Space bunny"; 
			string msg = string.Empty;
			if (intervalDate == 0)
			{
				msg = string.Format("Get daily reward and pop more bubbles! It has just started!");
				Alarm.Register("SevenDaily", title, msg, GetFireTickAfterDays(0), false);
			}
			else if (7 - intervalDate == 1)
			{
				msg = string.Format("Get daily reward and pop more bubbles! It ends today!");
				Alarm.Register("SevenDaily", title, msg, GetFireTickAfterDays(1), false);
			}
			else
			{
				msg = string.Format("Get daily reward and pop more bubbles! Only {0} days left!", (7 - intervalDate));
				Alarm.Register("SevenDaily", title, msg, GetFireTickAfterDays(1), false);
			}
		}
	}

	public static bool IsExpiredSevenDaysDailyReward()
	{
		bool bIsExpired = false;

		string firstDate = PlayerPrefs.GetString("dailyRewardFirstDate", DateTime.Today.ToString());
		DateTime dt = DateTime.Parse(firstDate);
		
		int range = (DateTime.Today - dt).Days;

		// Expired from the sixth day after the first date; with no stored date it counts as today
		// and is not expired.
		if (range >= 6)
		{
			bIsExpired = true;
		}
		else
		{
			bIsExpired = false;
		}
		return bIsExpired;
	}

	private static DateTime GetFireTickAfterDays(int days)
	{
		DateTime dt = DateTime.Today.AddDays(days).AddHours(DAILY_ALARM_HOUR);
		return dt;
	}

	public static void AllUnRegister()
	{
		Alarm.AllUnregister();
	}
}
