// Stand-in for the GameAnalytics SDK (an analytics service, not to be had here): only the types that
// ZenneRoMgr names. The kit's OGAnalytics stand-in takes them and logs the events.
namespace GameAnalyticsSDK
{
	public static class GA_Resource
	{
		public enum GAResourceFlowType { GAResourceFlowTypeSource = 1, GAResourceFlowTypeSink = 2 }
	}
}

// Imported by ZenneRoMgr.cs; nothing in it is called.
namespace GameAnalyticsSDK.EventValidator
{
}
