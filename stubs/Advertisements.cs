// A plain stand-in for Unity Ads (UnityEngine.Advertisements); not the real thing.
// Only the members the game's scripts call. Placements are ready while the device is online;
// Show answers on a later frame with the viewer's outcome, NextResult.
using System;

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
        public Action<ShowResult> resultCallback { get; set; }
    }

    public static class Advertisement
    {
        // Stand-in only: the outcome of the next Show, set by the Player host or a test.
        // It goes back to Finished once a Show has used it.
        public static ShowResult NextResult = ShowResult.Finished;

        const float ViewSeconds = 1f;

        public static bool IsReady(string placementId)
        {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        public static void Show(string placementId, ShowOptions showOptions)
        {
            ShowResult result = NextResult;
            NextResult = ShowResult.Finished;
            Debug.Log("Advertisement: showing " + placementId);
            Engine.After(ViewSeconds, () =>
            {
                Debug.Log("Advertisement: " + placementId + " " + result);
                if (showOptions != null && showOptions.resultCallback != null)
                    showOptions.resultCallback(result);
            });
        }
    }
}
