using UnityEngine;

/// <summary>
/// Calls into the phone: web pages and vibration.
/// </summary>
public class CallLocalFunUtil
{
    private static readonly CallLocalFunUtil instance = new CallLocalFunUtil();

    public static CallLocalFunUtil Instance
    {
        get { return instance; }
    }

    public void OpenWebPage(string url, string title)
    {
        Debug.unityLogger.Log("CallLocalFunUtil", title + " " + url);
        Application.OpenURL(url);
    }

    public void vibrator()
    {
        Handheld.Vibrate();
    }
}
