using System;
using UnityEngine.Advertisements;

/// <summary>
/// Rewarded video ads. The callback gets how the video ended; only Finished earns a reward.
/// </summary>
public static class Ads
{
    public static void ShowVideo(Action<ShowResult> onDone)
    {
        Advertisement.Show(onDone);
    }
}
