/// <summary>
/// Told when a reward video could not be played, or closed after giving its reward.
/// </summary>
public interface ZXADRewardVideoListener
{
    void onError(string msg);
    void onAdClose(AdEntity entity);
}
