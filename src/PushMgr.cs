/*
 * Schedules and cancels local notifications through VelsazoLib using IDs 1 to 7. ID 1 holds the
 * lives-refilled reminder, and IDs 2 to 7 hold the daily return reminders.
 */
using UnityEngine;

public class PushMgr
{
	public PushMgr()
	{

	}

	public void ScheduleDailyPush()
	{
		// Starts at 2 so that ID 1 stays free for the lives reminder. For day 2, the delay is
		// 2*24*60*60*2 = 345600 seconds.
		for(int day = 2; day <= 7; day++)
		{
			VelsazoLib.Instance.PushNotification(day, "Juicy Candy Blast Day"+day.ToString(), "Alice need your help: (Let's get back to candyland!!", day * 24 * 60 * 60 * 2);
		}
	}

	public void ScheduledFullLivePush(int seconds)
	{
		// Cancels any earlier reminder under ID 1 before scheduling the new one.
		VelsazoLib.Instance.RemoveNotificationByID(1);
		VelsazoLib.Instance.PushNotification(1, "Juicy Candy Blast", "Your lives was refilled, time to play!!", seconds);
	}

	public void ClearAllPush()
	{
		// Covers ID 1 too, so the lives reminder is cleared as well.
		for(int day = 1; day <= 7; day++) {
			VelsazoLib.Instance.RemoveNotificationByID(day);
		}
	}

	public void ClearOldFullLivesPush()
	{
		VelsazoLib.Instance.RemoveNotificationByID(1);
	}
}
