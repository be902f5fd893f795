/*
 * Sends analytics events for the game and for ad lifecycle steps to two places: a JSON body posted
 * through HttpTool with event fixed to GAME, and an analytics SDK event keyed by the action. The
 * ad methods build the JSON from AdEntity fields and request the first URL of the matching
 * tracking list. They also give the entity a default actionName when it has none. Each ad method
 * returns at once when the entity is null.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class EventUtils
{
    /// <summary>
    /// Value of the event key in every JSON body this class posts.
    /// </summary>
    private const String Event = "GAME";
    /// <summary>
    /// Posts the event and action keys to the server and logs the same action to the SDK without a
    /// value.
    /// </summary>
    public static void OnEvent(string action) {
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = action;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        Debug.unityLogger.Log("UmLog", "OnEvent action"+ action);
        Umeng.Analytics.Event(action);
    }

    /// <summary>
    /// Same as the one-argument form with an added value key; DialogControl passes a readable label
    /// here.
    /// </summary>
    public static void OnEvent(string action,string value)
    {
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = action;
        context["value"] = value;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        Debug.unityLogger.Log("UmLog", "OnEvent action" + action + " value "+ value);
        Umeng.Analytics.Event(action,value);
    }

    /**
     * 广告拉取失败
     *
     * @param entity
     * @param code
     * @param msg
     */
    public static void onEventPullFail(AdEntity entity, String code, String msg) {
        if (entity == null) {
            return;
        }
        // The default name is written back into the entity, so it sticks. An entity first seen
        // here with slotName splash keeps splashPullFail in every later call.
        if (entity.actionName == null) {
            entity.actionName = entity.slotName + "PullFail";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "pull_ad_error";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        // Only the pull-fail event carries reqId, errorMsg and errorCode.
        context["reqId"] = entity.reqId;
        context["slot"] = entity.actionName;
        context["errorMsg"] = msg;
        context["errorCode"] = code;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        // Only the first tracking URL is requested; a null or empty list skips the request.
        if (entity.pullfail_tracking != null && entity.pullfail_tracking.Count > 0)
            HttpTool.Instance._GetEvent(entity.pullfail_tracking[0]);
        Debug.unityLogger.Log("UmLog", "onEventPullFail entity.actionName " + entity.actionName);
        // The SDK event is keyed by actionName rather than pull_ad_error, so each slot logs under
        // its own name.
        Umeng.Analytics.Event(entity.actionName);
    }

    /**
     * 拉取成功
     *
     * @param entity
     */
    public static void onEventPullSuccess(AdEntity entity) {
        if (entity == null) {
            return;
        }
        // An unnamed entity seen first here is called slotName plus PullSuc from then on.
        if (entity.actionName == null) {
            entity.actionName = entity.slotName + "PullSuc";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "pull_success";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        context["slot"] = entity.actionName;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        if (entity.pullsucc_tracking != null && entity.pullsucc_tracking.Count > 0)
            HttpTool.Instance._GetEvent(entity.pullsucc_tracking[0]);
        Debug.unityLogger.Log("UmLog", "onEventPullSuccess entity.actionName " + entity.actionName);
        Umeng.Analytics.Event(entity.actionName);
    }

    /**
     * 广告展示
     *
     * @param entity
     */
    public static void onEventShowSuccess(AdEntity entity) {
        if (entity == null) {
            return;
        }
        if (entity.actionName == null) {
            // Uses the same PullSuc suffix as onEventPullSuccess, so an unnamed entity shown first
            // is reported as slotName plus PullSuc.
            entity.actionName = entity.slotName + "PullSuc";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "show";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        context["slot"] = entity.actionName;

        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        if (entity.imp_tracking != null && entity.imp_tracking.Count > 0)
            HttpTool.Instance._GetEvent(entity.imp_tracking[0]);
        // Shows write no Unity log line, unlike the other ad events.
        Umeng.Analytics.Event(entity.actionName);
    }

    /**
     * 广告展示失败
     *
     * @param entity
     */
    public static void onEventShowFail(AdEntity entity) {
        if (entity == null) {
            return;
        }
        if (entity.actionName == null) {
            entity.actionName = entity.slotName + "ShowFail";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "showfail";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        context["slot"] = entity.actionName;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        if (entity.showfail_tracking != null && entity.showfail_tracking.Count > 0)
            HttpTool.Instance._GetEvent(entity.showfail_tracking[0]);
        Debug.unityLogger.Log("UmLog", "onEventShowFail entity.actionName " + entity.actionName);
        Umeng.Analytics.Event(entity.actionName);
    }

    /**
     * 广告播放完成
     *
     * @param entity
     */
    public static void  onEventAdComplete(AdEntity entity) {
        if (entity == null) {
            return;
        }
        if (entity.actionName == null) {
            entity.actionName = entity.slotName + "Complete";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "complete";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        context["slot"] = entity.actionName;
        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        // Completion uses the playcomplete_trackings list; as elsewhere, only its first URL is
        // requested.
        if (entity.playcomplete_trackings != null && entity.playcomplete_trackings.Count > 0)
            HttpTool.Instance._GetEvent(entity.playcomplete_trackings[0]);
        Debug.unityLogger.Log("UmLog", "onEventAdComplete entity.actionName " + entity.actionName);
        Umeng.Analytics.Event(entity.actionName);
    }

    /**
     * 广告点击
     *
     * @param entity
     */
    public static void onEventAdClick(AdEntity entity) {
        if (entity == null) {
            return;
        }
        if (entity.actionName == null) {
            // The Click suffix applies only when no earlier call has already named the entity.
            entity.actionName = entity.slotName + "Click";
        }
        Dictionary<string, string> context = new Dictionary<string, string>();
        context["event"] = Event;
        context["action"] = "click";
        context["ad_model"] = entity.slotName;
        context["ad_plantform"] = entity.adPlatform;
        context["code_id"] = entity.codeId;
        context["slot"] = entity.actionName;

        HttpTool.Instance._PostEvent(JsonMapper.ToJson(context));
        if (entity.clk_tracking != null && entity.clk_tracking.Count > 0)
            HttpTool.Instance._GetEvent(entity.clk_tracking[0]);
        Debug.unityLogger.Log("UmLog", "onEventAdClick entity.actionName " + entity.actionName);
        
        Umeng.Analytics.Event(entity.actionName);
    }

}
