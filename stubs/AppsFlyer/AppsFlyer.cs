// Stand-in for the legacy AppsFlyer Unity plugin (v4 API), the analytics service: each call is written to the log.
using UnityEngine;

public static class AppsFlyer
{
    public static void setAppsFlyerKey(string key) => Debug.Log("AppsFlyer.setAppsFlyerKey " + key);

    public static void setAppID(string appleAppId) => Debug.Log("AppsFlyer.setAppID " + appleAppId);

    public static void trackAppLaunch() => Debug.Log("AppsFlyer.trackAppLaunch");

    public static void init(string devKey, string callbackObject) => Debug.Log("AppsFlyer.init " + devKey + " " + callbackObject);

    public static void trackEvent(string eventName, string eventValue) => Debug.Log("AppsFlyer.trackEvent " + eventName + " " + eventValue);
}
