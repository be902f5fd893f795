/// <summary>
/// Told how a splash ad ended: an error before any network was tried, every entry failing, or
/// the shown splash closing.
/// </summary>
public interface ZXADSplashListener
{
    void onError(string msg);
    void onLastError();
    void onAdClose();
}
