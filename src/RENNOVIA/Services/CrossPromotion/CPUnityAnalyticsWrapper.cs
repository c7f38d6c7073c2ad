/*
 * Sends each cross promotion event to Unity Analytics, and also logs its name and key=value pairs
 * when promo.logAnalytics is set.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;

namespace RENNOVIA.Services.CrossPromotion
{
	public static class CPUnityAnalyticsWrapper
	{
		public static void SendEvent(string eventName, Dictionary<string, object> eventData)
		{
			if (AppSettings.instance.promo.logAnalytics)
			{
				Debug.Log("CP/Analytics: " + eventName + " " + string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value)));
			}
			Analytics.CustomEvent(eventName, eventData);
		}
	}
}
