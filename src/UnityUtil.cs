/// <summary>
/// Small text helpers.
/// </summary>
public class UnityUtil
{
    /// <summary>
    /// The countdown text mm:ss, e.g. 125 gives 02:05.
    /// </summary>
    public static string getCountdown(int seconds)
    {
        return (seconds / 60).ToString("00") + ":" + (seconds % 60).ToString("00");
    }
}
