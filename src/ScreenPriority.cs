/*
 * Queues screen actions by priority. lockScreen runs an action at once when nothing holds the
 * screen and otherwise queues it. unlockScreen releases the holder and runs the first queued entry
 * whose priority equals the highest queued one.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScreenPriorityInfo
{
	public int priority;
	public System.Action action;
}

public class ScreenPriority : MonoBehaviour 
{
	public static ScreenPriority instance;

	/// <summary>
	/// The entry currently holding the screen, or null when the screen is free.
	/// </summary>
	ScreenPriorityInfo actual;
	List<ScreenPriorityInfo> list = new List<ScreenPriorityInfo>();

	void Awake()
	{
		instance = this;
	}	

	public void lockScreen(int priority, System.Action action)
	{
		if (actual == null)
		{
			actual = new ScreenPriorityInfo();
			actual.priority = priority;
			actual.action = action;
			if (actual.action!=null)
			{
				actual.action();
			}
		}
		else
		{
			ScreenPriorityInfo info = new ScreenPriorityInfo();
			info.priority = priority;
			info.action = action;
			list.Add(info);
		}
	}

	int maxPriority()
	{
		int max = 0;
		foreach (ScreenPriorityInfo info in list)
		{
			max = Mathf.Max(max, info.priority);
		}
		return max;
	}

	public void unlockScreen()
	{
		// The maximum is taken before the holder is cleared. With queued priorities 2, 5, 5, the
		// first 5 (index 1) runs and is removed. With an empty list, actual stays null.
		int max = maxPriority();
		actual = null;

		for (int i = 0; i < list.Count; i++) 
		{	
			if (list[i].priority >= max)
			{
				actual = list[i];
				if (actual.action!=null)
				{
					actual.action();
				}
				list.RemoveAt(i);
				break;
			}
		}
	}
}
