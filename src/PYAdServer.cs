using System;
using SYLELIX;
using UnityEngine.Advertisements;

/// <summary>
/// Reward data of one ad type.
/// </summary>
[Serializable]
public class PYAdData
{
    public int coin;
}

/// <summary>
/// Rewarded ads by type: holds each type's reward and plays the video that pays it.
/// </summary>
public class PYAdServer : ValueManager<PYAdServer, PYAdServer.AdType, PYAdData>
{
    public enum AdType
    {
        Shop,
        Gift,
        Continue,
    }

    protected override void OnInitialize()
    {
        base.OnInitialize();
        foreach (AdType type in Enum.GetValues(typeof(AdType)))
            Set(type, new PYAdData { coin = SingletonSO<BRConfig>.Instance.adReward });
    }

    /// <summary>
    /// Plays a video; a finished one hands its reward to Constants.AD_REWARD_HANDLE. The results
    /// screen continues through Ads.ShowVideo itself, so it does not come through here.
    /// </summary>
    public static void Show(AdType type)
    {
        Ads.ShowVideo(result =>
        {
            if (result == ShowResult.Finished)
                Constants.AD_REWARD_HANDLE(type);
        });
    }
}
