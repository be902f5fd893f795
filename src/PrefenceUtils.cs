using UnityEngine;

/// <summary>
/// The values stored on the device (PlayerPrefs); empty when unset.
/// </summary>
public class PrefenceUtils
{
    private static readonly PrefenceUtils instance = new PrefenceUtils();

    public static PrefenceUtils GetInstance()
    {
        return instance;
    }

    public string getUid()
    {
        return PlayerPrefs.GetString("uid", "");
    }

    public string getToken()
    {
        return PlayerPrefs.GetString("token", "");
    }

    public string getImsi()
    {
        return PlayerPrefs.GetString("imsi", "");
    }

    public string getMac()
    {
        return PlayerPrefs.GetString("mac", "");
    }

    public string getUUid()
    {
        return PlayerPrefs.GetString("uuid", "");
    }

    public string getIp()
    {
        return PlayerPrefs.GetString("ip", "");
    }

    public string getSVN()
    {
        return PlayerPrefs.GetString("svn", "");
    }

    public string getNTT()
    {
        return PlayerPrefs.GetString("ntt", "");
    }

    public string getCarrier()
    {
        return PlayerPrefs.GetString("carrier", "");
    }

    public string getImei()
    {
        return PlayerPrefs.GetString("imei", "");
    }

    public string getAid()
    {
        return PlayerPrefs.GetString("aid", "");
    }

    public string getFlowTag()
    {
        return PlayerPrefs.GetString("flowTag", "");
    }

    public string getSource()
    {
        return PlayerPrefs.GetString("source", "");
    }

    public string getUA()
    {
        return PlayerPrefs.GetString("ua", "");
    }
}
