// Stand-ins for the SDKs and plug-ins the game calls: encryption helper, Umeng analytics, toasts,
// WeChat login, the OAID helper and the ad SDK managers. Each prints what it was called with.
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace EncryptHelper
{
    /// <summary>Stand-in for the encryption plug-in.</summary>
    public class EncryptHelper
    {
        /// <summary>Lowercase hex MD5 of the UTF-8 text.</summary>
        public static string MD5Encrypt(string text)
        {
            return Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(text))).ToLowerInvariant();
        }

        /// <summary>AES-CBC/PKCS7 of Base64 text; key and IV are UTF-8 bytes zero-padded to 16.</summary>
        public static string DeCode(string content, string key, string iv)
        {
            using var aes = Aes.Create();
            aes.Key = Pad(key);
            aes.IV = Pad(iv);
            byte[] cipher = Convert.FromBase64String(content);
            return Encoding.UTF8.GetString(aes.DecryptCbc(cipher, aes.IV, PaddingMode.PKCS7));
        }

        private static byte[] Pad(string text)
        {
            byte[] padded = new byte[16];
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            Array.Copy(bytes, padded, Math.Min(16, bytes.Length));
            return padded;
        }
    }
}

namespace Umeng
{
    /// <summary>Stand-in for Umeng analytics: prints each call.</summary>
    public class Analytics
    {
        public static void Event(string eventId) { EngineHost.Device("[umeng] event " + eventId); }
        public static void Event(string eventId, string label) { EngineHost.Device("[umeng] event " + eventId + " " + label); }
        public static void onPause() { EngineHost.Device("[umeng] onPause"); }
        public static void onResume() { EngineHost.Device("[umeng] onResume"); }
        public static void onKillProcess() { EngineHost.Device("[umeng] onKillProcess"); }
    }
}

namespace ToastPlugin
{
    /// <summary>Stand-in for the toast plug-in.</summary>
    public class ToastHelper
    {
        public static void ShowToast(string text, bool longTime) { EngineHost.Device("[toast] " + text); }
    }
}

namespace WxLoginUtil
{
    /// <summary>Stand-in for the WeChat login page: the person logs in.</summary>
    public class WxLogin
    {
        public static void ShowWxLoginPage(Action<bool> callback = null)
        {
            EngineHost.Device("[wechat] login page opened");
            callback?.Invoke(true);
        }
    }
}

namespace VALDEREL
{
    /// <summary>Stand-in for the OAID helper: this device has no OAID.</summary>
    public class VALDERELUtils
    {
        public static string GetDeviceOaid() { return ""; }
    }
}

namespace ByteDance.Union
{
    /// <summary>Stand-in for the ByteDance ad SDK's permission helper.</summary>
    public class SDK
    {
        public static void RequestPermissionIfNecessary() { EngineHost.Device("[sdk] ByteDance RequestPermissionIfNecessary"); }
    }
}

namespace Tencent.GDT
{
    /// <summary>Stand-in for the GDT ad SDK manager.</summary>
    public class GDTSDKManager
    {
        public static void Init(string appId) { EngineHost.Device("[sdk] GDT init " + appId); }
    }
}

namespace ZXHC
{
    /// <summary>Stand-in for the ZXHC ad SDK manager.</summary>
    public class ZXHCADManager
    {
        public static void Init(string appId, bool isTest) { EngineHost.Device("[sdk] ZXHC init " + appId + " test=" + isTest); }
    }
}

namespace com.unity.adcommon.unity
{
    /// <summary>Stand-in for the Java class: hands the text to the game's own AES encryption.</summary>
    public class AESUtils
    {
        public static string encrypt(string json) { return AESEncryption.AESEncrypt(json); }
    }

    /// <summary>Stand-in for the Java class that configures the Android side.</summary>
    public class AndroidConfig
    {
        public static void init() { EngineHost.Device("[sdk] AndroidConfig init"); }
    }

    /// <summary>Stand-in for the Java ad manager of the chuanshanjia and youliangbao SDKs.</summary>
    public class TTADManager
    {
        public static void init(string appId) { EngineHost.Device("[sdk] TTAD init " + appId); }
        public static void initYLB(string appId) { EngineHost.Device("[sdk] TTAD initYLB " + appId); }
    }
}

namespace com.bytedance.android
{
    /// <summary>Stand-in for the Java splash ad manager: one object stands for it.</summary>
    public class SplashAdManager
    {
        private static readonly SplashAdManager manager = new SplashAdManager();
        public static SplashAdManager getSplashAdManager() { return manager; }
    }
}

namespace com.unity3d.player
{
    /// <summary>Stand-in for the Java player class: one object stands for the current activity.</summary>
    public class UnityPlayer
    {
        public static readonly UnityPlayer currentActivity = new UnityPlayer();
    }
}
