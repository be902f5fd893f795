/*
 * Sends the game's HTTP traffic through UnityWebRequest coroutines from one persistent component.
 * Awake chooses the test or production hosts from IS_TEST, stores the static instance and adds the
 * JSON Content-Type header that every request copies. _Get, _GetAD, _Post and _GetWexin build a
 * URL from a base, a method path and the query string made by addParams, which adds device and
 * user fields plus a sign. Game and ad replies then go through RequestResult, which unwraps the
 * Response<T> envelope and routes it to the callbacks, while _PostEvent and _GetEvent send reports
 * without reading the reply.
 */
using LitJson;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using WxLoginUtil;
using ToastPlugin;
using EncryptHelper;
using VALDEREL;

public class HttpTool : MonoBehaviour
{
    private static string HttpLogTag = "UnityHttp";
    private static HttpTool _instacne = null;
    /// <summary>
    /// IS_TEST为true是测试环境，fasle是正式环境
    /// </summary>
    public bool IS_TEST = true;
    /// <summary>
    /// IS_TGYZ表示是推广验证
    /// </summary>
    public bool IS_TGYZ = false;

    /// <summary>
    /// 应用标识
    /// </summary>
    private string appLs = "YOUR_APP_ID";

    /// <summary>
    /// Copied into the global Debug.unityLogger.logEnabled in Awake, so false silences all Unity
    /// logging in the app, including the LogError calls in this class and in Instance.
    /// </summary>
    public bool IsShowLog = false;

    /// <summary>
    /// Host roots end in a slash because method paths are appended directly; Awake copies one set
    /// of three into the Base fields.
    /// </summary>
    private string TEST_BASE_GAEM_URL = "http://feedapitest.gamebackend.example/";

    private string TEST_BASE_AD_URL = "https://bstest.gamebackend.example/";

    private string TEST_BASE_EVENT_URL = "http://reporttest.gamebackend.example/";

    private string PRODUCT_BASE_GAEM_URL = "https://feedapi.gamebackend.example/";

    private string PRODUCT_BASE_AD_URL = "https://bs.gamebackend.example/";

    private string PRODUCT_BASE_EVENT_URL = "https://report.gamebackend.example/";

    /// <summary>
    /// Chosen once in Awake; changing IS_TEST later does not switch hosts.
    /// </summary>
    private string BaseGameUrl;

    private string BaseAdUrl;

    private string BaseEventUrl;

    /// <summary>
    /// 超时时间
    /// </summary>
    private int timeOut = 10;

    /// <summary>
    /// 请求头
    /// </summary>
    private Dictionary<string, object> requestHeader = new Dictionary<string, object>();

    #region 单例模式
    /// <summary>
    /// Returns null, after logging an error, when read before any HttpTool's Awake has run, for
    /// example from another component's Awake whose order relative to this one is not fixed.
    /// </summary>
    public static HttpTool Instance
    {
        get
        {

            if (_instacne == null)
            {
                Debug.unityLogger.LogError(HttpLogTag, "HTTP Awake error");
            }
            return _instacne;
        }
    }

    #endregion

    /// <summary>
    /// 生命周期函数Awake 初始化网络工具
    /// </summary>
    void Awake()
    {
        Debug.unityLogger.logEnabled = IsShowLog;
        if (IS_TEST)
        {
            BaseGameUrl = TEST_BASE_GAEM_URL;
            BaseAdUrl = TEST_BASE_AD_URL;
            BaseEventUrl = TEST_BASE_EVENT_URL;
        }
        else 
        {
            BaseGameUrl = PRODUCT_BASE_GAEM_URL;
            BaseAdUrl = PRODUCT_BASE_AD_URL;
            BaseEventUrl = PRODUCT_BASE_EVENT_URL;
        }

        // A later HttpTool's Awake replaces this static reference; DontDestroyOnLoad keeps the
        // object and its running request coroutines alive across scene loads.
        _instacne = this.gameObject.GetComponent<HttpTool>();
        DontDestroyOnLoad(this.gameObject);

        // Values in requestHeader are cast to string when applied, so any entry added here must
        // hold a string.
        requestHeader.Add("Content-Type", "application/json");

    }

    /// <summary>
    /// Fire-and-forget GET to a full URL: there is no callback, and the reply and any error are
    /// discarded.
    /// </summary>
    public void _GetEvent(string url)
    {
        StartCoroutine(GetRequestReport(url));
    }


    IEnumerator GetRequestReport(String url)
    {
        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            foreach (KeyValuePair<string, object> v in requestHeader)
            {
                webRequest.SetRequestHeader(v.Key, (string)v.Value);
            }
            // UnityWebRequest.timeout is in seconds, so a request still unfinished after 10 s ends
            // as a network error.
            webRequest.timeout = this.timeOut;
            yield return webRequest.SendWebRequest();
        }
    }

    /// <summary>
    /// 基于Https   Event事件接口
    /// </summary>
    /// <param name="reportJson">需要加密的上报内容</param>

    public void _PostEvent(string reportJson)
    {
        // Encryption is delegated to an Android Java class, so this path works only in an Android
        // player where that class exists.
        AndroidJavaClass jc = new AndroidJavaClass("com.unity.adcommon.unity.AESUtils");
        string encryptedJson = jc.CallStatic<string>("encrypt", reportJson);
        jc.Dispose();
        StartCoroutine(PostRequestReport(encryptedJson));
    }

    IEnumerator PostRequestReport(string jsonString)
    {
        // addParams(null) supplies only the common fields and the sign; the report itself travels
        // in the body.
        string url = BaseEventUrl + "logCollection/log/v1/userLogCollection?module=behavior&"+ addParams(null);


        // The empty form body from Post is replaced by the raw UTF-8 bytes of the encrypted report
        // when there is one; the reply is not checked.
        using (UnityWebRequest webRequest = UnityWebRequest.Post(url, ""))
        {
            if (jsonString != null && jsonString.Length > 0)
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonString);
                webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            }
            foreach (KeyValuePair<string, object> v in requestHeader)
            {
                webRequest.SetRequestHeader(v.Key, (string)v.Value);
            }
            webRequest.timeout = this.timeOut;


            yield return webRequest.SendWebRequest();


        }
    }
    /// <summary>
    /// 基于Https  GET接口  用于微信相关
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="getParas">参数</param>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    public void _GetWexin(string methodName, Dictionary<string, object> getParas, Action<string> success, Action<string, string> failed)
    {
        // WeChat calls use a fixed host and bypass RequestResult: the raw body goes to success
        // unparsed, and the common fields and sign from addParams are appended here too.
        StartCoroutine(GetWxRequest("https://api.weixin.qq.com/", methodName, getParas, success, failed));
    }
    IEnumerator GetWxRequest(string BaseURL, string methodName, Dictionary<string, object> getParas, Action<string> success, Action<string, string> failed)
    {
        string url = BaseURL + methodName + "?" + addParams(getParas);


        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            foreach (KeyValuePair<string, object> v in requestHeader)
            { 
                webRequest.SetRequestHeader(v.Key, (string)v.Value);
            }
            webRequest.timeout = this.timeOut;
            yield return webRequest.SendWebRequest();
            // isHttpError covers replies with status 400 or above; isNetworkError covers failed
            // connections and timeouts.
            if (webRequest.isHttpError || webRequest.isNetworkError)
            {
                if (failed != null)
                {
                    failed(webRequest.error, webRequest.downloadHandler.text);
                }
            }
            else
            {
                string json = webRequest.downloadHandler.text;
                // success is called without a null check, so callers must pass one.
                success(json);
            }
        }
    }

    /// <summary>
    /// 基于Http  GET接口   广告配置接口
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="getParas">参数</param>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    public void _GetAD<T>(string methodName, Dictionary<string, object> getParas, Action<T> success, Action<string, string> failed)
    {
        // Same coroutine as _Get, pointed at the ad host.
        StartCoroutine(GetRequest<T>(BaseAdUrl, methodName, getParas, success, failed));
    }
    /// <summary>
    /// 基于Http  GET接口    用于请求任务等等接口
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="getParas">参数</param>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    public void _Get<T>(string methodName, Dictionary<string, object> getParas, Action<T> success, Action<string, string> failed)
    {
        StartCoroutine(GetRequest<T>(BaseGameUrl, methodName, getParas, success, failed));
    }

    /// <summary>
    /// Shared by _Get and _GetAD. Transport failures go straight to failed with the error text and
    /// raw body; completed transfers go to RequestResult, which decides success or failure from the
    /// envelope's status.
    /// </summary>
    IEnumerator GetRequest<T>(string BaseURL, string methodName, Dictionary<string, object> getParas, Action<T> success, Action<string, string> failed)
    {
        string url = BaseURL + methodName + "?" + addParams(getParas);


        using (UnityWebRequest webRequest = UnityWebRequest.Get(url))
        {
            foreach (KeyValuePair<string, object> v in requestHeader)
            { 
                webRequest.SetRequestHeader(v.Key, (string)v.Value);
            }
            webRequest.timeout = this.timeOut;
            yield return webRequest.SendWebRequest();
            if (webRequest.isHttpError || webRequest.isNetworkError)
            {
                // Not shown when IsShowLog was false at Awake.
                Debug.LogError(url);
                if (failed != null)
                {
                    failed(webRequest.error, webRequest.downloadHandler.text);
                }
            }
            else
            {
                string json = webRequest.downloadHandler.text;
                RequestResult<T>("GET RequestUrl=> " + url, json, success, failed);
            }
        }
    }



    /// <summary>
    /// 基于Http  POST接口
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="postParas">参数</param>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    public void _Post<T>(string methodName, Dictionary<string, object> postParas, Action<T> success, Action<string, string> failed)
    {
        // No JSON body is passed, so every post parameter travels in the query string next to the
        // common fields and sign.
        StartCoroutine(PostRequest<T>(BaseGameUrl, methodName, "", postParas, success, failed));
    }

    /// <summary>
    /// 基于Http  POST接口
    /// </summary>
    /// <param name="methodName"></param>
    /// <param name="jsonString">需要加密的参数</param>
    /// <param name="success"></param>
    /// <param name="failed"></param>

    IEnumerator PostRequest<T>(string BaseURL, string methodName, string jsonString, Dictionary<string, object> postParas, Action<T> success, Action<string, string> failed)
    {
        string url = BaseURL + methodName + "?" + addParams(postParas);


        using (UnityWebRequest webRequest = new UnityWebRequest(url, "POST"))
        {
            // A null or empty jsonString leaves the request with no body.
            if (jsonString != null && jsonString.Length > 0)
            {
                byte[] bodyRaw = Encoding.UTF8.GetBytes(jsonString);
                webRequest.uploadHandler = new UploadHandlerRaw(bodyRaw);
            }
            // Unlike UnityWebRequest.Get, this constructor attaches no download handler, so
            // without this buffer downloadHandler.text below could not be read.
            webRequest.downloadHandler = new DownloadHandlerBuffer();

            foreach (KeyValuePair<string, object> v in requestHeader)
            { // 把参数塞入header
                webRequest.SetRequestHeader(v.Key, (string)v.Value);
            }
            webRequest.timeout = this.timeOut;
            yield return webRequest.SendWebRequest();
            if (webRequest.isHttpError || webRequest.isNetworkError)
            {
                if (failed != null)
                {
                    failed(webRequest.error, webRequest.downloadHandler.text);
                }

            }
            else
            {
                string json = webRequest.downloadHandler.text;
                RequestResult<T>("POST RequestUrl=> " + url, json, success, failed);
            }
        }
    }
    /// <summary>
    /// 类请求结果处理函数
    /// </summary>
    /// <param name="json"></param>
    /// <param name="success"></param>
    /// <param name="failed"></param>
    void RequestResult<T>(string debugUrl, string json, Action<T> success, Action<string, string> failed)
    {
        Debug.unityLogger.Log(HttpLogTag, debugUrl);
        Debug.unityLogger.Log(HttpLogTag, "Json=> " + json);
        // With no success callback the body is only logged: it is not parsed and failed is never
        // called.
        if (success != null)
        {
            try
            {
                // Any exception in this block, from a malformed body, a missing result, the
                // decryption, or one thrown by the success callback itself, is reported as
                // failed("-2", message).
                Response<T> response = JsonMapper.ToObject<Response<T>>(json);
                if (response.status == 200)
                {
                    // When security is "SECURITY" the real envelope is the decrypted enc string,
                    // parsed a second time; its own status is not checked, only its result.data is
                    // passed on.
                    if (response.security != null && response.security.Equals("SECURITY"))
                    {
                        var aesJson = EncryptHelper.EncryptHelper.DeCode(response.enc, "YOUR_AES_KEY", "YOUR_AES_IV");
                        Response<T> aesResponse = JsonMapper.ToObject<Response<T>>(aesJson);
                        success(aesResponse.result.data);
                    }
                    else 
                    {
                        success(response.result.data);
                    }
                }
                else if (response.status == 105) //广告补发接口，没有广告需要补发的情况 
                {
                    // Status 105 only shows the message as a toast; neither callback runs.
                    ToastHelper.ShowToast(response.msg, false);
                }
                else if (response.status == 101) //登录失效  
                {
                    // Status 101 opens the WeChat login page and again calls neither callback, so
                    // the caller's request simply ends.
                    WxLogin.ShowWxLoginPage();
                }
                else 
                {
                    if (failed != null)
                    {
                        // Any other status, e.g. {"status":300,"msg":"x"}, gives failed("300",
                        // "x").
                        failed(response.status.ToString(), response.msg);
                    }
                }
            }
            catch (Exception err)
            {
                if (failed != null)
                {
                    failed("-2", err.Message);
                }
            }
        }
 
    }

    /* 
     * 添加url参数
     */
    private string addParams(Dictionary<string, object> request)
    {
        // A null dictionary is replaced by a new one; a non-null one is filled in place, so the
        // caller's dictionary comes back holding all these fields and the sign.
        if (request == null)
        {
            request = new Dictionary<string, object>();
        }
        string paramStr = string.Empty;
        Dictionary<string, object> signParams = request; // 未签名的参数
        // With IS_TGYZ set, the three fixed values take the place of the stored uid.
        if (IS_TGYZ)
        {
            signParams["zygt"] = "hzwz";
            signParams["tgtk"] = "1";
            signParams["uid"] = "1";
        }
        else
        {

            signParams["uid"] = PrefenceUtils.GetInstance().getUid();
        }


        // Fields with empty or null values still take part in the sign but are left out of the
        // query string; as empty text they add nothing to the signed string either way.
        signParams["token"] = PrefenceUtils.GetInstance().getToken();
        signParams["appLs"] = appLs;
        signParams["city"] = "";
        signParams["lon"] = "";
        signParams["lat"] = "";

        signParams["dip"] = "2.0";//设计2.0 工程默认写1.0
        signParams["imsi"] = PrefenceUtils.GetInstance().getImsi();
        signParams["pkg"] = Application.identifier;
        signParams["mac"] = PrefenceUtils.GetInstance().getMac();
        signParams["device_uuid"] = PrefenceUtils.GetInstance().getUUid();
        signParams["vendor"] = SystemInfo.deviceModel;
        signParams["model"] = SystemInfo.deviceName;
        signParams["oaid"] = VALDERELUtils.GetDeviceOaid();
        signParams["ip"] = PrefenceUtils.GetInstance().getIp();
        signParams["h"] = Screen.height;
        signParams["svn"] = PrefenceUtils.GetInstance().getSVN();
        signParams["ntt"] = PrefenceUtils.GetInstance().getNTT();
        signParams["carrier"] = PrefenceUtils.GetInstance().getCarrier();
        signParams["w"] = Screen.width;

        signParams["vc"] = AndroidPhoneUtils.GetAppVC();
        signParams["vn"] = AndroidPhoneUtils.GetAppVN();
        signParams["imei"] = PrefenceUtils.GetInstance().getImei();
        signParams["aid"] = PrefenceUtils.GetInstance().getAid();
        signParams["flowTag"] = PrefenceUtils.GetInstance().getFlowTag();
        signParams["device"] = "test0000004";
        // Milliseconds since the Unix epoch in UTC: a time 1.5 s after the epoch is 15,000,000
        // ticks, and dividing by 10,000 ticks per millisecond gives "1500".
        signParams["ts"] = ((DateTime.Now.ToUniversalTime().Ticks - DateTime.UnixEpoch.Ticks) / TimeSpan.TicksPerMillisecond).ToString();
        signParams["platform"] = "android";
        signParams["source"] = PrefenceUtils.GetInstance().getSource();

        signParams["ua"] = PrefenceUtils.GetInstance().getUA();
        // The sign is computed before the "sign" key is added, so it covers every other field,
        // including those the caller passed in.
        string sign = signParamsWithDict(signParams);
        signParams["sign"] = sign;

       


        //获取有效参数
        foreach (string key in signParams.Keys)
        {
            if (string.IsNullOrEmpty(key) || string.IsNullOrEmpty(Convert.ToString(signParams[key])))
            {
                continue;
            }
            // Values are percent-escaped and keys are not; e.g. an empty city is skipped and a
            // value "a b" is sent as key=a%20b.
            paramStr += (key + "=" + Uri.EscapeDataString(Convert.ToString(signParams[key])) + "&");
        }
        paramStr = paramStr.TrimEnd('&');
        return paramStr;
    }

    public string signParamsWithDict(Dictionary<string, object> dict)
    {

        // Keys are sorted with the default string comparer and only the values are joined, with no
        // separators: {b:"2", a:"1"} signs "12".
        Dictionary<string, object> orderedDictionary = dict.OrderBy(p => p.Key).ToDictionary(o => o.Key, o => o.Value);
        string result = "";
        foreach (var pair in orderedDictionary)
        {
            result += pair.Value;
        }
        // The joined text is hashed with MD5 after appending one salt, that hash is hashed again
        // with a second salt, and its first 16 characters are the sign.
        var md5String = EncryptHelper.EncryptHelper.MD5Encrypt(result + "YOUR_SIGN_SALT_1");
        string md5String2 = EncryptHelper.EncryptHelper.MD5Encrypt(md5String + "YOUR_SIGN_SALT_2");
        return md5String2.Substring(0, 16);
    }


    private string imei0 = "";

    private string imei1 = "";

    private string meid = "";

    /*
     * 获取IMEI
     */
    private string GetDeviceIMEI()
    {
        // Asks the Android TelephonyManager of the current activity for the IMEI of slot 0 and
        // stores it in imei0; any failure, such as running outside Android or a refused
        // permission, returns an empty string and leaves imei0 unchanged.
        try
        {
            AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity");
            AndroidJavaObject TelephonyManager = activity.Call<AndroidJavaObject>("getSystemService", "phone");
            imei0 = TelephonyManager.Call<string>("getImei", 0);
            return imei0;
        }
        catch (Exception)
        {
            return "";
        }
    }


}
