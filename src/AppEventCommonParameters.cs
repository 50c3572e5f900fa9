using System;
using UnityEngine;

public static class AppEventCommonParameters
{
	private const string KEY_ACCOUNT_CREATED = "AccountCreatedDate";

	// Whole days since the account was created on this device (0 on the first day).
	public static int GetDurationAfterAccountCreated()
	{
		long ticks;
		if (!long.TryParse(PlayerPrefs.GetString(KEY_ACCOUNT_CREATED, string.Empty), out ticks))
		{
			ticks = DateTime.Now.Date.Ticks;
			PlayerPrefs.SetString(KEY_ACCOUNT_CREATED, ticks.ToString());
			PlayerPrefs.Save();
		}
		return (int)(DateTime.Now.Date - new DateTime(ticks)).TotalDays;
	}

	public static bool IsDifferentDay(DateTime date)
	{
		return date.Date != DateTime.Now.Date;
	}
}
