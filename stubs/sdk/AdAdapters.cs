// Stand-ins for the ad networks' adapters: one stand-in per ad kind, each network's class naming
// it. A load fails for an entry with an empty codeId and succeeds otherwise; shows are printed and
// reported through EventUtils, and videos close after their reward.
using System;
using UnityEngine;

public abstract class AdKindStandIn
{
    protected bool Load(AdEntity entity, string kind)
    {
        bool loaded = !string.IsNullOrEmpty(entity.codeId);
        if (loaded)
            EventUtils.onEventPullSuccess(entity);
        else
            EventUtils.onEventPullFail(entity, "-1", "codeId is empty");
        EngineHost.Device("[ad] " + kind + " " + entity.adPlatform + " " + entity.codeId + (loaded ? " loaded" : " failed to load"));
        return loaded;
    }

    protected void Show(AdEntity entity, string kind)
    {
        EngineHost.Device("[ad] " + kind + " shown: " + entity.adPlatform + " " + entity.codeId + " (" + entity.actionName + ")");
        EventUtils.onEventShowSuccess(entity);
    }

    protected void Closed(AdEntity entity, string kind)
    {
        EngineHost.Device("[ad] " + kind + " closed: " + entity.adPlatform + " " + entity.codeId);
    }

    protected void PlayVideo(AdEntity entity, string kind, Action<bool> callback)
    {
        Show(entity, kind);
        EventUtils.onEventAdComplete(entity);
        callback(true);
        Closed(entity, kind);
    }
}

public class SplashAdStandIn : AdKindStandIn
{
    public void LoadSplshAd(AdEntity entity, ZXADSplashListener listener, Action<bool> callback)
    {
        if (!Load(entity, "splash"))
        {
            callback(false);
            return;
        }
        callback(true);
        Show(entity, "splash");
        Closed(entity, "splash");
        listener.onAdClose();
    }
}

public class CSJSplshADUtils : SplashAdStandIn
{
    public static readonly CSJSplshADUtils Instance = new CSJSplshADUtils();

    public void LoadSplshAd(AdEntity entity, AndroidJavaObject activity, AndroidJavaObject splashAdManager, ZXADSplashListener listener, Action<bool> callback)
    {
        LoadSplshAd(entity, listener, callback);
    }
}

public class GDTSplshAdUtils : SplashAdStandIn { public static readonly GDTSplshAdUtils Instance = new GDTSplshAdUtils(); }
public class ZXHCSplashUtil : SplashAdStandIn { public static readonly ZXHCSplashUtil Instance = new ZXHCSplashUtil(); }

/// <summary>Banner and feed (big image) ads: shown until the network is told to close them.</summary>
public abstract class ShownAdStandIn : AdKindStandIn
{
    private AdEntity showing;

    protected void ShowAd(AdEntity entity, string kind, Action<bool> callback)
    {
        Show(entity, kind);
        showing = entity;
        callback(true);
    }

    protected void CloseAd(string kind)
    {
        if (showing != null)
        {
            Closed(showing, kind);
            showing = null;
        }
    }
}

public class BannerAdStandIn : ShownAdStandIn
{
    public void LoadCacheBannerAd(AdEntity entity, Action<bool> callback) { callback(Load(entity, "banner")); }
    public void ShowCacheBannerAd(AdEntity entity, Action<bool> callback) { ShowAd(entity, "banner", callback); }
    public void CloseBannerAd() { CloseAd("banner"); }
}

public class FeedAdStandIn : ShownAdStandIn
{
    public void LoadCacheFeedAd(AdEntity entity, Action<bool> callback) { callback(Load(entity, "feed")); }
    public void ShowCacheFeedAd(AdEntity entity, Action<bool> callback) { ShowAd(entity, "feed", callback); }
    public void CloseFeedAd() { CloseAd("feed"); }
}

public class CSJBannerUtil : BannerAdStandIn { public static readonly CSJBannerUtil Instance = new CSJBannerUtil(); }
public class GDTBannerAdUtil : BannerAdStandIn { public static readonly GDTBannerAdUtil Instance = new GDTBannerAdUtil(); }
public class CSJFeedUtil : FeedAdStandIn { public static readonly CSJFeedUtil Instance = new CSJFeedUtil(); }
public class GDTFeedAdUtil : FeedAdStandIn { public static readonly GDTFeedAdUtil Instance = new GDTFeedAdUtil(); }
public class ZXHCFeedUtil : FeedAdStandIn { public static readonly ZXHCFeedUtil Instance = new ZXHCFeedUtil(); }

/// <summary>Interstitial ads close themselves after showing.</summary>
public class InterstitialAdStandIn : AdKindStandIn
{
    public void LoadCacheInterstitialAd(AdEntity entity, Action<bool> callback) { callback(Load(entity, "interstitial")); }

    public void PlayCacheInterstitialAd(AdEntity entity, Action<bool> callback)
    {
        Show(entity, "interstitial");
        callback(true);
        Closed(entity, "interstitial");
    }
}

public class CSJInterstitialUtil : InterstitialAdStandIn { public static readonly CSJInterstitialUtil Instance = new CSJInterstitialUtil(); }
public class GDTInterstitialAdUtil : InterstitialAdStandIn { public static readonly GDTInterstitialAdUtil Instance = new GDTInterstitialAdUtil(); }

/// <summary>Full-screen videos play to the end, then close.</summary>
public class FullScreenAdStandIn : AdKindStandIn
{
    public void LoadCacheFullScreeVideoAd(AdEntity entity, Action<AdEntity> callback) { callback(Load(entity, "full-screen video") ? entity : null); }

    public void PlayCacheFullScreeVideoAd(AdEntity entity, ZXADFullScreenVideoListener listener, Action<bool> callback)
    {
        PlayVideo(entity, "full-screen video", callback);
        listener.onAdClose(entity);
    }
}

public class CSJFullScreenUtil : FullScreenAdStandIn { public static readonly CSJFullScreenUtil Instance = new CSJFullScreenUtil(); }
public class GDTFullScreenAdUtil : FullScreenAdStandIn { public static readonly GDTFullScreenAdUtil Instance = new GDTFullScreenAdUtil(); }

/// <summary>Reward videos play to the end, give their reward, then close.</summary>
public class RewardAdStandIn : AdKindStandIn
{
    public void LoadCacheRewardAd(AdEntity entity, Action<AdEntity> callback) { callback(Load(entity, "reward video") ? entity : null); }

    public void playCacheRewardAd(AdEntity entity, ZXADRewardVideoListener listener, Action<bool> callback)
    {
        PlayVideo(entity, "reward video", callback);
        listener.onAdClose(entity);
    }
}

public class CSJRewardUtil : RewardAdStandIn { public static readonly CSJRewardUtil Instance = new CSJRewardUtil(); }
public class GDTRewardAdUtil : RewardAdStandIn { public static readonly GDTRewardAdUtil Instance = new GDTRewardAdUtil(); }
public class YLBRewardAdUtil : RewardAdStandIn { public static readonly YLBRewardAdUtil Instance = new YLBRewardAdUtil(); }
