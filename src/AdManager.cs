/*
 * Loads and shows ads from several ad platforms through one shared singleton. InitAd fetches
 * per-platform app IDs from the server and initializes each SDK it recognizes; only LoadSplashAd
 * refuses to run before that succeeds. Each ad kind follows the same path: an HTTP request for a
 * slot returns a primary AdEntity with backups, these are flattened into one ordered list, and a
 * self-referencing callback tries the entries in turn, moving to the next on failure, while a
 * switch sends each entry to a per-platform helper by its adPlatform string. Banner, feed,
 * interstitial, full-screen and reward ads that load are cached in ZXADConfig under the slot name
 * and removed when shown. Full-screen and reward videos keep two cache groups, "A" and "B", and
 * playback picks the group with the higher codePrice.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using LitJson;
using ByteDance.Union;
using UnityEngine;

/// <summary>
/// Singleton: the constructor is private, so Instance is the only way to reach it, and every field
/// below is shared by all callers.
/// </summary>
public class AdManager
{
    /// <summary>
    /// Binds to a native function linked into the player binary itself ("__Internal") rather than
    /// to a separately loaded library.
    /// </summary>
    [DllImport("__Internal")] 
    
    public static extern void InitCSJSDK(string appId);

    /// <summary>
    /// Returns the single instance built by the static initializer of singleInstance, so it is
    /// never null.
    /// </summary>
    public static AdManager Instance
    {
        get
        {
            return singleInstance;
        }
    }
    /// <summary>
    /// LoadSplashAd is the only method that checks this flag; the banner, feed, interstitial and
    /// video loaders send their requests without it. A failed InitAd does not reset it, so a flag
    /// set by an earlier successful run stays true.
    /// </summary>
    private bool IsInitAd = false;//是否初始化AD公共参数成功
    private string AdConfigUrl = "v1/fetch/adAppIds";//广告配置接口
    /// <summary>
    /// Every slot load below requests this same path and tells slots apart only by its "slotName"
    /// parameter.
    /// </summary>
    private string AdLoadUrl = "v4/ads";//请求广告接口
    /// <summary>
    /// InitAd sets this to true. The next A-group reward load then reverses its candidate list and
    /// clears the flag, so only that one load tries its list from back to front.
    /// </summary>
    private bool IsFirstLoadRewardAd = false;
    /// <summary>
    /// Same role as IsFirstLoadRewardAd, but consumed by the first A-group full-screen video load
    /// after InitAd.
    /// </summary>
    private bool IsFirstLoadFSAd = false;
    /// <summary>
    /// Created once, when the type is first used; the Instance property only hands out this object.
    /// </summary>
    private static readonly AdManager singleInstance = new AdManager();
    /*CSJ开屏广告使用*/
    /*Unity   获取开屏广告管理器*/
    private UnityEngine.AndroidJavaObject activity;
    /// <summary>
    /// Cached by GetSplashAdManager after the first call so the Java lookup runs only once.
    /// </summary>
    private UnityEngine.AndroidJavaObject mSplashAdManager;

    /// <summary>
    /// Each of these callback fields is overwritten every time its loader starts a new chain.
    /// Retries pass on the chain's local delegate, which is the same object, so a field points at
    /// the most recently started chain of its kind.
    /// </summary>
    private Action<bool> SplashAdCallBack;
    private Action<bool> BannerAdCallBack;
    private Action<bool> FeedAdCallBack;
    private Action<bool> InterstitialAdCallBack;
    private Action<AdEntity> FSVideoAdCallBackA;
    private Action<AdEntity> FSVideoAdCallBackB;
    private Action<AdEntity> rewardVideoAdCallBackA;
    private Action<AdEntity> rewardVideoAdCallBackB;

    /// <summary>
    /// Lazily fetches the Java splash manager through its static getSplashAdManager call and caches
    /// it. Once it is non-null, later calls return the cached object without touching Java.
    /// </summary>
    public UnityEngine.AndroidJavaObject GetSplashAdManager()
    {
        if (mSplashAdManager != null)
            return mSplashAdManager;
        UnityEngine.AndroidJavaClass splashtAdInfoClass = new UnityEngine.AndroidJavaClass("com.bytedance.android.SplashAdManager");
        mSplashAdManager = splashtAdInfoClass.CallStatic<UnityEngine.AndroidJavaObject>("getSplashAdManager");
        return mSplashAdManager;
    }
    /*CSJ开屏广告*/
    public UnityEngine.AndroidJavaObject GetActivity()
    {
        // Reads UnityPlayer.currentActivity once and caches it. Later calls return that same
        // object even if the current activity has since changed.
        if (activity == null)
        {
            UnityEngine.AndroidJavaClass activityClass = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer");// 指定需要调用的java对象名称路径
            activity = activityClass.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity");//获取当前活动的Activity
        }

        return activity;
    }


    private AdManager()
    {

    }

    //初始化广告
    public void InitAd(Action<bool> callback)
    {
        // Resetting both flags here means the first A-group reward and full-screen loads after
        // each InitAd reverse their candidate lists again.
        IsFirstLoadRewardAd = true;
        IsFirstLoadFSAd = true;

        // Requests the ad-platform config with no parameters. The first lambda receives the parsed
        // list and the second receives an error code and message.
        HttpTool.Instance._GetAD<List<AdIdConfig>>(AdConfigUrl, null, (List<AdIdConfig> AdConfigList) =>
        {
            foreach (AdIdConfig entity in AdConfigList)
            {
                switch (entity.adPlatform)
                {
                    // For this platform the Java TTADManager.init call gets codeAppId without the
                    // null/empty check used in the other cases, and then the SDK permission
                    // request runs.
                    case "chuanshanjia":
                        AndroidJavaClass csjClass = new AndroidJavaClass("com.unity.adcommon.unity.TTADManager"); //该类是需要调用的Android类
                        csjClass.CallStatic("init", entity.codeAppId);

                        ByteDance.Union.SDK.RequestPermissionIfNecessary();
                        break;
                    case "guangdiantong":
                        // A null or empty codeAppId skips this platform silently. The loop
                        // continues, and InitAd still reports true.
                        if (entity.codeAppId != null && entity.codeAppId != "")
                            Tencent.GDT.GDTSDKManager.Init(entity.codeAppId);
                        break;
                    case "youliangbao":
                        if (entity.codeAppId != null && entity.codeAppId != "")
                        {
                            // Uses the same Java class as the "chuanshanjia" case, but calls its
                            // initYLB entry point.
                            AndroidJavaClass ylbClass = new AndroidJavaClass("com.unity.adcommon.unity.TTADManager"); //该类是需要调用的Android类
                            ylbClass.CallStatic("initYLB", entity.codeAppId);
                        }
                        break;
                    case "zxhc":
                        if (entity.codeAppId != null && entity.codeAppId != "")
                        {
                            // Passes HttpTool's IS_TEST flag to the SDK along with the app ID.
                            ZXHC.ZXHCADManager.Init(entity.codeAppId, HttpTool.Instance.IS_TEST);
                        }
                        break;
                    // Unknown platform names are only logged. They do not make InitAd fail.
                    default:
                        Debug.unityLogger.Log("AdManager", "不支持初始化" + entity.adPlatform + "的广告");
                        break;
                }
            }

            // IsInitAd is set before the callback runs, so a LoadSplashAd made from inside it is
            // accepted. The result is true whenever the config request succeeds, even if some
            // entries were skipped.
            IsInitAd = true;
            callback.Invoke(true);
        },
        (string code, string errMsg) =>
        {
            // The callback runs before the log line, and IsInitAd is left unchanged.
            callback.Invoke(false);
            Debug.unityLogger.Log("AdManager", code + "AdInit 请求失败" + errMsg);
        });
    }

    //加载开屏广告
    public void LoadSplashAd(ZXADSplashListener listener)
    {
        // Reports through the listener and returns without sending any request.
        if (!IsInitAd)
        {
            listener.onError("没有初始化");
            return;
        }

        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", "splash");
        // The splash slot name is fixed as "splash"; no caller-supplied slot is used.
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> AdConfigList) =>
        {
            Debug.unityLogger.Log("AdManager", "Splash 请求成功");
            if (AdConfigList != null && AdConfigList.Count > 0)
            {
                // Builds the ordered candidate list: the primary entry followed by its backups.
                // Only the first element of the response is used. Example: a response of [P with
                // backups X, Y] gives [P, X, Y], so P is tried first and Y last.
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(AdConfigList[0]);
                if (AdConfigList[0].backups != null && AdConfigList[0].backups.Count > 0)
                {
                    currAdlist.AddRange(AdConfigList[0].backups);
                }

                mLoadSplashAd("splash", listener, currAdlist);
            }
            else
            {
                // An empty or null response goes straight to onError; onLastError is not called
                // here.
                listener.onError("Splash数据null");
            }

        },
        (string code, string errMsg) =>
        {
            listener.onError("code" + code + "errMsg" + errMsg);
            Debug.unityLogger.Log("AdManager", "Splash 请求失败" + errMsg);
        });
    }

    //递归加载开屏广告
    private void mLoadSplashAd(string sloatName, ZXADSplashListener listener, List<AdEntity> adList)
    {
        // Returns without calling the listener, so an empty list produces only a log line.
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "Splash没有广告数据");
            return;
        }
        // This is the same list object, not a copy, so RemoveAt below shrinks the caller's list.
        // The list then holds only untried entries.
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        // actionName is set on the entity itself, before it is handed to the platform helper.
        entity.actionName = "开屏";
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<bool> callBack = null;
        // callBack captures itself so each retry can hand the same delegate to the next platform.
        // Because it also captures entity and reassigns it, the log lines always name the entry
        // currently being tried. Trace with [P, X, Y]: P fails and X is loaded; X fails and Y is
        // loaded; Y fails, the list is empty, and onLastError fires.
        SplashAdCallBack = callBack = delegate (bool bl)
        {
            // Success only logs. Showing the splash and notifying the listener are left to the
            // platform helper, which receives the listener too.
            if (bl)
            {
                Debug.unityLogger.Log("AdManager", "Splash成功 " + entity.adPlatform + " CodeID " + entity.codeId);
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "Splash失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    entity.actionName = "开屏";
                    totalEntityList.RemoveAt(0);
                    mLoadSplashPlatform(entity, listener, callBack);
                }
                else
                {
                    // Reached only after every candidate in the list has reported failure.
                    listener.onLastError();
                }

            }

        };
        // Starts the chain with the first entry. SplashAdCallBack here is the same delegate as the
        // local callBack.
        mLoadSplashPlatform(entity, listener, SplashAdCallBack);
    }

    //分发开屏广告平台
    private void mLoadSplashPlatform(AdEntity entity, ZXADSplashListener listener, Action<bool> callback)
    {
        // Chooses the helper by adPlatform. An unsupported platform invokes callback(false)
        // synchronously, so the chain moves on immediately and nests one call deeper for each
        // unsupported entry in a row.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                // This helper also needs the Android activity and the Java splash manager, and
                // both getters create them lazily on first use.
                CSJSplshADUtils.Instance.LoadSplshAd(entity, GetActivity(), GetSplashAdManager(), listener, callback);
                break;
            case "guangdiantong":
                GDTSplshAdUtils.Instance.LoadSplshAd(entity, listener, callback);
                break;
            case "zxhc":
                ZXHCSplashUtil.Instance.LoadSplshAd(entity, listener, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的Splash广告");
                callback.Invoke(false);
                break;
        }
    }



    /// <summary>
    /// Closes the banner on both helpers, whichever one is showing.
    /// </summary>
    public void CloseBannerAd()
    {
        CSJBannerUtil.Instance.CloseBannerAd();
        GDTBannerAdUtil.Instance.CloseBannerAd();
    }
    #region Banner

    //请求缓存Banner
    public void LoadCacheBannerAd(string slotName)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", slotName);
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> AdConfigList) =>
        {
            Debug.unityLogger.Log("AdManager", "Banner 请求成功");
            if (AdConfigList != null && AdConfigList.Count > 0)
            {
                // Same flattening as the splash load: the first response element, then its
                // backups.
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(AdConfigList[0]);
                if (AdConfigList[0].backups != null && AdConfigList[0].backups.Count > 0)
                {
                    currAdlist.AddRange(AdConfigList[0].backups);
                }

                mLoadBannerCacheAd(slotName, currAdlist);
            }

        },
        (string code, string errMsg) =>
        {
            Debug.unityLogger.Log("AdManager", "Banner请求失败" + errMsg);
        });
    }

    //递归加载缓存Banner
    private void mLoadBannerCacheAd(string sloatName, List<AdEntity> adList)
    {
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "Banner没有广告数据");
            return;
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<bool> callBack = null;
        BannerAdCallBack = callBack = delegate (bool bl)
        {
            if (bl)
            {
                Debug.unityLogger.Log("AdManager", "Banner缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                // Caches the entity that was tried, keyed by slot name alone, with no group. A
                // later success in another chain for the same slot calls SetAdCache again for that
                // key.
                ZXADConfig.Instance.SetAdCache(sloatName, entity);
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "Banner缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                // Advances to the next untried entry; once the list is empty, the chain stops
                // here.
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadCacheBannerAdPlatform(entity, callBack);
                }

            }
        };
        Debug.unityLogger.Log("AdManager", "开始缓存Banner");
        mLoadCacheBannerAdPlatform(entity, BannerAdCallBack);
    }
    //加载缓存Banner平台
    private void mLoadCacheBannerAdPlatform(AdEntity entity, Action<bool> callback)
    {
        // Banners support only two platforms. Any other adPlatform, including "zxhc", fails at
        // once through callback(false).
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJBannerUtil.Instance.LoadCacheBannerAd(entity, callback);
                break;
            case "guangdiantong":
                GDTBannerAdUtil.Instance.LoadCacheBannerAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的Banner广告");
                callback.Invoke(false);
                break;
        }
    }


    //展示缓存Banner
    public void ShowCacheBannerAd(string slotName, string actionName)
    {
        // The cache entry is removed before showing, so one cached ad is shown at most once. After
        // a successful show nothing is reloaded automatically; the next call finds the cache
        // empty, starts a load and shows nothing.
        AdEntity entity = ZXADConfig.Instance.GetAdCache(slotName);
        if (entity != null)
        {
            // This overwrites actionName on the cached entity object itself, before it is passed
            // to the helper.
            entity.actionName = actionName;
            ZXADConfig.Instance.RemoveAdCache(slotName);
            mShowCacheBannerAdPlatform(entity, (bool bl) =>
            {
                if (bl)
                {
                    Debug.unityLogger.Log("AdManager", "展示Banner成功 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
                else
                {
                    Debug.unityLogger.Log("AdManager", "展示Banner失败 " + entity.adPlatform + " CodeId" + entity.codeId);
                }

            });
        }
        else
        {
            // On a cache miss this call only starts a background load; the caller must call again
            // once the load has finished.
            LoadCacheBannerAd(slotName);
            Debug.unityLogger.Log("AdManager", "展示Banner失败 缓存的信息为null");
        }
    }
    //展示缓存Banner平台
    private void mShowCacheBannerAdPlatform(AdEntity entity, Action<bool> callback)
    {
        // The callback only logs success or failure; callers of ShowCacheBannerAd learn nothing
        // about the outcome.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJBannerUtil.Instance.ShowCacheBannerAd(entity, callback);
                break;
            case "guangdiantong":
                GDTBannerAdUtil.Instance.ShowCacheBannerAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载Show" + entity.adPlatform + "的Banner广告");
                callback.Invoke(false);
                break;
        }
    }
    #endregion
    #region 大图

    //请求缓存大图
    public void LoadCacheFeedAd(string slotName)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", slotName);
        // Same request and flattening as the banner path, but candidates are handed to the feed
        // chain.
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> AdConfigList) =>
        {
            Debug.unityLogger.Log("AdManager", "Feed 请求成功");
            if (AdConfigList != null && AdConfigList.Count > 0)
            {
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(AdConfigList[0]);
                if (AdConfigList[0].backups != null && AdConfigList[0].backups.Count > 0)
                {
                    currAdlist.AddRange(AdConfigList[0].backups);
                }

                mLoadFeedCacheAd(slotName, currAdlist);
            }

        },
        (string code, string errMsg) =>
        {
            Debug.unityLogger.Log("AdManager", "Feed 请求失败" + errMsg);
        });
    }

    //递归加载缓存大图
    private void mLoadFeedCacheAd(string sloatName, List<AdEntity> adList)
    {
        // Feed chain: same ordered retry as banners, with three supported platforms including
        // "zxhc".
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "大图没有广告数据");
            return;
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<bool> callBack = null;
        FeedAdCallBack = callBack = delegate (bool bl)
        {
            if (bl)
            {
                Debug.unityLogger.Log("AdManager", "大图缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                // Caches the entity that was tried under the slot name, with no group key.
                ZXADConfig.Instance.SetAdCache(sloatName, entity);
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "大图缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadCacheFeedAdPlatform(entity, callBack);
                }
            }


        };
        Debug.unityLogger.Log("AdManager", "开始缓存大图");
        mLoadCacheFeedAdPlatform(entity, FeedAdCallBack);
    }
    //加载缓存大图平台
    private void mLoadCacheFeedAdPlatform(AdEntity entity, Action<bool> callback)
    {
        // Unsupported platforms fail through callback(false), which lets the chain advance
        // synchronously.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJFeedUtil.Instance.LoadCacheFeedAd(entity, callback);
                break;
            case "guangdiantong":
                GDTFeedAdUtil.Instance.LoadCacheFeedAd(entity, callback);
                break;
            case "zxhc":
                ZXHCFeedUtil.Instance.LoadCacheFeedAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的大图广告");
                callback.Invoke(false);
                break;
        }
    }


    //展示缓存大图
    public void ShowCacheFeedAd(string slotName, string actionName)
    {
        // Take-once pattern: read the cached entry, remove it, then show it. A miss starts a
        // reload and shows nothing.
        AdEntity entity = ZXADConfig.Instance.GetAdCache(slotName);
        if (entity != null)
        {
            entity.actionName = actionName;
            ZXADConfig.Instance.RemoveAdCache(slotName);
            mShowCacheFeedAdPlatform(entity, (bool bl) =>
            {
                if (bl)
                {
                    Debug.unityLogger.Log("AdManager", "展示大图成功 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
                else
                {
                    Debug.unityLogger.Log("AdManager", "展示大图失败 " + entity.adPlatform + " CodeId" + entity.codeId);
                }

            });
        }
        else
        {
            LoadCacheFeedAd(slotName);
            Debug.unityLogger.Log("AdManager", "展示大图失败 缓存的信息为null");
        }
    }
    //展示缓存大图平台
    private void mShowCacheFeedAdPlatform(AdEntity entity, Action<bool> callback)
    {
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJFeedUtil.Instance.ShowCacheFeedAd(entity, callback);
                break;
            case "guangdiantong":
                GDTFeedAdUtil.Instance.ShowCacheFeedAd(entity, callback);
                break;
            case "zxhc":
                ZXHCFeedUtil.Instance.ShowCacheFeedAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持Show" + entity.adPlatform + "的大图广告");
                callback.Invoke(false);
                break;
        }
    }


    /// <summary>
    /// Closes the feed on all three helpers, whichever one is showing.
    /// </summary>
    public void CloseFeedAd()
    {
        CSJFeedUtil.Instance.CloseFeedAd();
        GDTFeedAdUtil.Instance.CloseFeedAd();
        ZXHCFeedUtil.Instance.CloseFeedAd();
    }
    #endregion
    #region 插屏

    //请求缓存插屏
    public void LoadCacheInterstitialAd(string slotName)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", slotName);
        // Interstitials follow the same load-and-cache flow as banners: one slot key, no A/B
        // groups.
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> AdConfigList) =>
        {
            Debug.unityLogger.Log("AdManager", "插屏广告请求成功");
            if (AdConfigList != null && AdConfigList.Count > 0)
            {
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(AdConfigList[0]);
                if (AdConfigList[0].backups != null && AdConfigList[0].backups.Count > 0)
                {
                    currAdlist.AddRange(AdConfigList[0].backups);
                }

                mLoadInterstitialCacheAd(slotName, currAdlist);
            }

        },
        (string code, string errMsg) =>
        {
            Debug.unityLogger.Log("AdManager", "插屏请求失败" + errMsg);

        });
    }

    //递归加载缓存插屏
    private void mLoadInterstitialCacheAd(string sloatName, List<AdEntity> adList)
    {
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "插屏没有广告数据");
            return;
        }
        // The same list object is consumed as candidates are tried; the callback below removes
        // each retry's entry before loading it.
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<bool> callBack = null;
        InterstitialAdCallBack = callBack = delegate (bool bl)
        {
            if (bl)
            {
                Debug.unityLogger.Log("AdManager", "插屏缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                // Only a successful load reaches the cache, and it is keyed by the slot name.
                ZXADConfig.Instance.SetAdCache(sloatName, entity);
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "插屏缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadInterstitialAdPlatform(entity, callBack);
                }
            }


        };
        Debug.unityLogger.Log("AdManager", "开始缓存插屏");
        mLoadInterstitialAdPlatform(entity, InterstitialAdCallBack);
    }
    //加载缓存插屏平台
    private void mLoadInterstitialAdPlatform(AdEntity entity, Action<bool> callback)
    {
        // Only two platforms are supported; any other fails immediately through callback(false).
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJInterstitialUtil.Instance.LoadCacheInterstitialAd(entity, callback);
                break;
            case "guangdiantong":
                GDTInterstitialAdUtil.Instance.LoadCacheInterstitialAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的插屏广告");
                callback.Invoke(false);
                break;
        }
    }


    //展示缓存插屏
    public void PlayCacheInterstitialAd(string slotName, string actionName)
    {
        // Removes the cached entry before playing, so the same interstitial is never played twice
        // from this cache.
        AdEntity entity = ZXADConfig.Instance.GetAdCache(slotName);
        if (entity != null)
        {
            entity.actionName = actionName;
            ZXADConfig.Instance.RemoveAdCache(slotName);
            mPlayCacheInterstitialAdPlatform(entity, (bool bl) =>
            {
                if (bl)
                {
                    Debug.unityLogger.Log("AdManager", "播放插屏视频成功 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
                else
                {
                    Debug.unityLogger.Log("AdManager", "播放插屏视频失败 " + entity.adPlatform + " CodeId" + entity.codeId);
                }

            });
        }
        else
        {
            // Starts a reload on a miss; the failure is only logged because this method has no
            // listener.
            LoadCacheInterstitialAd(slotName);
            Debug.unityLogger.Log("AdManager", "播放插屏视频失败 缓存的信息为null");
        }
    }
    //展示缓存插屏平台
    private void mPlayCacheInterstitialAdPlatform(AdEntity entity, Action<bool> callback)
    {
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJInterstitialUtil.Instance.PlayCacheInterstitialAd(entity, callback);
                break;
            case "guangdiantong":
                GDTInterstitialAdUtil.Instance.PlayCacheInterstitialAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持Show" + entity.adPlatform + "的插屏广告");
                callback.Invoke(false);
                break;
        }
    }



    #endregion
    #region 全屏视频
    //请求缓存全屏视频
    public void LoadCacheFSVideoAd(string slotName)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", slotName);
        // Builds two independent candidate lists. A is the primary entry plus its backups; B is
        // bgroup plus its backups. Each group loads only if its own cache slot is empty, so after
        // A is played and this runs again, a still-cached B is left alone. Example: response
        // [P(backups X) with bgroup Q(backups R)] gives A=[P, X] and B=[Q, R].
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> datalist) =>
        {
            Debug.unityLogger.Log("AdManager", "全屏视频请求成功");
            if (datalist != null && datalist.Count > 0)
            {
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(datalist[0]);
                if (datalist[0].backups != null && datalist[0].backups.Count > 0)
                {
                    currAdlist.AddRange(datalist[0].backups);
                }
                // The group key "A" keeps this cache slot apart from "B" for the same slot name.
                if (ZXADConfig.Instance.GetAdCache(slotName, "A") == null)
                {
                    mLoadFSVideoCacheAd_A(slotName, currAdlist);
                }

                if (datalist[0].bgroup != null)
                {
                    List<AdEntity> currAdlistB = new List<AdEntity>();
                    currAdlistB.Add(datalist[0].bgroup);
                    if (datalist[0].bgroup.backups != null && datalist[0].bgroup.backups.Count > 0)
                    {
                        currAdlistB.AddRange(datalist[0].bgroup.backups);
                    }
                    if (ZXADConfig.Instance.GetAdCache(slotName, "B") == null)
                    {
                        mLoadFSVideoCacheAd_B(slotName, currAdlistB);
                    }
                }
                else
                {
                    // A missing bgroup only logs; group A still loads.
                    Debug.unityLogger.Log("B组数据为NULL");
                }
            }

        },
        (string code, string errMsg) =>
        {
            Debug.unityLogger.Log("AdManager", "全屏视频请求失败" + errMsg);
        });
    }

    //A组 请求缓存全屏视频
    private void mLoadFSVideoCacheAd_A(string sloatName, List<AdEntity> adList)
    {
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "全屏视频A组没有数据");
            return;
        }
        // Reversal applies only to group A and only once per InitAd. Example: [P, X, Y] becomes
        // [Y, X, P], so the last backup is tried first.
        if (IsFirstLoadFSAd)
        {
            IsFirstLoadFSAd = false;
            adList.Reverse();
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<AdEntity> callBack = null;
        // Video callbacks carry an AdEntity instead of a bool: non-null means loaded, null means
        // failed. What gets cached is the entity the helper returns, which may differ from the one
        // that was tried.
        FSVideoAdCallBackA = callBack = delegate (AdEntity loadedEntity)
        {
            if (loadedEntity != null)
            {
                Debug.unityLogger.Log("AdManager", "全屏视频A组缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                // Stores the loaded entity in group "A" of this slot, where PlayCacheFSVideoAd
                // will look for it.
                ZXADConfig.Instance.SetAdCache(sloatName, loadedEntity, "A");
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "全屏视频A组缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadFSVideoAdPlatform(entity, callBack);
                }
            }
        };
        Debug.unityLogger.Log("AdManager", "A开始缓存全屏视频");
        mLoadFSVideoAdPlatform(entity, FSVideoAdCallBackA);
    }

    //B组 请求缓存全屏视频
    private void mLoadFSVideoCacheAd_B(string sloatName, List<AdEntity> adList)
    {
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "全屏视频B组没有数据");
            return;
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<AdEntity> callBack = null;
        FSVideoAdCallBackB = callBack = delegate (AdEntity loadedEntity)
        {
            if (loadedEntity != null)
            {
                Debug.unityLogger.Log("AdManager", "全屏视频B组缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                ZXADConfig.Instance.SetAdCache(sloatName, loadedEntity, "B");
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "全屏视频B组缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadFSVideoAdPlatform(entity, callBack);
                }

            }


        };
        Debug.unityLogger.Log("AdManager", "B开始缓存全屏视频");
        mLoadFSVideoAdPlatform(entity, FSVideoAdCallBackB);
    }

    //加载缓存全屏视频平台
    private void mLoadFSVideoAdPlatform(AdEntity entity, Action<AdEntity> callback)
    {
        // Shared by both groups. The callback passed in decides which group a loaded entity is
        // cached under.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJFullScreenUtil.Instance.LoadCacheFullScreeVideoAd(entity, callback);
                break;
            case "guangdiantong":
                GDTFullScreenAdUtil.Instance.LoadCacheFullScreeVideoAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的全屏广告");
                // Null is the failure signal for video chains, so an unsupported platform moves
                // the chain to its next candidate.
                callback.Invoke(null);
                break;
        }
    }

    //播放缓存全屏视频
    public void PlayCacheFSVideoAd(string slotName, string actionName, ZXADFullScreenVideoListener listener)
    {
        // Picks one cached entry and removes only that one. With both groups present, the higher
        // codePrice wins and a tie goes to A. Example: A priced 5 and B priced 3 plays A, removes
        // it, and leaves B cached for the next call.
        AdEntity entity = null;
        AdEntity entityA = ZXADConfig.Instance.GetAdCache(slotName, "A");
        AdEntity entityB = ZXADConfig.Instance.GetAdCache(slotName, "B");
        if (entityA != null && entityB != null)
        {
            Debug.unityLogger.Log("AdManager", "全屏视频 A组 B组 都有缓存数据");
            if (entityA.codePrice >= entityB.codePrice)
            {
                entity = entityA;
                ZXADConfig.Instance.RemoveAdCache(slotName, "A");
            }
            else
            {
                entity = entityB;
                ZXADConfig.Instance.RemoveAdCache(slotName, "B");
            }
            // Clearing these locals does not touch the cache; the unchosen group's entry stays in
            // ZXADConfig.
            entityA = null;
            entityB = null;
        }
        else if (entityA != null)
        {
            Debug.unityLogger.Log("AdManager", "全屏视频 A组 有缓存数据");
            entity = entityA;
            ZXADConfig.Instance.RemoveAdCache(slotName, "A");
        }
        else if (entityB != null)
        {
            Debug.unityLogger.Log("AdManager", "全屏视频 B组 有缓存数据");
            entity = entityB;
            ZXADConfig.Instance.RemoveAdCache(slotName, "B");
        }
        if (entity != null)
        {
            // The listener is passed to the platform helper, so playback events reach the caller
            // there; this lambda only logs.
            entity.actionName = actionName;
            mPlayCacheFSVodeoAdPlatform(entity, listener, (bool bl) =>
            {
                if (bl)
                {
                    Debug.unityLogger.Log("AdManager", "播放全屏视频成功 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
                else
                {
                    Debug.unityLogger.Log("AdManager", "播放全屏视频失败 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
            });
        }
        else
        {
            // Reloads before reporting the error, which refills only groups whose cache is empty.
            // Here both groups are empty, so both load if the response has them.
            LoadCacheFSVideoAd(slotName);
            listener.onError("播放全屏视频失败 缓存的信息为null");
            Debug.unityLogger.Log("AdManager", "播放全屏视频失败 缓存的信息为null");
        }
    }
    //展示全屏视频平台
    private void mPlayCacheFSVodeoAdPlatform(AdEntity entity, ZXADFullScreenVideoListener listener, Action<bool> callback)
    {
        // Unsupported platforms call only the log lambda with false; the listener gets no call
        // from this switch.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJFullScreenUtil.Instance.PlayCacheFullScreeVideoAd(entity, listener, callback);
                break;
            case "guangdiantong":
                GDTFullScreenAdUtil.Instance.PlayCacheFullScreeVideoAd(entity, listener, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持Show" + entity.adPlatform + "的全屏广告");
                callback.Invoke(false);
                break;
        }
    }
    #endregion


    #region 激励视频
    //请求缓存激励视频
    public void LoadCacheRewardVideoAd(string slotName)
    {
        Dictionary<string, object> param = new Dictionary<string, object>();
        param.Add("slotName", slotName);
        // Same two-group flow as LoadCacheFSVideoAd, except that loaded entries are reward videos
        // and the reward dispatcher adds "youliangbao".
        HttpTool.Instance._GetAD<List<AdEntity>>(AdLoadUrl, param, (List<AdEntity> datalist) =>
        {
            Debug.unityLogger.Log("AdManager", "激励视频请求成功");
            if (datalist != null && datalist.Count > 0)
            {
                List<AdEntity> currAdlist = new List<AdEntity>();
                currAdlist.Add(datalist[0]);
                if (datalist[0].backups != null && datalist[0].backups.Count > 0)
                {
                    currAdlist.AddRange(datalist[0].backups);
                }
                if (ZXADConfig.Instance.GetAdCache(slotName, "A") == null)
                {
                    mLoadRewardVideoCacheAd_A(slotName, currAdlist);
                }

                if (datalist[0].bgroup != null)
                {
                    List<AdEntity> currAdlistB = new List<AdEntity>();
                    currAdlistB.Add(datalist[0].bgroup);
                    if (datalist[0].bgroup.backups != null && datalist[0].bgroup.backups.Count > 0)
                    {
                        currAdlistB.AddRange(datalist[0].bgroup.backups);
                    }

                    if (ZXADConfig.Instance.GetAdCache(slotName, "B") == null)
                    {
                        mLoadRewardVideoCacheAd_B(slotName, currAdlistB);
                    }
                }
                else
                {
                    Debug.unityLogger.Log("B组数据为NULL");
                }
            }

        },
        (string code, string errMsg) =>
        {
            Debug.unityLogger.Log("AdManager", "激励视频请求失败" + errMsg);
        });

    }

    //A组 请求缓存激励视频
    private void mLoadRewardVideoCacheAd_A(string sloatName, List<AdEntity> adList)
    {
        // An empty list returns at once, before the first-load flag is consumed.
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "激励视频A组没有数据");
            return;
        }
        // Consumes IsFirstLoadRewardAd. Only the first A-group reward load after InitAd tries the
        // candidates in reverse.
        if (IsFirstLoadRewardAd)
        {
            IsFirstLoadRewardAd = false;
            adList.Reverse();
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<AdEntity> callBack = null;
        // Failure moves to the next untried entry and reuses the same delegate; success caches the
        // helper-returned entity in group "A".
        rewardVideoAdCallBackA = callBack = delegate (AdEntity loadedEntity)
        {
            if (loadedEntity != null)
            {
                Debug.unityLogger.Log("AdManager", "激励视频A组缓存成功 " + entity.adPlatform + " CodeID " + entity.codeId);
                ZXADConfig.Instance.SetAdCache(sloatName, loadedEntity, "A");
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "激励视频A组缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadRewardVideoAdPlatform(entity, callBack);
                }
            }
        };
        Debug.unityLogger.Log("AdManager", "A开始缓存激励视频");
        mLoadRewardVideoAdPlatform(entity, rewardVideoAdCallBackA);
    }

    //B组 请求缓存激励视频
    private void mLoadRewardVideoCacheAd_B(string sloatName, List<AdEntity> adList)
    {
        if (adList == null || adList.Count == 0)
        {
            Debug.unityLogger.Log("AdManager", "激励视频B组没有数据");
            return;
        }
        List<AdEntity> totalEntityList = adList;
        AdEntity entity = totalEntityList[0];
        totalEntityList.RemoveAt(0);
        //加载监听器
        Action<AdEntity> callBack = null;
        // Group B chain: no reversal, and successes are cached under group "B".
        rewardVideoAdCallBackB = callBack = delegate (AdEntity loadedEntity)
        {
            if (loadedEntity != null)
            {
                Debug.unityLogger.Log("AdManager", "激励视频B组缓存成功 " + loadedEntity.adPlatform + " CodeID " + loadedEntity.codeId);
                ZXADConfig.Instance.SetAdCache(sloatName, loadedEntity, "B");
            }
            else
            {
                Debug.unityLogger.Log("AdManager", "激励视频B组缓存失败 " + entity.adPlatform + " CodeID " + entity.codeId);
                if (totalEntityList.Count > 0)
                {
                    entity = totalEntityList[0];
                    totalEntityList.RemoveAt(0);
                    mLoadRewardVideoAdPlatform(entity, callBack);
                }
            }


        };
        Debug.unityLogger.Log("AdManager", "B开始缓存激励视频");
        mLoadRewardVideoAdPlatform(entity, rewardVideoAdCallBackB);
    }

    //加载缓存激励视频平台
    private void mLoadRewardVideoAdPlatform(AdEntity entity, Action<AdEntity> callback)
    {
        // codeGroup is logged for tracing only; the switch below decides by adPlatform alone.
        Debug.unityLogger.Log("AdManager", entity.codeGroup + "开始加载" + entity.adPlatform + " CodeID " + entity.codeId);
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJRewardUtil.Instance.LoadCacheRewardAd(entity, callback);
                break;
            case "guangdiantong":
                GDTRewardAdUtil.Instance.LoadCacheRewardAd(entity, callback);
                break;
            // "youliangbao" is supported only for reward videos; the other ad kinds send it to
            // their default branch.
            case "youliangbao":
                YLBRewardAdUtil.Instance.LoadCacheRewardAd(entity, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持加载" + entity.adPlatform + "的激励视频广告");
                callback.Invoke(null);
                break;
        }
    }
    //播放缓存激励视频
    public void PlayCacheRewardVideoAd(string slotName, string actionName, ZXADRewardVideoListener listener)
    {
        // Same price-based pick as PlayCacheFSVideoAd: with both groups cached, the higher
        // codePrice plays, a tie goes to A, and only the chosen group is removed from the cache.
        AdEntity entity = null;
        AdEntity entityA = ZXADConfig.Instance.GetAdCache(slotName, "A");
        AdEntity entityB = ZXADConfig.Instance.GetAdCache(slotName, "B");
        if (entityA != null && entityB != null)
        {
            Debug.unityLogger.Log("AdManager", entityA.codeGroup + "激励视频 A组" + entityA.codePrice + " " + entityB.codeGroup + " B组" + entityB.codePrice + " 都有缓存数据");
            if (entityA.codePrice >= entityB.codePrice)
            {
                entity = entityA;
                ZXADConfig.Instance.RemoveAdCache(slotName, "A");
            }
            else
            {
                entity = entityB;
                ZXADConfig.Instance.RemoveAdCache(slotName, "B");
            }
            entityA = null;
            entityB = null;
        }
        else if (entityA != null)
        {
            Debug.unityLogger.Log("AdManager", "激励视频 A组 有缓存数据");
            entity = entityA;
            ZXADConfig.Instance.RemoveAdCache(slotName, "A");
            entityA = null;
        }
        else if (entityB != null)
        {
            Debug.unityLogger.Log("AdManager", "激励视频 B组 有缓存数据");
            entity = entityB;
            ZXADConfig.Instance.RemoveAdCache(slotName, "B");
            entityB = null;
        }
        if (entity != null)
        {
            // actionName is written onto the cached entity before the helper plays it with the
            // caller's listener.
            entity.actionName = actionName;
            mPlayCacheRewardVodeoAdPlatform(entity, listener, (bool bl) =>
            {
                if (bl)
                {
                    Debug.unityLogger.Log("AdManager", entity.codeGroup + "播放激励视频成功 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
                else
                {
                    Debug.unityLogger.Log("AdManager", entity.codeGroup + "播放激励视频失败 " + entity.adPlatform + " CodeId" + entity.codeId);
                }
            });
        }
        else
        {
            // Unlike the full-screen path, the listener hears the error before the reload starts;
            // the reload refills every group that now has no cache entry.
            listener.onError("播放激励视频失败 缓存的信息为null");
            Debug.unityLogger.Log("AdManager", "播放激励视频失败 缓存的信息为null");
            LoadCacheRewardVideoAd(slotName);
        }
    }
    //展示缓存激励视频平台
    private void mPlayCacheRewardVodeoAdPlatform(AdEntity entity, ZXADRewardVideoListener listener, Action<bool> callback)
    {
        // Supports three platforms. Any other platform reports false only to the log lambda, not
        // to the listener.
        switch (entity.adPlatform)
        {
            case "chuanshanjia":
                CSJRewardUtil.Instance.playCacheRewardAd(entity, listener, callback);
                break;
            case "guangdiantong":
                GDTRewardAdUtil.Instance.playCacheRewardAd(entity, listener, callback);
                break;
            case "youliangbao":
                YLBRewardAdUtil.Instance.playCacheRewardAd(entity, listener, callback);
                break;
            default:
                Debug.unityLogger.Log("AdManager", "不支持Show" + entity.adPlatform + "的激励视频广告");
                callback.Invoke(false);
                break;
        }
    }

    #endregion

}
