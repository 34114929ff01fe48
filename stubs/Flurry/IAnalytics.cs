// Stand-in for the Flurry analytics SDK's IAnalytics interface (not the real SDK; see README).
using System.Collections.Generic;

namespace Analytics
{
	public interface IAnalytics
	{
		void SetLogLevel(LogLevel level);
		void StartSession(string iosApiKey, string androidApiKey);
		EventRecordStatus LogEvent(string eventName, Dictionary<string, string> parameters);
		EventRecordStatus BeginLogEvent(string eventName);
		EventRecordStatus EndLogEvent(string eventName);
	}
}
