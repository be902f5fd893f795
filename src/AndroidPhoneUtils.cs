using UnityEngine;

/// <summary>
/// The app's version, as the request parameters vc and vn carry it.
/// </summary>
public class AndroidPhoneUtils
{
    /// <summary>
    /// The version code, the digits of the version name: 1.0.3 gives 103.
    /// </summary>
    public static string GetAppVC()
    {
        return int.Parse(GetAppVN().Replace(".", "")).ToString();
    }

    public static string GetAppVN()
    {
        return Application.version;
    }
}
