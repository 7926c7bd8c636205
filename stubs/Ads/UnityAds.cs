// Stand-in for Unity Ads (UnityEngine.Advertisements): no ad service here, videos "play" for one frame.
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
        /// <summary>Stand-in only: whether an ad is served; a test may set it false.</summary>
        public static bool served = true;
        /// <summary>Stand-in only: the result the next shown ad ends with.</summary>
        public static ShowResult nextResult = ShowResult.Finished;

        public static bool IsReady(string placementId) => served;

        public static void Show(string placementId, ShowOptions options)
        {
            Console.WriteLine("[ads] Unity video ad shown (" + placementId + ")");
            ShowResult result = nextResult;
            Engine.NextFrame(() => options?.resultCallback?.Invoke(result));
        }
    }
}
