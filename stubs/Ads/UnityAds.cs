// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service here, videos "play" for one frame
// and end as the setting ADS says.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => AdsSetting.Value != "none";

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ads] Unity video ad shown (" + placementId + ")");
            ShowResult result = AdsSetting.Value == "skipped" ? ShowResult.Skipped
                : AdsSetting.Fails ? ShowResult.Failed : ShowResult.Finished;
            Engine.NextFrame(() => options?.resultCallback?.Invoke(result));
        }
    }
}
