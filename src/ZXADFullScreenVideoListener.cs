/// <summary>
/// Told when a full-screen video could not be played, or closed.
/// </summary>
public interface ZXADFullScreenVideoListener
{
    void onError(string msg);
    void onAdClose(AdEntity entity);
}
