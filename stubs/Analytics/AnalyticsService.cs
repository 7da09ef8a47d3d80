// Stands in for the analytics service. Nothing is sent: the tracked events are kept in Events,
// in order, as "type key=value,...".
using System.Collections.Generic;

public static class AnalyticsService
{
	public static readonly List<string> Events = new List<string>();

	public static void TrackEvent(string strType, string strParams)
	{
		Events.Add(strType + " " + strParams);
	}
}
