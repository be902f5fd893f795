/*
 * Fills the reminder dialog's amount label, shows the close button two seconds later and shows the
 * cached banner when banners are on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using ToastPlugin;

public class RemindControl : MonoBehaviour
{
    public Text redPaperNumber; // 红包数值
    public Image dismiss; // 关闭按钮

    private Coroutine showDismissControl; // 红包可领关闭按钮显示协程
    public void setData(string redPaperNumber){
        // The amount is shown after a fixed cross sign.
        this.redPaperNumber.text = "✖ " + redPaperNumber;
        showDismissControl = StartCoroutine(showDismiss());
        if (MainControl.isBannerOpen) {
            AdManager.Instance.ShowCacheBannerAd("banner","remind");
            AdManager.Instance.LoadCacheBannerAd("banner");
        }
    }

    IEnumerator showDismiss()
    {
        yield return new WaitForSeconds(2);
        dismiss.gameObject.SetActive(true);
        StopCoroutine(showDismissControl);
    }
}
