// Stand-in for the Flurry analytics plug-in: not rebuilt. It prints and keeps each event with its
// parameters, and the user id.
using System;
using System.Collections.Generic;
using System.Linq;

public static class FlurryBinding
{
	public static readonly List<string> events = new List<string>();
	public static string userId;

	public static void logEvent(string eventName, bool isTimed)
	{
		events.Add(eventName);
		Console.WriteLine("[Flurry] " + eventName);
	}

	public static void logEventWithParameters(string eventName, Dictionary<string, string> parameters, bool isTimed)
	{
		logEvent(eventName + " " + string.Join(",", parameters.Select(p => p.Key + "=" + p.Value)), isTimed);
	}

	public static void setUserid(string userId)
	{
		FlurryBinding.userId = userId;
		Console.WriteLine("[Flurry] user id " + userId);
	}
}
