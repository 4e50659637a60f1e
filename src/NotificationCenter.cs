using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Name-based notifications: posting a name calls the public method of that name on each observer
/// registered for it. Destroyed observers are dropped when a notification reaches them.
/// </summary>
public class NotificationCenter
{
	private static NotificationCenter defaultCenter;

	private Dictionary<string, List<Component>> notifications = new Dictionary<string, List<Component>>();

	public static NotificationCenter DefaultCenter
	{
		get
		{
			if (defaultCenter == null)
			{
				defaultCenter = new NotificationCenter();
			}
			return defaultCenter;
		}
	}

	public void AddObserver(Component observer, string name)
	{
		List<Component> observers;
		if (!notifications.TryGetValue(name, out observers))
		{
			observers = new List<Component>();
			notifications[name] = observers;
		}
		if (!observers.Contains(observer))
		{
			observers.Add(observer);
		}
	}

	public void PostNotification(Component sender, string name)
	{
		List<Component> observers;
		if (!notifications.TryGetValue(name, out observers))
		{
			return;
		}
		observers.RemoveAll(observer => observer == null);
		foreach (Component observer in observers.ToArray())
		{
			observer.SendMessage(name);
		}
	}
}
