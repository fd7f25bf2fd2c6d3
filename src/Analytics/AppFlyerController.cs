/*
 * Sends analytics to AppsFlyer. Init sets the dev key and app id for the running platform. It then
 * starts tracking with trackAppLaunch on iOS or with init on Android, passing the name of the
 * callback object; other platforms get only the key and id. Each Send joins both arguments into
 * one event name, "name - value", with an empty event value.
 */
namespace Analytics
{
    public class AppFlyerController : IAnalitycsController
    {
        /// <summary>
        /// A single-string Id, so Android and iOS use the same key.
        /// </summary>
        private Id _appsFlyerKey = new Id("APPSFLYER_DEV_KEY");
        private Id _appID = new Id("com.example.game", "APP_STORE_APP_ID");

        public void Init()
        {
            AppsFlyer.setAppsFlyerKey(_appsFlyerKey.CurrentPlatformId);
            AppsFlyer.setAppID(_appID.CurrentPlatformId);

            if (UnityEngine.Application.platform ==  UnityEngine.RuntimePlatform.IPhonePlayer)
            {
                AppsFlyer.trackAppLaunch();
            }
            else if (UnityEngine.Application.platform ==  UnityEngine.RuntimePlatform.Android)
            {
                AppsFlyer.init(_appsFlyerKey.CurrentPlatformId, "AppsFlyerTrackerCallbacks"); 
            }
        }

        public void Send(string param1, double value)
        {
            AppsFlyer.trackEvent(param1 + " - " + value, string.Empty);
        }

        public void Send(string param1, int value)
        {
            AppsFlyer.trackEvent(param1 + " - " + value, string.Empty);
        }

        public void Send(string param1, string param2)
        {
            AppsFlyer.trackEvent(param1 + " - " + param2, string.Empty);
        }
    }
}
