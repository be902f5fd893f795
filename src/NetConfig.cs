/*
 * Holds the relative endpoint paths that callers pass as methodName to HttpTool, which appends
 * each to the chosen host and adds the query string. The paths are public static fields, so
 * reading them needs no NetConfig instance in the scene.
 */
using UnityEngine;

public class NetConfig : MonoBehaviour
{

    //请求地址

    //首页
    public static string URL_HOME_INFO = "app/v1/rotate/picture/info";
    //兑换  PID 关卡id  通关
    public static string URL_PICTURE_PASS = "app/v1/rotate/picture/pass";
    //兑换  PID 关卡id  通关  红包
    public static string URL_PICTURE_PASSRED = "app/v1/rotate/picture/passRed";
    //任务列表
    public static string URL_TASK_LIST = "app/v1/rotate/picture/taskList";
    // 任务奖励
    public static string URL_TASK_REWARD = "app/v1/rotate/picture/taskReward";
    // 成就列表
    public static string URL_ACHIEVEMENT_LIST = "app/v1/rotate/picture/achievementList";
    // 成就完成奖励
    public static string URL_ACHIEVEMENT_REWARD = "app/v1/rotate/picture/achievementReward";
    // 红包列表
    public static string URL_WD_HISTORY = "app/v1/game/common/wdv2/wd_history_v2";
    //气泡消息
    public static string URL_BUBBLE_INFO = "app/v1/game/common/bubbleInfo";
    // 气泡领取
    public static string URL_BUBBLE_RECEIVE = "app/v1/game/common/receive";
    //签到列表
    public static string URL_SIGN_LIST = "app/v1/game/common/signList";
    //签到领取
    public static string URL_SIGN_RECEIVE = "app/v1/game/common/signReceive";
    //兑换管理
    public static string URL_LIST_WD = "app/v1/rotate/picture/list_wd";
    //兑换领取
    public static string URL_WD = "app/v1/rotate/picture/wd";
    // 小金猪重置
    public static string URL_RESET_PIGGY_BANK = "app/v1/rotate/picture/resetPiggyBank";
    //小金猪状态
    public static string URL_PIGGY_BANK_RED = "app/v1/rotate/picture/piggyBankRed";
    //转盘奖励配置
    public static string URL_TURNTABLE_CONFIG = "app/v2/game/turntable_config";
    //进行抽奖
    public static string URL_LOTTERY = "app/v2/game/lottery";
    //在线红包
    public static string URL_ONLINE_RED = "app/v1/rotate/picture/onlineRed";
    //首页气泡
    public static string URL_CLICK_RED = "app/v1/rotate/picture/clickRed";
    // 检查是否微信登录
    public static string URL_IS_WX_LOGIN = "app/v1/waimai/isWxLogin";
    //后台 微信登录
    public static string URL_WX_LOGIN = "app/v1/auth/wxLogin";
    //破限新手引导结束调用
    public static string URL_COMPLETE_THIS_NOVICE_GUIDE = "app/v1/rotate/picture/completeTheNoviceGuide";
    //在线任务红包
    public static string URL_TARGET_RED = "app/v1/rotate/picture/targetRed";
    //掌上答题题库
    public static string URL_QUESTION = "app/v2/game/gi/question";
    //掌上答题提交
    public static string URL_ANSWER = "app/v2/game/gi/answer";
   
    /// <summary>
    /// Set in Awake to the most recently woken NetConfig; nothing else writes it.
    /// </summary>
    private static NetConfig _instacne = null;

    #region 单例模式
    /// <summary>
    /// Logs an error and returns null when read before any NetConfig's Awake; the static paths
    /// above do not need it.
    /// </summary>
    public static NetConfig Instance
    {
        get
        {
            if (_instacne == null)
            {
                Debug.LogError("NetConfig Awake error");
            }
            return _instacne;
        }
    }
    #endregion

    void Awake()
    {
        // A NetConfig in a later scene replaces the reference, and because this object is not kept
        // across loads, the stored reference compares equal to null once its scene unloads, so
        // Instance logs the error again.
        _instacne = this;
    }
}
