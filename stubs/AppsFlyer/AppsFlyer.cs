// Stand-in for AppsFlyer: install and event tracking; records nothing here.
using System.Collections.Generic;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) { }
    public static void setAppID(string appleAppId) { }
    public static void init(string devKey) { }
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues) { }
}
