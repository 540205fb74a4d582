/*
 * Sends custom Unity Analytics events, with either an int value or a label and string value as
 * parameters.
 */
using System.Collections.Generic;
using UnityEngine.Analytics;

public class AnalyticsManager : SingletonPersistent<AnalyticsManager>
{
	public void SendEvent (string eventName, int value)
	{
		Analytics.CustomEvent (eventName, new Dictionary<string, object> { { "value", value } });
	}

	public void SendEvent (string eventName, string label, string value)
	{
		Analytics.CustomEvent (eventName, new Dictionary<string, object> { { "label", label }, { "value", value } });
	}
}
