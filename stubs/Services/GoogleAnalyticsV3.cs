/*
 * Stand-in for the Google Analytics plugin component that sits on the same object as
 * ObvoTo.GoogleSDK.GA: it prints the session start and each screen and event.
 */
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
	public void StartSession()
	{
		Debug.Log("[analytics] session started");
	}

	public void LogScreen(string title)
	{
		Debug.Log("[analytics] screen " + title);
	}

	public void LogEvent(string category, string action, string label, long value)
	{
		Debug.Log("[analytics] event " + category + " / " + action + " / " + label + " = " + value);
	}
}
