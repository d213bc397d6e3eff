// Stand-in for the Unity Ads service (UnityEngine.Advertisements): no ad network is reached. An ad is ready
// unless the host says not, and Show keeps the placement shown and reports the result that the host set.
using System;
using System.Collections.Generic;

namespace UnityEngine.Advertisements
{
    public enum ShowResult
    {
        Failed,
        Skipped,
        Finished
    }

    public class ShowOptions
    {
        public Action<ShowResult> resultCallback;
    }

    public static class Advertisement
    {
        public static bool ready = true;
        public static ShowResult result = ShowResult.Finished;
        public static readonly List<string> shown = new List<string>();

        public static bool IsReady() => ready;

        public static bool IsReady(string placementId) => ready;

        public static void Show(string placementId, ShowOptions showOptions)
        {
            shown.Add(placementId);
            showOptions.resultCallback?.Invoke(result);
        }
    }
}
