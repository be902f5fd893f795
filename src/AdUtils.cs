using System;

/// <summary>
/// Plays a slot's cached reward video and refills the cache, as the dialogs do with their ads.
/// </summary>
public class AdUtils
{
    /// <summary>
    /// The callback gets the played entry when the video closes after its reward, and null when
    /// nothing could be played.
    /// </summary>
    public static void PlayRewardAd(string slotName, Action<AdEntity> callback)
    {
        AdManager.Instance.PlayCacheRewardVideoAd(slotName, slotName, new RewardListener(callback));
        AdManager.Instance.LoadCacheRewardVideoAd(slotName);
    }

    private class RewardListener : ZXADRewardVideoListener
    {
        private readonly Action<AdEntity> callback;

        public RewardListener(Action<AdEntity> callback)
        {
            this.callback = callback;
        }

        public void onError(string msg)
        {
            callback(null);
        }

        public void onAdClose(AdEntity entity)
        {
            callback(entity);
        }
    }
}
