// Stand-in for the ads service (Unity Ads): no ad is shown. EngineHost.AdsReady says whether an ad
// is ready, and Show hands EngineHost.AdsResult to the callback at once.
using System;

namespace UnityEngine.Advertisements
{
    public enum ShowResult { Failed, Skipped, Finished }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        public static bool IsReady(string placementId) => EngineHost.AdsReady;

        /// <summary>When an ad is ready, the callback gets EngineHost.AdsResult before Show returns; otherwise nothing happens.</summary>
        public static void Show(string placementId, ShowOptions options)
        {
            if (EngineHost.AdsReady) options?.resultCallback?.Invoke(EngineHost.AdsResult);
        }
    }
}
